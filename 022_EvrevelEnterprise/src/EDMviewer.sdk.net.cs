/*
 * Declares the type surface of a model viewer SDK as interfaces, delegates and enums only, with no
 * method bodies. A Browser loads or replaces a Model, and the Model is the entry point to
 * everything else: the tree of ParametricObject nodes, named objects, projects, navigation, render
 * settings and, through NavigationMode, the interactive tools. Data on a node is read through
 * typed attribute interfaces, which callers reach by casting the ParametricAttribute returned from
 * GetAttribute. Render contexts, selection and pointing are separate small interfaces that
 * concrete objects combine.
 */
namespace Evrevel.Enterprise {
  /// <summary>
  /// Only LocalPosition and LocalOrientation are settable, so Position and Orientation are
  /// read-only views and moving the avatar goes through the local pair. Size is a bare float array
  /// whose length the type does not fix.
  /// </summary>
  public interface Avatar : ParametricObject {
    float[] Size { get; set; }
    Math.Vec3 Position { get; }
    Math.Rotation4 Orientation { get; }
    Math.Vec3 LocalPosition { get; set; }
    Math.Rotation4 LocalOrientation { get; set; }
    bool VisibleAvatar { get; set; }
    string AvatarModel { get; set; }
    Math.Rotation4 AvatarModelOrientation { get; set; }
    Math.Vec3 CameraOffset { get; set; }
    Math.Rotation4 HeadOrientation { get; set; }
    void ZoomToFit();
    void Straighten();
  }
  /// <summary>
  /// Viewpoint and OrthoViewpoint extend this, and Model.GetBoundObject returns one, so Bind and
  /// Unbind act on objects the model can report back as bound.
  /// </summary>
  public interface BindableObject : ParametricObject {
    void Bind();
    void Unbind();
  }
  /// <summary>
  /// Internal, so code outside the assembly sees bool attributes only through the
  /// ParametricAttribute base.
  /// </summary>
  internal interface BoolAttribute : ParametricAttribute {
    bool GetValue();
    void SetValue(bool value);
  }
  /// <summary>
  /// Loading comes in two forms. LoadURL and ReplaceModel change the browser's current model.
  /// CreateModelFromURL hands back a Model object for the caller to keep.
  /// </summary>
  public interface Browser {
    event BrowserEventHandler BrowserChanged;
    Model GetModel();
    void ReplaceModel(Model model);
    /// <summary>
    /// The bool overload adds a release flag to the plain call. The same pattern repeats for
    /// LoadURL.
    /// </summary>
    void ReplaceModel(Model model, bool release);
    Model CreateModelFromURL(string url);
    void LoadURL(string url);
    void LoadURL(string url, bool release);
    void MergeURL(string url);
    void RelaseAll();
    void Set3DActive();
    void Set2DActive();
    bool Is3DActive();
  }
  public delegate void BrowserEventHandler(object sender, BrowserEventArgs e);
  /// <summary>
  /// The members take the values 0 to 4 in declared order, so inserting a member shifts every later
  /// value.
  /// </summary>
  public enum BrowserEventType {
    Initialized,
    Updated,
    Shutdown,
    UrlError,
    ConnectionError
  }
  public interface ClipPlane : ParametricObject {
    Math.Vec4 Plane { get; set; }
  }
  public interface ColorAttribute : ParametricAttribute {
    System.Drawing.Color GetValue();
    void SetValue(System.Drawing.Color value);
  }
  /// <summary>
  /// Unlike most typed attributes here it does not extend ParametricAttribute, so it carries no
  /// GetTypeName or GetName of its own. IntAttribute below follows the same shape.
  /// </summary>
  public interface FloatAttribute {
    float GetValue();
    void SetValue(float value);
  }
  public interface FloatRotationAttribute : ParametricAttribute {
    Math.Rotation4 GetValue();
    void SetValue(Math.Rotation4 value);
  }
  /// <summary>
  /// Table attributes gain Length from ParametricTableAttribute. GetValue and SetValue exchange the
  /// whole array at once instead of single elements.
  /// </summary>
  public interface FloatTableAttribute : ParametricTableAttribute, ParametricAttribute {
    float[] GetValue();
    void SetValue(float[] value);
  }
  public interface FloatVector4Attribute : ParametricAttribute {
    Math.Vec4 GetValue();
    void SetValue(Math.Vec4 value);
  }
  public interface FloatVectorAttribute : ParametricAttribute {
    Math.Vec3 GetValue();
    void SetValue(Math.Vec3 value);
  }
  /// <summary>
  /// Has no SetValue, so through this interface the vector table is read-only.
  /// </summary>
  public interface FloatVectorTableAttribute : ParametricTableAttribute, ParametricAttribute {
    Math.Vec3[] GetValue();
  }
  public interface GlobalRenderSettings {
    bool AntiAliasing { get; set; }
  }
  public interface IntAttribute {
    int GetValue();
    void SetValue(int value);
  }
  /// <summary>
  /// Shared by MeasurementTool.LineStyle and ZoomWindowTool.FrameStyle, so a change here affects
  /// both tools.
  /// </summary>
  public enum LineStyle {
    Solid, Dash, Dot, DashDot, DashDashDot, DashDotDot
  }
  public interface Measurement : ParametricObject, PointableObject {
    void Show();
    void Hide();
    string Name { get; set; }
    float Length { get; }
  }
  /// <summary>
  /// Measurements returns an IList of Measurement items that ClearMeasurements empties. The Use
  /// flags and the two accuracy floats configure how points are picked. The rest set line and text
  /// appearance.
  /// </summary>
  public interface MeasurementTool : Tool {
    System.Collections.Generic.IList<Measurement> Measurements();
    void ClearMeasurements();
    MeasurementUnit Unit { get; set; }
    MeasurementUnitName UnitDisplayMode { get; set; }
    bool UseHitPoint { get; set; }
    bool UseBoundVertex { get; set; }
    bool UseBoundEdge { get; set; }
    float BoundVertexAccuracy { get; set; }
    float BoundEdgeAccuracy { get; set; }
    System.Drawing.Color LineColor { get; set; }
    LineStyle LineStyle { get; set; }
    float LineWidthScaleFactor { get; set; }
    System.Drawing.Color FontColor { get; set; }
    float FontPointSize { get; set; }
    string FontFamily { get; set; }
    string FontStyle { get; set; }
  }
  /// <summary>
  /// Underlying values follow declared order, with METRE as 0, so reordering changes any value
  /// stored as an integer.
  /// </summary>
  public enum MeasurementUnit {
    METRE, MILLIMETRE, CENTIMETRE, YARD, INCH, FEET, KILOMETRE
  }
  public enum MeasurementUnitName {
    LONG, SHORT, NONE
  }
  /// <summary>
  /// Model is IDisposable, so a holder can release it with using or Dispose.
  /// </summary>
  public interface Model : System.IDisposable {
    ParametricObject GetRootObject();
    SelectableObject GetSelectedObject();
    BindableObject GetBoundObject();
    Navigation GetNavigationObject();
    RenderSettings GetRenderSettingsObject();
    ParametricObject GetNamedObject(string name);
    void UpdateNamedObject(string name, ParametricObject parametricObject);
    void RemoveNamedObject(string name);
    /// <summary>
    /// T has no constraint, so nothing at compile time ties it to ParametricObject. The string
    /// overload picks the type by name instead.
    /// </summary>
    T CreateParametricObject<T>();
    ParametricObject CreateParametricObject(string typeName);
    Project[] GetProjects();
    ParametricObject[] GetObjectsByType(string typeName);
    T[] GetObjectsByType<T>();
    ParametricObject GetObjectAtPoint(System.Drawing.Point point);
    /// <summary>
    /// Nullable return, so a caller must check HasValue before using the point.
    /// </summary>
    System.Drawing.Point? GetObjectCenterInScreenCoordinates(string guid);
    ModelRenderContext Solid();
    ModelRenderContext Wired();
    ModelRenderContext Meshed();
    /// <summary>
    /// Gives access to the tools. Activate takes any Tool, including one obtained from this same
    /// object.
    /// </summary>
    NavigationMode NavigationMode();
    void ZoomTo(ParametricObject[] target);
    void ZoomTo(ParametricObject[] target, bool align);
    ProjectionBuilder2D ProjectionBuilder2D();
  }
  public enum ModelAction {
    Unknown, ByMouse
  }
  public delegate void ModelCancelEventHandler(object sender, ModelCancelEventArgs e);
  public delegate void ModelEventHandler(object sender, ModelEventArgs e);
  public interface ModelRenderContext {
    void Show();
    void Hide();
    ParametricObject[] GetVisibleObjects();
    ParametricObject[] GetHiddenObjects();
  }
  public interface Navigation : ParametricObject {
    string[] AvailableTypes { get; }
    string CurrentType { get; set; }
    float TransitionTime { get; set; }
    string[] AvailableTransitionTypes { get; }
    string CurrentTransitionType { get; set; }
    bool CollisionDetection { get; set; }
    bool Headlight { get; set; }
    float Speed { get; set; }
    Avatar AvatarObject { get; }
  }
  public interface NavigationMode {
    SelectObjectTool SelectObject();
    MeasurementTool Measurement();
    ZoomWindowTool ZoomWindow();
    NavigationTool2D D2GNavigationTool();
    void Activate(Tool tool);
  }
  /// <summary>
  /// The overloads taking a sourceContext let one object's visibility follow another's. Hidden
  /// reports the current state.
  /// </summary>
  public interface ObjectRenderContext {
    void Show();
    void Show(ObjectRenderContext sourceContext);
    void Hide();
    void Hide(ObjectRenderContext sourceContext);
    void Sync(ObjectRenderContext sourceContext);
    bool Hidden { get; }
  }
  public interface OrthoViewpoint : BindableObject, ParametricObject {
    string Text { get; set; }
    Math.Vec3 Position { get; set; }
    Math.Rotation4 Orientation { get; set; }
    Math.Vec3 CenterOfRotation { get; set; }
  }
  /// <summary>
  /// Base for all typed attributes. GetName matches the string given to
  /// ParametricObject.GetAttribute.
  /// </summary>
  public interface ParametricAttribute {
    string GetTypeName();
    string GetName();
  }
  /// <summary>
  /// Nodes form a tree through Parent and Children. AddChild appends, InsertChild places a child at
  /// an index, and RemoveChild detaches it. DispatchMessage sends a string message, with an
  /// optional parameter string.
  /// </summary>
  public interface ParametricObject {
    string GetTypeName();
    ParametricAttribute GetAttribute(string name);
    ParametricAttribute[] Attributes { get; }
    ParametricObject Parent { get; }
    ParametricObject[] Children { get; }
    void AddChild(ParametricObject child);
    void InsertChild(int index, ParametricObject child);
    void RemoveChild(ParametricObject child);
    void DispatchMessage(string message);
    void DispatchMessage(string message, string parameter);
  }
  public interface ParametricObjectAttribute : ParametricAttribute {
    ParametricObject GetValue();
  }
  public interface ParametricObjectTableAttribute : ParametricTableAttribute, ParametricAttribute {
    ParametricObject[] GetValue();
  }
  /// <summary>
  /// Element count of a table attribute, shared by the float, vector, object and string table
  /// variants.
  /// </summary>
  public interface ParametricTableAttribute : ParametricAttribute {
    int Length { get; }
  }
  public interface PointableObject {
    void LookAt();
    void TunnelTo();
    void ZoomTo();
    void ZoomTo(bool align);
    void Isolate();
  }
  /// <summary>
  /// Implements IEquatable&lt;Project&gt;, so projects can be compared directly and used with
  /// equality-based collections.
  /// </summary>
  public interface Project : ParametricObject, RenderableObject, System.IEquatable<Project> {
    string Name { get; }
    string Title { get; }
    string URL { get; }
    ParametricObject[] GetObjectsByType(string typeName);
    T[] GetObjectsByType<T>();
  }
  public interface ProjectionBuilder2D {
    void AddSubject(ParametricObject subject);
    void ClearSubjects();
    void TopModeCall();
    void CustomModeCall();
    void SetText(ParametricObject subject, string text);
    void SetLayerFillColor(System.Drawing.Color color);
    void SetFillColor(ParametricObject subject, System.Drawing.Color color);
  }
  public interface RenderSettings : ParametricObject {
    string[] AvailableModes { get; }
    string CurrentMode { get; set; }
  }
  public interface RenderableObject {
    ObjectRenderContext Solid();
    ObjectRenderContext Meshed();
    ObjectRenderContext Wired();
    void SetColor(System.Drawing.Color color);
    System.Drawing.Color GetColor();
    void ResetColor();
  }
  /// <summary>
  /// BeforeSelect uses the cancel-args handler type and AfterSelect the plain one, so a subscriber
  /// sees a selection both before and after it happens.
  /// </summary>
  public interface SelectObjectTool : Tool {
    bool MultiSelectEnable { get; set; }
    System.Windows.Forms.Keys MultiselectKey { get; set; }
    System.Drawing.Color HighlightColor { get; set; }
    ParametricObject[] GetSelected();
    void ClearSelection();
    event ModelCancelEventHandler BeforeSelect;
    event ModelEventHandler AfterSelect;
  }
  public interface SelectableObject : ParametricObject {
    void Select();
    void MultiSelect();
    void Deselect();
  }
  /// <summary>
  /// Re-lists the same base interfaces as Project and adds the streaming fields. Threshold is the
  /// only one a caller can set.
  /// </summary>
  public interface StreamingProject : Project, ParametricObject, RenderableObject, System.IEquatable<Project> {
    string Area { get; }
    string FileName { get; }
    string GUID { get; }
    int Version { get; }
    int ProjectType { get; }
    float Threshold { get; set; }
    bool IsActive { get; }
  }
  public interface StringAttribute : ParametricAttribute {
    string GetValue();
    void SetValue(string value);
  }
  public interface StringTableAttribute : ParametricTableAttribute, ParametricAttribute {
    string[] GetValue();
    void SetValue(string[] value);
  }
  /// <summary>
  /// Accept and Cancel are MethodInvoker events with no arguments. AcceptCallback and
  /// CancelCallback are the matching methods on the tool.
  /// </summary>
  public interface Tool {
    Model GetModel();
    string Name { get; }
    string ToolTipText { get; }
    string Text { get; }
    int ImageIndex { get; }
    void Activate();
    ParametricObject SelectedObject { get; set; }
    event System.Windows.Forms.MethodInvoker Accept;
    void AcceptCallback();
    event System.Windows.Forms.MethodInvoker Cancel;
    void CancelCallback();
  }
  public interface Viewpoint : BindableObject, ParametricObject {
    string Text { get; set; }
    Math.Vec3 Position { get; set; }
    Math.Rotation4 Orientation { get; set; }
    Math.Vec3 CenterOfRotation { get; set; }
    float FieldOfView { get; set; }
  }
  public interface ZoomWindowTool : Tool {
    System.Drawing.Color FrameColor { get; set; }
    LineStyle FrameStyle { get; set; }
    float FrameWidth { get; set; }
  }
}
namespace Evrevel.Enterprise.ISO15926 {
  /// <summary>
  /// An ISO15926 plant node that can be selected and exposes a read-only Tag. PlantModel adds
  /// Discipline on top of it.
  /// </summary>
  public interface PlantItem : SelectableObject, ParametricObject {
    string Tag { get; }
  }
  public interface PlantModel : PlantItem, SelectableObject, ParametricObject {
    string Discipline { get; }
  }
}
namespace Evrevel.Enterprise.Ifc {
  /// <summary>
  /// Extents and ExtentsInScreenXY are both AABB values. Cullable is settable, while Guid is
  /// read-only.
  /// </summary>
  public interface IfcProduct : IfcObject, SelectableObject, ParametricObject, RenderableObject, PointableObject {
    string Guid { get; }
    Project GetProject();
    bool Cullable { get; set; }
    Math.AABB Extents { get; }
    Math.AABB ExtentsInScreenXY { get; }
  }
  /// <summary>
  /// Filters direct children by type, either by name string or by generic type, mirroring
  /// Project.GetObjectsByType.
  /// </summary>
  public interface IfcSpatialStructureElement : IfcProduct, IfcObject, SelectableObject, ParametricObject, RenderableObject, PointableObject {
    ParametricObject[] GetChildrenByType(string typeName);
    T[] GetChildrenByType<T>();
  }
}
namespace Evrevel.Enterprise.Math {
  /// <summary>
  /// X, Y and Z map to 0, 1 and 2 in declared order.
  /// </summary>
  public enum Axis {
    X, Y, Z
  }
}
namespace Evrevel.Enterprise.Private {
  /// <summary>
  /// A parameterless void callback, so any state it needs must come from its closure or target.
  /// </summary>
  public delegate void UpdateCallback();
}
namespace Evrevel.Enterprise.Private.ISO15926 {
  /// <summary>
  /// Unknown is declared last and so has the highest value. Appending a member before it changes
  /// Unknown's value.
  /// </summary>
  internal enum EnterpriseXmPlantType {
    Equipment, Panel, Area, Plate, Stwall, Tmplate, Wall, CableTraySection, CableTray, CableTrayComponent, CableTrayStraight, CableTrayElbow, CableTrayBend, CableTrayReducer, Site, InstrumentPanel, InstrumentCable, Framework, Floor, Fitting, Ceiling, InstrumentComponent, InstrumentLoop, ProcessInstrument, HVAC, HVACComponent, HVACSegment, HVACBend, HVACDuct, HVACElbow, HVACReducer, Gensec, Space, Component, Jldatum, PipeLine, PipeBend, PipingSegment, PipingComponent, PipeTube, PipingElbow, PipeWeld, PipingReducer, PipeTee, PipingTee, Nozzle, PipeSupport, Unclassified, Cutout, StructuralSection, Structural, Structure, Unknown
  }
}
namespace Evrevel.Enterprise.Private.Ifc {
  /// <summary>
  /// Same layout as the plant type enum, with Unknown at the end after all the Ifc names.
  /// </summary>
  internal enum EnterpriseIfcType {
    IfcBeam, IfcBuilding, IfcBuildingElementComponent, IfcBuildingElementProxy, IfcBuildingStorey, IfcColumn, IfcCovering, IfcCurtainWall, IfcDistributionChamberElement, IfcDistributionControlElement, IfcDoor, IfcElementAssembly, IfcEnergyConversionDevice, IfcEquipmentElement, IfcFlowController, IfcFlowFitting, IfcFlowMovingDevice, IfcFlowSegment, IfcFlowStorageDevice, IfcFlowTerminal, IfcFlowTreatmentDevice, IfcFooting, IfcFurnishingElement, IfcMember, IfcOpeningElement, IfcPile, IfcPlate, IfcProjectionElement, IfcRailing, IfcRamp, IfcRampFlight, IfcReinforcingElement, IfcReinforcingBar, IfcRoof, IfcSite, IfcSlab, IfcSpace, IfcStair, IfcStairFlight, IfcTransportElement, IfcVirtualElement, IfcWall, IfcWallStandardCase, IfcWindow, Unknown
  }
}
namespace Evrevel.Enterprise.Private.Parametric {
  /// <summary>
  /// Takes an integer object id and a raw IntPtr rather than managed references, so a receiver must
  /// resolve the id itself.
  /// </summary>
  internal delegate void AfterSelectCallback(int objectId, System.IntPtr data);
  /// <summary>
  /// Same arguments as AfterSelectCallback but returns an int to its caller.
  /// </summary>
  internal delegate int BeforeSelectCallback(int objectId, System.IntPtr data);
  /// <summary>
  /// None is first and so equals 0, the default value of an uninitialized field of this enum.
  /// Scalar, table and rotation kinds each get a value from their position in the list.
  /// </summary>
  internal enum EnterpriseParametricAttributeType {
    None, Float, Double, Byte, UByte, Short, UShort, Int, UInt, Int64, UInt64, Bool, FloatVector, DoubleVector, FloatVector2D, DoubleVector2D, FloatQuaternion, DoubleQuaternion, FloatMatrix, DoubleMatrix, FloatColor, FloatColor4, DoubleColor, ParametricObject, Mapper, FloatTable, DoubleTable, ByteTable, UByteTable, ShortTable, UShortTable, IntTable, UIntTable, Int64Table, UInt64Table, BoolTable, FloatVectorTable, DoubleVectorTable, FloatVector2DTable, DoubleVector2DTable, FloatQuaternionTable, DoubleQuaternionTable, FloatMatrixTable, DoubleMatrixTable, FloatColorTable, FloatColor4Table, DoubleColorTable, ParametricObjectTable, MapperTable, String, FloatRotation, DoubleRotation, FloatRotationTable, DoubleRotationTable, StringTable, FloatVector4D
  }
}
