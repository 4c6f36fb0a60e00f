using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcAppliedValue, semantical definition, see IFC documentation.
    /// </summary>
    public abstract class IfcAppliedValue : EdmInstance, IfcObjectReferenceSelect
    {
        /// <summary>
        /// UnitBasis is fetched as a typed object when the row loads. The three inverse relations
        /// are fetched as typed aggregates.
        /// </summary>
        private IfcMeasureWithUnit refUnitBasis;

        private EdmAggregate<IfcReferencesValueDocument> invAggValuesReferenced;
        /// <summary>
        /// ValueOfComponents and IsComponentIn share an element type but are read from separate
        /// columns and kept in separate fields.
        /// </summary>
        private EdmAggregate<IfcAppliedValueRelationship> invAggValueOfComponents;
        private EdmAggregate<IfcAppliedValueRelationship> invAggIsComponentIn;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Gets the <see cref="IfcLabel"/> Name.
        /// </summary>
        public IfcLabel Name { get; private set; }

        /// <summary>
        /// Gets the <see cref="IfcText"/> Description.
        /// </summary>
        public IfcText Description { get; private set; }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcAppliedValue attribute UnitBasis, semantical definition see IFC documentation.
        /// </summary>
        public IfcMeasureWithUnit UnitBasis
        {
            get
            {
                if (refUnitBasis != null)
                {
                    // The object obtained at load time is resolved again through ObjectStore
                    // whenever UnitBasis is read.
                    return ObjectStore.Get<IfcMeasureWithUnit>(refUnitBasis);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcAppliedValue inverse relation ValuesReferenced, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcReferencesValueDocument> ValuesReferenced
        {
            get
            {
                if (invAggValuesReferenced != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcReferencesValueDocument>>(invAggValuesReferenced);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcAppliedValue inverse relation ValueOfComponents, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcAppliedValueRelationship> ValueOfComponents
        {
            get
            {
                if (invAggValueOfComponents != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcAppliedValueRelationship>>(invAggValueOfComponents);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcAppliedValue inverse relation IsComponentIn, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcAppliedValueRelationship> IsComponentIn
        {
            get
            {
                if (invAggIsComponentIn != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcAppliedValueRelationship>>(invAggIsComponentIn);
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

            // This override does not call base.LoadValues, so every value this class exposes is
            // read here.
            Name = (IfcLabel)row.Field<string>("Name");
            Description = (IfcText)row.Field<string>("Description");

            //✢AttributeInitialization

            //Attribute UnitBasis
            {
                // A null UnitBasis column leaves the property null.
                int? t = row.Field<int?>("UnitBasis");
                if (t != null)
                    //non base type
                    refUnitBasis = ObjectStore.Get<IfcMeasureWithUnit>((int)t, false);
            }

            //INVERSE attribute ValuesReferenced
            {
                // Each inverse is optional. A null column means the getter returns null rather
                // than an empty aggregate.
                int? t = row.Field<int?>("ValuesReferenced");
                if (t != null)
                    invAggValuesReferenced = ObjectStore.Get<EdmAggregate<IfcReferencesValueDocument>>((int)t, false);
            }

            //INVERSE attribute ValueOfComponents
            {
                int? t = row.Field<int?>("ValueOfComponents");
                if (t != null)
                    invAggValueOfComponents = ObjectStore.Get<EdmAggregate<IfcAppliedValueRelationship>>((int)t, false);
            }

            //INVERSE attribute IsComponentIn
            {
                // This column is kept apart from ValueOfComponents even though both hold
                // IfcAppliedValueRelationship aggregates.
                int? t = row.Field<int?>("IsComponentIn");
                if (t != null)
                    invAggIsComponentIn = ObjectStore.Get<EdmAggregate<IfcAppliedValueRelationship>>((int)t, false);
            }
        }
    }
}
