/*
 * Building element that adds overall height and width as nullable decimals converted to
 * IfcPositiveLengthMeasure after base loading. A DBNull cell hands null to that conversion.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDoor : IfcBuildingElement
    {
        public IfcPositiveLengthMeasure OverallHeight { get; private set; }
        public IfcPositiveLengthMeasure OverallWidth { get; private set; }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            OverallHeight = row.Field<decimal?>("OverallHeight");
            OverallWidth = row.Field<decimal?>("OverallWidth");
        }

    }
}
