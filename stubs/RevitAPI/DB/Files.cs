// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): members the
// older plug-in folders call - saving and loading files, IFC export, volume settings. The
// documents live in memory only: saving records the path, and there are no family files to load
// and no IFC exporter, so those report failure as the host does.
namespace Autodesk.Revit.DB {
    public class IFCExportOptions {
        public bool ExportBaseQuantities { get; set; }
    }

    public class VolumeCalculationOptions {
        public bool VolumeComputationEnable { get; set; }
    }

    public class AreaVolumeSettings {
        public VolumeCalculationOptions VolumeCalculationOptions { get; } = new VolumeCalculationOptions();

        /// <summary>The same switch as VolumeCalculationOptions.VolumeComputationEnable.</summary>
        public bool ComputeVolumes {
            get { return VolumeCalculationOptions.VolumeComputationEnable; }
            set { VolumeCalculationOptions.VolumeComputationEnable = value; }
        }

        public static AreaVolumeSettings GetAreaVolumeSettings(Document document) {
            return document.Settings.VolumeCalculationSetting;
        }
    }

    public partial class Settings {
        public AreaVolumeSettings VolumeCalculationSetting { get; } = new AreaVolumeSettings();
    }

    public partial class Outline {
        public bool IsEmpty {
            get { return MinimumPoint.X > MaximumPoint.X || MinimumPoint.Y > MaximumPoint.Y || MinimumPoint.Z > MaximumPoint.Z; }
        }
    }

    public partial class FamilyInstance {
        public bool ArePhasesModifiable() { return true; }
    }

    public partial class Document {
        public void Save() {
            if (string.IsNullOrEmpty(PathName))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document has never been saved.");
        }

        public void SaveAs(string path) { PathName = path; }

        public bool LoadFamily(string path, out Family family) {
            family = null;
            return false;
        }

        public bool Export(string folder, string name, IFCExportOptions options) { return false; }
    }
}
