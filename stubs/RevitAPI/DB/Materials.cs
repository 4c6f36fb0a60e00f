// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): layered
// host types with their compound structures, and the element kinds that carry materials. There
// is no geometry engine: solids have no faces, so no face is ever painted.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB {
    public class CompoundStructureLayer {
        public CompoundStructureLayer(double width, ElementId materialId) { Width = width; MaterialId = materialId; }
        public double Width { get; set; }
        public ElementId MaterialId { get; set; }
    }

    /// <summary>The layers of a wall, floor, roof... type; handed out and taken back as a copy.</summary>
    public class CompoundStructure {
        private readonly List<CompoundStructureLayer> layers;
        private CompoundStructure(IEnumerable<CompoundStructureLayer> layers) { this.layers = layers.Select(l => new CompoundStructureLayer(l.Width, l.MaterialId)).ToList(); }
        public static CompoundStructure CreateSimpleCompoundStructure(IList<CompoundStructureLayer> layers) { return new CompoundStructure(layers); }
        internal CompoundStructure Copy() { return new CompoundStructure(layers); }
        public int LayerCount { get { return layers.Count; } }
        public IList<CompoundStructureLayer> GetLayers() { return new CompoundStructure(layers).layers; }
        public ElementId GetMaterialId(int index) { return layers[index].MaterialId; }
        public void SetMaterialId(int index, ElementId id) { layers[index].MaterialId = id; }
    }

    public partial class HostObjAttributes {
        private CompoundStructure structure;
        public CompoundStructure GetCompoundStructure() { return structure?.Copy(); }

        public void SetCompoundStructure(CompoundStructure value) {
            if (!Document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            structure = value.Copy();
        }
    }

    public class WallType : HostObjAttributes { public WallType(Document document) : base(document) { } }
    public class FloorType : HostObjAttributes { public FloorType(Document document) : base(document) { } }
    public class RoofType : HostObjAttributes { public RoofType(Document document) : base(document) { } }
    public class CeilingType : HostObjAttributes { public CeilingType(Document document) : base(document) { } }
    public class BuildingPadType : HostObjAttributes { public BuildingPadType(Document document) : base(document) { } }
    public class Part : Element { public Part(Document document) : base(document) { } }
    public class ModelText : Element { public ModelText(Document document) : base(document) { } }

    public partial class Solid {
        /// <summary>
        /// Always empty in this stub, while a Revit solid lists its faces, so loops over it never
        /// run.
        /// </summary>
        public FaceArray Faces { get; } = new FaceArray();
    }

    public class FaceArray : System.Collections.IEnumerable {
        private readonly List<Face> items = new List<Face>();
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public System.Collections.IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public partial class Face {
        public bool HasRegions { get { return false; } }
        public IList<Face> GetRegions() { return new List<Face>(); }
        public ElementId MaterialElementId { get; set; } = ElementId.InvalidElementId;
    }

    public class GeometryInstance : GeometryObject {
        /// <summary>
        /// Gives an empty geometry in this stub, unlike Revit, which gives the symbol's geometry.
        /// </summary>
        public GeometryElement GetSymbolGeometry() { return new GeometryElement(); }
        public Element Symbol { get; set; }
    }

    public partial class Document {
        public bool IsPainted(ElementId elementId, Face face) { return false; }

        public void Paint(ElementId elementId, Face face, ElementId materialId) {
            // Always throws in this stub, whatever the face, and IsPainted always gives false.
            // Revit paints a face of the element with the material.
            throw new Autodesk.Revit.Exceptions.ArgumentException("The face does not belong to the element (the stand-in has no geometry).");
        }
    }
}

namespace Autodesk.Revit.DB.Architecture {
    public class TopographySurface : Element { public TopographySurface(Document document) : base(document) { } }
}
