using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcAnnotationFillAreaOccurrence, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcAnnotationFillAreaOccurrence : IfcAnnotationOccurrence
    {
        private EdmUnknown refFillStyleTarget;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Gets the <see cref="IfcGlobalOrLocalEnum"/> GlobalOrLocal.
        /// </summary>
        public IfcGlobalOrLocalEnum GlobalOrLocal { get; private set; }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcAnnotationFillAreaOccurrence attribute FillStyleTarget, semantical definition see IFC documentation.
        /// </summary>
        public IfcPoint FillStyleTarget
        {
            get
            {
                if (refFillStyleTarget != null)
                {
                    return ObjectStore.Get<IfcPoint>(refFillStyleTarget);
                }
                return null;
            }
        }

        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);

            // A null or empty column leaves GlobalOrLocal at its default enum value. Any other
            // text must match an enum member name exactly, or Enum.Parse throws.
            string t = row.Field<string>("GlobalOrLocal");
            if (!string.IsNullOrEmpty(t))
            {
                GlobalOrLocal = (IfcGlobalOrLocalEnum)System.Enum.Parse(typeof(IfcGlobalOrLocalEnum), t);
            }

            //✢AttributeInitialization

            //DEFINED attribute FillStyleTarget
            {
                // A second variable name is needed because t is already declared as a string in
                // this method.
                int? t2 = row.Field<int?>("FillStyleTarget");
                if (t2 != null)
                    refFillStyleTarget = new EdmUnknown((int)t2);
            }
        }


    }
}
