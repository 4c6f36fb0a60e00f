using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcAnnotation, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcAnnotation : IfcProduct
    {
        private EdmAggregate<IfcRelContainedInSpatialStructure> invAggContainedInStructure;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Represents an EXPRESS declaration of IfcAnnotation inverse relation ContainedInStructure, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcRelContainedInSpatialStructure> ContainedInStructure
        {
            get
            {
                if (invAggContainedInStructure != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcRelContainedInSpatialStructure>>(invAggContainedInStructure);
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
            // Product and object columns load first, then the containment inverse is read from its
            // own column.
            base.LoadValues(row);

            //✢AttributeInitialization

            //INVERSE attribute ContainedInStructure
            {
                // A null column means the annotation is in no spatial structure, and
                // ContainedInStructure returns null, not an empty aggregate.
                int? t = row.Field<int?>("ContainedInStructure");
                if (t != null)
                    invAggContainedInStructure = ObjectStore.Get<EdmAggregate<IfcRelContainedInSpatialStructure>>((int)t, false);
            }
        }
    }
}
