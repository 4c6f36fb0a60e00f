// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): rooms,
// spaces and the MEP system kinds, as plain in-memory elements. Whether a point lies in a room
// or space is read from the element's bounding box (there is no geometry engine).
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Architecture {
    public partial class Room : SpatialElement {
        public Level UpperLimit { get; set; }
        public double BaseOffset { get; set; }
        public double LimitOffset { get; set; }
        public Room(Document document) : base(document) { Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Rooms); }
        /// <summary>
        /// Volume and UnboundedHeight can be set and return whatever was stored; Revit computes
        /// both from the room's geometry and makes them read-only.
        /// </summary>
        public double Volume { get; set; }
        public double UnboundedHeight { get; set; }
        public bool IsPointInRoom(XYZ point) { return Inside.Box(BoundingBox, point); }
    }

    public class RoomFilter : ElementFilter {
        public RoomFilter() : base(false) { }
        protected override bool Passes(Element e) { return e is Room; }
    }

    internal static class Inside {
        internal static bool Box(BoundingBoxXYZ b, XYZ p) {
            return b != null && p.X >= b.Min.X && p.X <= b.Max.X && p.Y >= b.Min.Y && p.Y <= b.Max.Y && p.Z >= b.Min.Z && p.Z <= b.Max.Z;
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical {
    public partial class Space : SpatialElement {
        public Level UpperLimit { get; set; }
        public double BaseOffset { get; set; }
        public double LimitOffset { get; set; }
        public Space(Document document) : base(document) { Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_MEPSpaces); }
        public double Volume { get; set; }
        public double UnboundedHeight { get; set; }
        public Autodesk.Revit.DB.Architecture.Room Room { get; set; }
        public bool IsPointInSpace(XYZ point) { return Autodesk.Revit.DB.Architecture.Inside.Box(BoundingBox, point); }
    }

    public class SpaceFilter : ElementFilter {
        public SpaceFilter() : base(false) { }
        protected override bool Passes(Element e) { return e is Space; }
    }

    public partial class MechanicalSystem : MEPSystem {
        public MechanicalSystem(Document document) : base(document) { Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_DuctSystem); }
    }
}

namespace Autodesk.Revit.DB {
    public class AreaFilter : ElementFilter {
        public AreaFilter() : base(false) { }
        protected override bool Passes(Element e) { return e is Area; }
    }
}

namespace Autodesk.Revit.DB.Plumbing {
    public partial class PipingSystem : MEPSystem {
        public PipingSystem(Document document) : base(document) { Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_PipingSystem); }
    }
}

namespace Autodesk.Revit.DB.Electrical {
    public partial class ElectricalSystem : MEPSystem {
        public ElectricalSystem(Document document) : base(document) { Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_ElectricalCircuit); }
        public string PanelName { get; set; }
        public string LoadName { get; set; }
    }
}

namespace Autodesk.Revit.DB.Structure {
    /// <summary>
    /// This stub has only two members, while Revit's StructuralType also has Beam, Brace, Column
    /// and Footing.
    /// </summary>
    public enum StructuralType {
        NonStructural,
        UnknownFraming,
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage {
    // The plug-in names this namespace in using directives only; a namespace needs one type.
    public sealed class Schema {
        private Schema() { }
    }
}

namespace Autodesk.Revit.DB.Architecture {
    public class RailingType : ElementType {
        public RailingType(Document document) : base(document) { }
    }
}
