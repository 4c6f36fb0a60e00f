// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): analysis
// display styles, kept as plain elements holding their settings (nothing is drawn).
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Analysis {
    public enum AnalysisDisplayStyleColorSettingsType {
        SolidColorRanges,
    }

    /// <summary>
    /// No check that the name is unique is made in this stub, whereas Revit rejects a name already
    /// taken by another analysis display style in the document.
    /// </summary>
    public class AnalysisDisplayColoredSurfaceSettings {
        public bool ShowGridLines { get; set; }
    }

    public class AnalysisDisplayColorSettings {
        public Color MaxColor { get; set; }
        public Color MinColor { get; set; }
        public AnalysisDisplayStyleColorSettingsType ColorSettingsType { get; set; }
    }

    public class AnalysisDisplayLegendSettings {
        public int NumberOfSteps { get; set; }
        public double Rounding { get; set; }
        public bool ShowDataDescription { get; set; }
        public bool ShowLegend { get; set; }
    }

    public class AnalysisDisplayStyle : Element {
        private AnalysisDisplayStyle(Document document) : base(document) { }
        public AnalysisDisplayColoredSurfaceSettings SurfaceSettings { get; private set; }
        public AnalysisDisplayColorSettings ColorSettings { get; private set; }
        public AnalysisDisplayLegendSettings LegendSettings { get; private set; }

        public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document document, string name, AnalysisDisplayColoredSurfaceSettings surface,
            AnalysisDisplayColorSettings color, AnalysisDisplayLegendSettings legend) {
            if (!document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            return new AnalysisDisplayStyle(document) { Name = name, SurfaceSettings = surface, ColorSettings = color, LegendSettings = legend };
        }
    }
}
