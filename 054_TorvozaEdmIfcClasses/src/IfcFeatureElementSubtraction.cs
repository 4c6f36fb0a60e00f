using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Abstract entity (subtype of IfcFeatureElement) for FeatureElementSubtraction representation</summary>
    /// <remarks>FeatureElementSubtraction</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public abstract class IfcFeatureElementSubtraction : IfcFeatureElement
    {
        #region InvAttributes
        /// <remarks>VoidsElements</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcRelVoidsElement)</developers>
        private EdmAggregate<IfcRelVoidsElement> invAggRefVoidsElements;
        #endregion InvAttributes

        #region Properties
        /// <summary>INVERSE</summary>
        /// <remarks>VoidsElements</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcRelVoidsElement)</developers>
        public IfcRelVoidsElement VoidsElements
        {
            get
            {
                // The row stores an aggregate, but this property returns at most one relation.
                if (invAggRefVoidsElements != null)
                {
                    EdmAggregate<IfcRelVoidsElement> value = ObjectStore.Get<EdmAggregate<IfcRelVoidsElement>>(invAggRefVoidsElements);
                    // Only the first item is returned; an empty aggregate gives null, and any
                    // further items are not exposed by this property.
                    return value.Count > 0 ? value[0] : null;
                }
                return null;
            }
        }
        #endregion lnvProperties

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The feature element loader runs first, then the aggregate reference.
            base.LoadValues(row);

            int? refVal;
            refVal = row.Field<int?>("VoidsElements");
            if (refVal != null)
            {
                // The aggregate is only referenced here; the first item is taken when
                // VoidsElements is read.
                invAggRefVoidsElements = ObjectStore.Get<EdmAggregate<IfcRelVoidsElement>>(refVal.Value, false);
            }

        }
        #endregion Methods
    }
}
