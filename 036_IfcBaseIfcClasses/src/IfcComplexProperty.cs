/*
 * Groups a set of sub-properties under a usage name. The name is a string attribute. The set is a
 * cached aggregate that LoadValues fills from a row id, the setter registers with ObjectStore
 * before caching, and the getter resolves through ObjectStore or returns null when unset.
 */
using System.Data;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcComplexProperty : IfcProperty
    {
        Aggregate<IfcProperty> aggHasProperties;

        public IfcIdentifier UsageName
        {
            get => (IfcIdentifier)(string)Attributes["UsageName"];
            set => SetAttribute("UsageName", (string)value);
        }

        /// <summary>
        /// HasProperties : SET [1:?] OF IfcProperty;
        /// </summary>
        public Aggregate<IfcProperty> HasProperties
        {
            get => aggHasProperties is null ? null : ObjectStore.Get<Aggregate<IfcProperty>>(aggHasProperties);
            set
            {
                ObjectStore.SetAggregateAttribute(this, "HasProperties", value);
                aggHasProperties = value;
            }
        }

        protected override void LoadValues(System.Data.DataRow row)
        {
            // The inherited values load first, and then the HasProperties id is read; a null id
            // leaves the set null.
            base.LoadValues(row);
            var aggId = row.Field<long?>("HasProperties");
            if (aggId.HasValue)
                aggHasProperties = ObjectStore.Get<Aggregate<IfcProperty>>((int)aggId.Value, false);
        }
    }
}
