// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): labels,
// design options, MEP connectors, view duplication and image export. There is no renderer:
// exporting an image fails the way the host does when it cannot export. Links keep the path of the
// model they load (external resource references).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB {
    /// <summary>Readable labels made from the enumeration names (e.g. PG_IDENTITY_DATA: "Identity Data").</summary>
    public static class LabelUtils {
        private static string Label(string name, string prefix) {
            if (prefix != null && name.StartsWith(prefix))
                name = name.Substring(prefix.Length);
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(name.Replace('_', ' ').ToLowerInvariant());
        }

        public static string GetLabelFor(BuiltInParameter parameter) { return Label(parameter.ToString(), null); }
        public static string GetLabelFor(BuiltInParameterGroup group) { return Label(group.ToString(), "PG_"); }
        public static string GetLabelFor(BuiltInCategory category) { return Label(category.ToString(), "OST_"); }
        /// <summary>
        /// Returns the bare enumeration name without any title-casing, not the host's localized
        /// display label.
        /// </summary>
        public static string GetLabelFor(ParameterType type) { return type.ToString(); }
        public static string GetLabelFor(DisplayUnitType unit) { return Label(unit.ToString(), "DUT_"); }
    }

    public partial class DesignOption : Element {
        public DesignOption(Document document) : base(document) { }
        public bool IsPrimary { get; set; }
    }

    public partial class Element {
        public DesignOption DesignOption { get; set; }
    }

    [System.Flags]
    public enum ConnectorType {
        End = 1,
        Curve = 2,
        Reference = 4,
        EndSurface = 8,
        Logical = 16,
    }

    public partial class Connector {
        public ConnectorType ConnectorType { get; set; } = ConnectorType.End;
        public ConnectorSet AllRefs { get; } = new ConnectorSet();
    }

    public class MEPCurve : Element {
        public MEPCurve(Document document) : base(document) { }
        public ConnectorManager ConnectorManager { get; } = new ConnectorManager();
        public MEPSystem MEPSystem { get; set; }
    }

    public class RevitLinkType : ElementType {
        public RevitLinkType(Document document) : base(document) { }

        // The linked model this type loads (set by whoever creates the link).
        public ExternalResourceReference Reference { get; set; }

        public IDictionary<ExternalResourceType, ExternalResourceReference> GetExternalResourceReferences() {
            var references = new Dictionary<ExternalResourceType, ExternalResourceReference>();
            if (Reference != null)
                references[ExternalResourceTypes.BuiltInExternalResourceTypes.RevitLink] = Reference;
            return references;
        }
    }

    public class ExternalResourceType {
        public ExternalResourceType(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public static class ExternalResourceTypes {
        public static class BuiltInExternalResourceTypes {
            public static readonly ExternalResourceType RevitLink = new ExternalResourceType("RevitLink");
        }
    }

    public class ExternalResourceReference {
        public ExternalResourceReference(string inSessionPath) { InSessionPath = inSessionPath; }
        public string InSessionPath { get; private set; }
    }

    public static class ExternalResourceUtils {
        // The elements of the document that reference an external resource of the given type.
        public static ISet<ElementId> GetAllExternalResourceReferences(Document document, ExternalResourceType resourceType) {
            var ids = new HashSet<ElementId>();
            foreach (var link in document.Elements.OfType<RevitLinkType>())
                if (link.GetExternalResourceReferences().ContainsKey(resourceType))
                    ids.Add(link.Id);
            return ids;
        }
    }

    public enum ViewDuplicateOption {
        Duplicate,
        WithDetailing,
    }

    public partial class View {
        /// <summary>
        /// The option is ignored, so detailing is never copied. Every duplicate gets the same name
        /// with " Copy 1" added, so two duplicates of one view share a name. The host makes each
        /// view name unique.
        /// </summary>
        public ElementId Duplicate(ViewDuplicateOption option) {
            if (!Document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            var copy = (View)System.Activator.CreateInstance(GetType(), Document);
            copy.Name = Name + " Copy 1";
            copy.ViewType = ViewType;
            copy.GenLevel = GenLevel;
            copy.Category = Category;
            return copy.Id;
        }
    }

    public enum ExportRange {
        SetOfViews,
    }

    public enum ImageResolution {
        DPI_150,
    }

    public enum FitDirectionType {
        Horizontal,
    }

    public enum ZoomFitType {
        FitToPage,
    }

    public class ImageExportOptions {
        private List<ElementId> views = new List<ElementId>();
        public int PixelSize { get; set; }
        public ExportRange ExportRange { get; set; }
        public string FilePath { get; set; }
        public ImageFileType HLRandWFViewsFileType { get; set; }
        public ImageFileType ShadowViewsFileType { get; set; }
        public ZoomFitType ZoomType { get; set; }
        public ImageResolution ImageResolution { get; set; }
        public FitDirectionType FitDirection { get; set; }
        public void SetViewsAndSheets(IList<ElementId> ids) { views = ids.ToList(); }
    }

    public partial class Document {
        public void ExportImage(ImageExportOptions options) {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("Images can't be exported: the stand-in has no renderer.");
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical {
    public class MechanicalSystemType : MEPSystemType {
        public MechanicalSystemType(Document document) : base(document) { }
    }
}

namespace Autodesk.Revit.DB.Plumbing {
    public class PipingSystemType : MEPSystemType {
        public PipingSystemType(Document document) : base(document) { }
    }
}

namespace Autodesk.Revit.Exceptions {
    public class ModificationForbiddenException : InvalidOperationException {
        public ModificationForbiddenException(string message) : base(message) { }
    }
}
