/*
 * Extends an external reference with the classification it points into. That reference is cached
 * from a row id during loading and resolved through ObjectStore when read.
 */
using System.Data;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcClassificationReference : IfcExternalReference, IfcClassificationNotationSelect, ISelectClass, IInstance
    {
        IfcClassification refReferencedSource;

        public IfcClassification ReferencedSource
        {
            get => refReferencedSource is null ? null : ObjectStore.Get<IfcClassification>(refReferencedSource);
            set
            {
                ObjectStore.SetInstanceAttribute(this, "ReferencedSource", value);
                refReferencedSource = value;
            }
        }

        protected override void LoadValues(System.Data.DataRow row)
        {
            // The base loader runs first, and then only the ReferencedSource column is read here.
            base.LoadValues(row);

            var refId = row.Field<long?>("ReferencedSource");
            if (refId.HasValue)
                refReferencedSource = ObjectStore.Get<IfcClassification>((int)refId.Value, false);  

        }
    }
}
