/*
 * Picks conversion factors from the current project's area-unit preference and converts areas in
 * both directions with them.
 */
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class ProjectUnitConversions
    {
        public ProjectUnitConversions()
        {
            var preference = CSProject.CurrentInstance.CsAppData.GetPreferenceValue("area-unit");
            // With "SF" values pass through unchanged; any other or missing preference uses the
            // foot-to-metre factor 0.3048 and its square and cube, so 100 becomes 9.290304 in
            // RevitToGaltenixArea and returns to 100 in GaltenixToRevitArea.
            if (preference != null && preference == "SF")
            {
                RevitToGaltenixLengthFactor = 1;
                RevitToGaltenixAreaFactor = 1;
                RevitToRenraVolumeFactor = 1;
            }
            else
            {
                RevitToGaltenixLengthFactor = 0.3048m;
                RevitToGaltenixAreaFactor = 0.09290304m;
                RevitToRenraVolumeFactor = 0.028316846592m;
            }
        }
        public decimal RevitToGaltenixLengthFactor { get; private set; }
        public decimal RevitToGaltenixAreaFactor { get; private set; }
        public decimal RevitToRenraVolumeFactor { get; private set; }

        public decimal GaltenixToRevitArea(decimal value)
        {
            return value / RevitToGaltenixAreaFactor;
        }

        public decimal RevitToGaltenixArea(decimal value)
        {
            return value * RevitToGaltenixAreaFactor;
        }
    }
}
