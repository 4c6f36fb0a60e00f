/*
 * Adds a storey elevation that is stored in the attribute table as a nullable double.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcBuildingStorey : IfcSpatialStructureElement
    {
        public IfcLengthMeasure Elevation
        {
            get => (IfcLengthMeasure)(double?)Attributes["Elevation"];
            set => SetAttribute("Elevation", (double?)value);
        }
    }
}
