using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcSpatialStructureElement) for BuildingStorey representation</summary>
    /// <remarks>BuildingStorey</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcBuildingStorey : IfcSpatialStructureElement
    {
        #region Attributes
        /// <summary>BUILDING STOREY DEFINITION (IfcBuildingStorey): UNLESS MODIFIED BY THE INSTANCE USER, THIS ELEVATION WILL BE IN 3D USER COORDINATES (MODIFIED IN RELATION TO CITY'S COORDINATES) AS DEFINED BY CONTEXT OF THIS INSTANCE.</summary>
        /// <remarks>Elevation</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLengthMeasure)</developers>
        public IfcLengthMeasure Elevation { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The spatial element columns, including the inverse aggregates, are set before the
            // elevation.
            base.LoadValues(row);

            // A null elevation stays null after the conversion; it is not turned into zero.
            Elevation = (IfcLengthMeasure)row.Field<decimal?>("Elevation");

        }
        #endregion Methods
    }
}
