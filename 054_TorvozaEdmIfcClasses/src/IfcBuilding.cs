using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcSpatialStructureElement) for Building representation</summary>
    /// <remarks>Building</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcBuilding : IfcSpatialStructureElement
    {
        #region Attributes
        /// <summary>ELEMENT DEFINITION (IfcBuilding): ELEVATION OF THE BUILDING'S REFERENCE HEIGHT ABOVE LEVEL 0.00 ON CITY'S ORIGIN PLANE. (CITYSITE/VERTICAL COORDINATE SYSTEM).</summary>
        /// <remarks>ElevationOfRefHeight</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLengthMeasure)</developers>
        public IfcLengthMeasure ElevationOfRefHeight { get; private set; }
        /// <summary>ELEMENT DEFINITION (IfcBuilding): ELEVATION OF THE BUILDING'S TERRAIN ABOVE LEVEL 0.00 ON CITY'S ORIGIN PLANE. (CITYSITE/VERTICAL COORDINATE SYSTEM).</summary>
        /// <remarks>ElevationOfTerrain</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLengthMeasure)</developers>
        public IfcLengthMeasure ElevationOfTerrain { get; private set; }
        #endregion Attributes

        #region RefAttributes
        /// <remarks>BuildingAddress</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPostalAddress)</developers>
        private IfcPostalAddress refBuildingAddress;
        #endregion RefAttributes

        #region Properties
        /// <summary>ELEMENT DEFINITION (IfcBuilding): SET OF ATTRIBUTES TO IDENTIFY THE BUILDING BY IT'S MAILING ADDRESS.</summary>
        /// <remarks>BuildingAddress</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPostalAddress)</developers>
        public IfcPostalAddress BuildingAddress
        {
            // An address that was empty in the row gives null; otherwise the postal address is
            // resolved when the property is read.
            get { return refBuildingAddress == null ? null : ObjectStore.Get<IfcPostalAddress>(refBuildingAddress); }
        }
        #endregion Properties

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // The elevations are plain length measures, so zero and negative values are read as
            // they are, unlike the positive measures used elsewhere.
            ElevationOfRefHeight = (IfcLengthMeasure)row.Field<decimal?>("ElevationOfRefHeight");
            ElevationOfTerrain = (IfcLengthMeasure)row.Field<decimal?>("ElevationOfTerrain");
            int? refVal;
            refVal = row.Field<int?>("BuildingAddress");
            if (refVal != null)
            {
                // Only the address reference is stored while loading; it is resolved through the
                // store later.
                refBuildingAddress = ObjectStore.Get<IfcPostalAddress>(refVal.Value, false);
            }

        }
        #endregion Methods
    }
}
