using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcHalfSpaceSolid) for BoxedHalfSpace representation</summary>
    /// <remarks>BoxedHalfSpace</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcBoxedHalfSpace : IfcHalfSpaceSolid
    {
        #region RefAttributes
        /// <remarks>Enclosure</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcBoundingBox)</developers>
        private IfcBoundingBox refEnclosure;
        #endregion RefAttributes

        #region Properties
        /// <summary>SOLID MODEL DEFINITION (IfcBoxedHalfSpace): THE BOX WHICH BOUNDS THE HALFSPACE.</summary>
        /// <remarks>Enclosure</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcBoundingBox)</developers>
        public IfcBoundingBox Enclosure
        {
            // An enclosure that was empty in the row gives null; otherwise the bounding box is
            // looked up in the store when the property is read.
            get { return refEnclosure == null ? null : ObjectStore.Get<IfcBoundingBox>(refEnclosure); }
        }
        #endregion Properties

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The half-space loader runs first, so the agreement flag and base surface are set
            // before the enclosure is read.
            base.LoadValues(row);

            int? refVal;
            refVal = row.Field<int?>("Enclosure");
            if (refVal != null)
            {
                // Only the enclosure reference is recorded here; the box is resolved when the
                // Enclosure property is read.
                refEnclosure = ObjectStore.Get<IfcBoundingBox>(refVal.Value, false);
            }

        }
        #endregion Methods
    }
}
