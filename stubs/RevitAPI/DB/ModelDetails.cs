// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): MEP system
// and space properties, worksharing paths, family editing, sub-transactions, spatial geometry and
// analysis results. No geometry engine: room geometry is an empty solid, spatial fields only keep
// what is registered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB {
    public partial class XYZ {
        public XYZ Divide(double f) { return new XYZ(X / f, Y / f, Z / f); }
        public XYZ Normalize() { double l = GetLength(); return new XYZ(X / l, Y / l, Z / l); }
        internal double DotProduct(XYZ o) { return X * o.X + Y * o.Y + Z * o.Z; }

        /// <summary>The angle (0 to 2 pi) from this vector to the other, both projected onto the
        /// plane of the normal, counter-clockwise about the normal.</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal) {
            var n = normal.Normalize();
            var a = Subtract(n.Multiply(DotProduct(n)));
            var b = right.Subtract(n.Multiply(right.DotProduct(n)));
            double angle = Math.Atan2(n.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public XYZ CrossProduct(XYZ o) { return new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X); }
    }

    public partial class Connector {
        public bool IsConnected { get { return AllRefs.Size > 0; } }
        public bool IsConnectedTo(Connector other) { return AllRefs.Contains(other); }
        // The host's side: joins two connectors both ways, as drawing a connection in Revit does.
        public void ConnectTo(Connector other) { AllRefs.Insert(other); other.AllRefs.Insert(this); }
    }

    public partial class ConnectorSet {
        public bool Insert(Connector connector) {
            if (items.Contains(connector)) return false;
            items.Add(connector);
            return true;
        }
        public bool Contains(Connector connector) { return items.Contains(connector); }
    }

    public partial class FamilyInstance {
        public XYZ FacingOrientation { get; set; } = XYZ.BasisY;
        public ElementId GroupId { get; set; } = ElementId.InvalidElementId;
    }

    public partial class Family {
        public bool IsInPlace { get; set; }
        public bool IsEditable { get; set; } = true;
    }

    public partial class MEPSystem {
        public bool IsEmpty { get { return Elements.IsEmpty; } }
        public ConnectorManager ConnectorManager { get; } = new ConnectorManager();
    }

    public partial class Curve {
        /// <summary>
        /// Gives only the curve's end points in this stub, so an arc comes back as its chord. Revit
        /// gives points along the whole curve.
        /// </summary>
        public IList<XYZ> Tessellate() { return Ends.ToList(); }
    }

    public partial class Material {
        public string MaterialCategory { get; set; }
    }

    public partial class Element {
        /// <summary>Materials are read from the element's material parameters (no geometry here).</summary>
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials) {
            // Asking for painted materials always gives an empty list in this stub. Revit reports
            // the paint materials on the element's faces.
            if (returnPaintMaterials)
                return new List<ElementId>();
            return parameters.Where(p => p.Definition.ParameterType == ParameterType.Material && p.HasValue)
                             .Select(p => p.AsElementId()).Distinct().ToList();
        }

        /// <summary>
        /// Area and volume are always 0 in this stub, for any material. Revit measures the material
        /// on the element.
        /// </summary>
        public double GetMaterialArea(ElementId materialId, bool usePaintMaterial) { return 0; }
        public double GetMaterialVolume(ElementId materialId) { return 0; }
    }

    public partial class HostObject {
        /// <summary>The family instances hosted by this element.</summary>
        public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts) {
            // All four flags are ignored in this stub. Revit uses them to include or leave out
            // openings, shadows, embedded walls and shared inserts.
            return Document.Elements.OfType<FamilyInstance>().Where(f => f.Host == this).Select(f => f.Id).ToList();
        }
    }

    public partial class Wall {
        public WallType WallType { get { return Document.GetElement(GetTypeId()) as WallType; } }
    }

    public partial class Floor {
        public FloorType FloorType { get { return Document.GetElement(GetTypeId()) as FloorType; } }
    }

    public partial class Category {
        public bool IsTagCategory { get; set; }
    }

    public class ModelPath {
        internal ModelPath(string path) { Path = path; }
        internal string Path { get; private set; }
        public bool Empty { get { return string.IsNullOrEmpty(Path); } }
    }

    public static class ModelPathUtils {
        public static string ConvertModelPathToUserVisiblePath(ModelPath path) { return path.Path; }
    }

    public class TransactWithCentralOptions {
    }

    public class SynchronizeWithCentralOptions {
        public bool SaveLocalAfter { get; set; }
        public bool SaveLocalBefore { get; set; }
    }

    public class ReloadLatestOptions {
    }

    public partial class Document {
        public string CentralPath { get; set; }

        /// <summary>
        /// Always true here, even after Close. Revit reports a closed document as no longer valid.
        /// </summary>
        public bool IsValidObject { get { return true; } }

        public ModelPath GetWorksharingCentralModelPath() {
            if (!IsWorkshared)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document is not workshared.");
            return new ModelPath(CentralPath);
        }

        // There is no central model here to synchronize with: these succeed without doing anything.
        public bool HasAllChangesFromCentral() { return true; }
        public void SynchronizeWithCentral(TransactWithCentralOptions transact, SynchronizeWithCentralOptions options) { }
        public void ReloadLatest(ReloadLatestOptions options) { }

        /// <summary>
        /// saveModified is ignored in this stub, which only drops the document from the
        /// application's list. Revit saves changes when it is true.
        /// </summary>
        public bool Close(bool saveModified) {
            Application?.Documents.Remove(this);
            return true;
        }

        /// <summary>Opens a family for editing: a family document holding the family's types.</summary>
        public Document EditFamily(Family family) {
            if (IsModifiable)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction is open.");
            // The family document starts empty here, and IsEditable and IsInPlace are not checked.
            // Revit fills the document from the family and refuses families that cannot be edited.
            return new Document(Application, family.Name) { IsFamilyDocument = true, PathName = family.Name + ".rfa" };
        }
    }

    public partial class DocumentSet {
        internal void Remove(Document document) { items.Remove(document); }
    }

    public partial class DesignOption {
        /// <summary>
        /// Always the invalid id in this stub, even where Revit would name an active design option.
        /// </summary>
        public static ElementId GetActiveDesignOptionId(Document document) { return ElementId.InvalidElementId; }
    }

    public partial class FilteredElementCollector {
        public static bool IsViewValidForElementIteration(Document document, ElementId viewId) { return document.GetElement(viewId) is View; }
    }

    public partial class FailureHandlingOptions {
        internal IFailuresPreprocessor Preprocessor { get; private set; }
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { Preprocessor = preprocessor; return this; }
    }

    public enum FailureProcessingResult {
        Continue,
    }

    public interface IFailuresPreprocessor {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    /// <summary>A nested transaction inside an open one; rolling back undoes its additions and deletions.</summary>
    public class SubTransaction : IDisposable {
        private readonly Document document;
        private int added, deleted;
        private TransactionStatus status = TransactionStatus.Uninitialized;

        public SubTransaction(Document document) { this.document = document; }

        public TransactionStatus Start() {
            if (document.OpenTransaction == null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("No transaction is open.");
            added = document.OpenTransaction.Added.Count;
            deleted = document.OpenTransaction.Deleted.Count;
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Commit() { return status = TransactionStatus.Committed; }

        public TransactionStatus RollBack() {
            var t = document.OpenTransaction;
            foreach (var e in t.Added.Skip(added).ToList()) { document.Forget(e); t.Added.Remove(e); }
            foreach (var e in t.Deleted.Skip(deleted).ToList()) { document.Restore(e); t.Deleted.Remove(e); }
            return status = TransactionStatus.RolledBack;
        }

        public void Dispose() {
            if (status == TransactionStatus.Started)
                RollBack();
        }
    }

    public class BoundingBoxUV {
        public UV Min { get; set; } = new UV(0, 0);
        public UV Max { get; set; } = new UV(0, 0);
    }

    public partial class Face {
        /// <summary>
        /// A zero box and a zero area in this stub, whatever the face. Revit measures the face.
        /// </summary>
        public BoundingBoxUV GetBoundingBox() { return new BoundingBoxUV(); }
        public double Area { get { return 0; } }
    }

    public partial class BoundarySegment {
        public Curve Curve { get; set; }
        public ElementId ElementId { get; set; } = ElementId.InvalidElementId;
    }

    public enum SubfaceType {
        Side,
    }

    public class LinkElementId {
        public ElementId HostElementId { get; set; } = ElementId.InvalidElementId;
    }

    public class SpatialElementBoundarySubface {
        public SubfaceType SubfaceType { get; set; }
        public LinkElementId SpatialBoundaryElement { get; set; }
        public Face GetSubface() { return new Face(); }
    }

    public class SpatialElementGeometryResults {
        public Solid GetGeometry() { return new Solid(); }
        public IList<SpatialElementBoundarySubface> GetBoundaryFaceInfo(Face face) { return new List<SpatialElementBoundarySubface>(); }
    }

    public class SpatialElementGeometryCalculator {
        public SpatialElementGeometryCalculator(Document document, SpatialElementBoundaryOptions options) { }

        public SpatialElementGeometryResults CalculateSpatialElementGeometry(SpatialElement element) { return new SpatialElementGeometryResults(); }
    }

    /// <summary>A section view: the host keeps the section box it was created with.</summary>
    public class ViewSection : View {
        public ViewSection(Document document) : base(document) { ViewType = ViewType.Section; }

        public static ViewSection CreateSection(Document document, ElementId viewFamilyTypeId, BoundingBoxXYZ sectionBox) {
            if (!document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            return new ViewSection(document) { TypeId = viewFamilyTypeId, CropBox = sectionBox, CropBoxActive = true };
        }
    }

    public partial class ViewPlan {
        public ElementId AnalysisDisplayStyleId { get; set; } = ElementId.InvalidElementId;

        public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId) {
            if (!document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            return new ViewPlan(document) { TypeId = viewFamilyTypeId, GenLevel = document.GetElement(levelId) as Level };
        }
    }

    public partial class View3D {
        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId) {
            if (!document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            return new View3D(document) { TypeId = viewFamilyTypeId };
        }
    }
}

namespace Autodesk.Revit.DB.Architecture {
    public partial class Room {
        /// <summary>
        /// An empty geometry in this stub, for rooms and spaces alike. Revit gives the solids of
        /// the closed shell.
        /// </summary>
        public GeometryElement ClosedShell { get { return new GeometryElement(); } }
    }
}

namespace Autodesk.Revit.DB.Mechanical {
    public enum OccupancyUnit {
        Person,
        SquareMeterPerson,
    }

    public enum DuctSystemType {
        UndefinedSystemType,
    }

    public partial class Space {
        public GeometryElement ClosedShell { get { return new GeometryElement(); } }
        public double NumberofPeople { get; set; }
        public double AreaperPerson { get; set; }
        public OccupancyUnit OccupancyUnit { get; set; }
        public bool Occupiable { get; set; } = true;
        public double ActualPowerLoad { get; set; }
    }

    public partial class MechanicalSystem {
        public DuctSystemType SystemType { get; set; }
    }
}

namespace Autodesk.Revit.DB.Plumbing {
    public enum PipeSystemType {
        UndefinedSystemType,
    }

    public partial class PipingSystem {
        public PipeSystemType SystemType { get; set; }
    }
}

namespace Autodesk.Revit.DB.Electrical {
    public enum CircuitType {
        Circuit,
        Space,
    }

    public partial class ElectricalSystem {
        public string CircuitNumber { get; set; }
        public CircuitType CircuitType { get; set; }
    }
}

namespace Autodesk.Revit.DB.Analysis {
    public class AnalysisResultSchema {
        public AnalysisResultSchema(string name, string description) { Name = name; Description = description; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class FieldDomainPointsByUV {
        public FieldDomainPointsByUV(IList<UV> points) { Points = points; }
        internal IList<UV> Points { get; private set; }
    }

    public class ValueAtPoint {
        public ValueAtPoint(IList<double> values) { Values = values; }
        internal IList<double> Values { get; private set; }
    }

    public class FieldValues {
        public FieldValues(IList<ValueAtPoint> values) { Values = values; }
        internal IList<ValueAtPoint> Values { get; private set; }
    }

    /// <summary>The analysis results of one view: schemas and field primitives, kept, not drawn.</summary>
    public class SpatialFieldManager : Element {
        private readonly List<AnalysisResultSchema> schemas = new List<AnalysisResultSchema>();
        private readonly List<Face> primitives = new List<Face>();
        private SpatialFieldManager(Document document) : base(document) { }
        private View View { get; set; }

        public static SpatialFieldManager GetSpatialFieldManager(View view) {
            return view.Document.Elements.OfType<SpatialFieldManager>().FirstOrDefault(m => m.View == view);
        }

        public static SpatialFieldManager CreateSpatialFieldManager(View view, int numberOfMeasurements) {
            // numberOfMeasurements is ignored in this stub. Revit keeps it as the number of values
            // each point holds.
            return new SpatialFieldManager(view.Document) { View = view };
        }

        public IList<int> GetRegisteredResults() { return Enumerable.Range(0, schemas.Count).ToList(); }
        public AnalysisResultSchema GetResultSchema(int index) { return schemas[index]; }
        public int RegisterResult(AnalysisResultSchema schema) { schemas.Add(schema); return schemas.Count - 1; }
        public int AddSpatialFieldPrimitive(Face face, Transform transform) { primitives.Add(face); return primitives.Count - 1; }
        /// <summary>
        /// Does nothing in this stub, so the points and values are dropped. Revit stores them on
        /// the primitive for display.
        /// </summary>
        public void UpdateSpatialFieldPrimitive(int id, FieldDomainPointsByUV points, FieldValues values, int resultIndex) { }
    }
}

namespace Autodesk.Revit.DB {
    public class AnnotationSymbol : FamilyInstance {
        public AnnotationSymbol(Document document, FamilySymbol symbol) : base(document, symbol) { }
    }

    public class Panel : FamilyInstance {
        public Panel(Document document, FamilySymbol symbol) : base(document, symbol) { }
    }

    public class Mullion : FamilyInstance {
        public Mullion(Document document, FamilySymbol symbol) : base(document, symbol) { }
    }
}

namespace Autodesk.Revit.DB.Electrical {
    public class ElectricalEquipment : MEPModel { }
    public class LightingDevice : MEPModel { }
    public class LightingFixture : MEPModel { }
}

namespace Autodesk.Revit.DB.Mechanical {
    public class MechanicalEquipment : MEPModel { }
    public class MechanicalFitting : MEPModel { }
}

namespace Autodesk.Revit.DB {
    public enum CheckoutStatus {
        OwnedByCurrentUser,
        OwnedByOtherUser,
        NotOwned,
    }

    /// <summary>Worksharing: no other user works on these in-memory documents, so nothing is owned by another user.</summary>
    public static class WorksharingUtils {
        public static CheckoutStatus GetCheckoutStatus(Document document, ElementId elementId) {
            return document.IsWorkshared ? CheckoutStatus.OwnedByCurrentUser : CheckoutStatus.NotOwned;
        }
    }

    public enum ViewPlanType {
        FloorPlan,
        CeilingPlan,
    }

    /// <summary>A view's crop region: a closed loop of at least three curves is a valid shape; setting it keeps it.</summary>
    public class ViewCropRegionShapeManager {
        public CurveLoop Shape { get; private set; }
        /// <summary>
        /// Only counts curves in this stub. Revit also requires the loop to be closed, planar and
        /// free of self-intersection.
        /// </summary>
        public bool IsCropRegionShapeValid(CurveLoop loop) { return loop != null && loop.Count() >= 3; }
        public void SetCropRegionShape(CurveLoop loop) {
            if (!IsCropRegionShapeValid(loop))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The crop shape is not valid.");
            Shape = loop;
        }
    }

    public partial class View {
        private ViewCropRegionShapeManager cropRegionShapeManager;
        public ViewCropRegionShapeManager GetCropRegionShapeManager() { return cropRegionShapeManager ?? (cropRegionShapeManager = new ViewCropRegionShapeManager()); }
    }
}
