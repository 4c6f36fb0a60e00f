// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): the kinds
// of elements the plug-in reads - levels, views, families and their instances, spatial elements,
// MEP systems - as plain in-memory objects with settable properties.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB {
    public class Level : Element {
        public Level(Document document) : base(document) { }
        public double Elevation { get; set; }
    }

    public partial class View : Element {
        public View(Document document) : base(document) { }
        public ViewType ViewType { get; set; }
        public bool IsTemplate { get; set; }
        public Level GenLevel { get; set; }
        public ElementId ViewTemplateId { get; set; } = ElementId.InvalidElementId;
        public bool CanBePrinted { get; set; } = true;
        public bool CropBoxActive { get; set; }
        public bool CropBoxVisible { get; set; }
        public BoundingBoxXYZ CropBox { get; set; }
    }

    public partial class ViewPlan : View {
        public ViewPlan(Document document) : base(document) { ViewType = ViewType.FloorPlan; }
    }

    public partial class View3D : View {
        public View3D(Document document) : base(document) { ViewType = ViewType.ThreeD; }
    }

    public class ViewFamilyType : ElementType {
        public ViewFamilyType(Document document) : base(document) { }
        public ViewFamily ViewFamily { get; set; }
    }

    public partial class Family : Element {
        public Family(Document document) : base(document) { }
        public Category FamilyCategory { get; set; }
        public FamilyPlacementType FamilyPlacementType { get; set; }

        public ISet<ElementId> GetFamilySymbolIds() {
            return new HashSet<ElementId>(Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
        }
    }

    public enum FamilyPlacementType {
        OneLevelBased,
        Invalid,
    }

    public class FamilySymbol : ElementType {
        public FamilySymbol(Document document, Family family) : base(document) {
            Family = family;
            FamilyName = family?.Name;
            Category = family?.FamilyCategory;
        }

        public Family Family { get; private set; }
        public bool IsActive { get; private set; } = true;

        public void Activate() { IsActive = true; }
    }

    public partial class FamilyInstance : Instance {
        public FamilyInstance(Document document, FamilySymbol symbol) : base(document) {
            Symbol = symbol;
            if (symbol != null) {
                TypeId = symbol.Id;
                Category = symbol.Category;
            }
        }

        public FamilySymbol Symbol { get; set; }
        public Element Host { get; set; }
        public Element SuperComponent { get; set; }
        public Autodesk.Revit.DB.Architecture.Room Room { get; set; }
        public Autodesk.Revit.DB.Architecture.Room FromRoom { get; set; }
        public Autodesk.Revit.DB.Architecture.Room ToRoom { get; set; }
        public Autodesk.Revit.DB.Mechanical.Space Space { get; set; }
        public MEPModel MEPModel { get; set; }

        // The phase-indexed lookups: the stand-in keeps one room/space per instance, so every phase
        // answers the same one.
        public Autodesk.Revit.DB.Architecture.Room get_Room(Phase phase) { return Room; }
        public Autodesk.Revit.DB.Architecture.Room get_FromRoom(Phase phase) { return FromRoom; }
        public Autodesk.Revit.DB.Architecture.Room get_ToRoom(Phase phase) { return ToRoom; }
        public Autodesk.Revit.DB.Mechanical.Space get_Space(Phase phase) { return Space; }

        public ICollection<ElementId> GetSubComponentIds() {
            return Document.Elements.OfType<FamilyInstance>().Where(f => f.SuperComponent == this).Select(f => f.Id).ToList();
        }
    }

    public class MEPModel {
        public ConnectorManager ConnectorManager { get; set; }
    }

    public class ConnectorManager {
        public ConnectorSet Connectors { get; } = new ConnectorSet();
    }

    public partial class ConnectorSet : System.Collections.IEnumerable {
        private readonly List<Connector> items = new List<Connector>();
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public System.Collections.IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public partial class Connector {
        public MEPSystem MEPSystem { get; set; }
        public Element Owner { get; set; }
    }

    public abstract class SpatialElement : Element {
        protected SpatialElement(Document document) : base(document) { }
        public string Number { get; set; }
        /// <summary>
        /// Area is a plain settable value in this stub, whereas Revit's is read-only and computed
        /// from the element's boundaries.
        /// </summary>
        public double Area { get; set; }
        public Level Level { get { return Document.GetElement(LevelId) as Level; } }

        /// <summary>
        /// Always returns an empty list and ignores the options in this stub, whereas Revit
        /// computes the boundary loops of the room, space or area.
        /// </summary>
        public IList<IList<Autodesk.Revit.DB.BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) {
            return new List<IList<BoundarySegment>>();
        }
    }

    public partial class BoundarySegment {
    }

    public class SpatialElementBoundaryOptions {
        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; }
    }

    public class Area : SpatialElement {
        public Area(Document document) : base(document) { Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Areas); }
    }

    public partial class HostObject : Element {
        public HostObject(Document document) : base(document) { }
    }

    public partial class HostObjAttributes : ElementType {
        public HostObjAttributes(Document document) : base(document) { }
    }

    public partial class Wall : HostObject {
        public Wall(Document document) : base(document) { }
    }

    public partial class Floor : HostObject {
        public Floor(Document document) : base(document) { }
    }

    public partial class Material : Element {
        public Material(Document document) : base(document) { Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Materials); }
        public Color Color { get; set; }
    }

    public class Color {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; private set; }
        public byte Green { get; private set; }
        public byte Blue { get; private set; }
    }

    public class RevitLinkInstance : Instance {
        public RevitLinkInstance(Document document) : base(document) {
            Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_RvtLinks);
        }
    }

    public partial class MEPSystem : Element {
        public MEPSystem(Document document) : base(document) { }
        /// <summary>
        /// A set that starts empty and is filled only by callers in this stub, whereas Revit
        /// derives a system's elements from the model.
        /// </summary>
        public ElementSet Elements { get; } = new ElementSet();
        public FamilyInstance BaseEquipment { get; set; }
    }

    public class MEPSystemType : ElementType {
        public MEPSystemType(Document document) : base(document) { }
    }
}
