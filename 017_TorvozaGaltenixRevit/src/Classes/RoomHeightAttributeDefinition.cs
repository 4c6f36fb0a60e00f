/*
 * Computes a room height for the room attribute list. It uses volume divided by area when the
 * document's volume computation is enabled, and the room's unbounded height otherwise. Results
 * that are NaN or outside the decimal range come back as 0. Other results are converted from Revit
 * length units with ProjectUnitConversions and returned as a decimal.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class RoomHeightAttributeDefinition : AbstractCustomAttributeDefinition
    {
        /// <summary>
        /// Kept so that each read checks the document's current volume computation setting, not the
        /// setting at construction time.
        /// </summary>
        private readonly Document doc;

        public RoomHeightAttributeDefinition(Document doc) : base("GaltenixExtraAttribute.ROOM_HEIGHT", "Room height. Volume/Area or Unbounded Height", "Dimensions", true)
        {
            this.doc = doc;
            this.LabelDescription = "If volume calculations are enabled in the document settings it will calculate the room height to be room volume devided by room area."
                                    + System.Environment.NewLine
                                    + "This will give an aproximate value for the height of the room below the ceiling. Please not that this will not give exact results if"
                                    + " different ceiling heights."
                                    + System.Environment.NewLine
                                    + "If volumen calculations is not enabled will use the unbounded height property of the room.";

        }

        public override object GetValueFrom(object fromObject)
        {
            var room = (Room)fromObject;
            double height;

            var isVolumeCalculationsEnabled = doc.Settings.VolumeCalculationSetting.VolumeCalculationOptions.VolumeComputationEnable;

            if(isVolumeCalculationsEnabled)
            {
                // For example, a volume of 300 over an area of 100 gives 3 before unit conversion.
                // Zero volume over zero area gives NaN, which is caught just below. A nonzero
                // volume over zero area gives infinity, which the range check catches.
                height = room.Volume / room.Area;
                if(double.IsNaN(height))
                {
                    return 0;
                }
            }
            else
            {
                height = room.UnboundedHeight;
            }
                        

            // The cast to decimal below would throw for values outside its range, including
            // infinity, so those values return 0 instead.
            if (height > (double)decimal.MaxValue || height < (double)decimal.MinValue)
            {
                return 0;
            }

            var unitConversions = new ProjectUnitConversions();
            return (decimal)height * unitConversions.RevitToGaltenixLengthFactor;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new System.NotImplementedException();
        }
    }
}
