/*
 * Window panel properties keep their values in the inherited attribute dictionary. The enum
 * getters parse stored names and fall back to a fixed member. The shape aspect is held as an
 * unloaded reference that LoadValues sets from the row's id and that each get resolves through the
 * object store.
 */
using System.Data;

// WARNING: This code is machine generated.
namespace Ifc.Base.IfcClasses
{
    public class IfcWindowPanelProperties : IfcPropertySetDefinition
    {
        /// <summary>
        /// Null until LoadValues finds an id or the setter runs, and the getter returns null while
        /// it is null.
        /// </summary>
        private IfcShapeAspect refShapeAspectStyle;

        /// <summary>
        /// A string that names a defined member parses to it, and an enum value is returned as it
        /// is. Null, empty or unknown strings, and any other type, give SIDEHUNGRIGHTHAND.
        /// </summary>
        public IfcWindowPanelOperationEnum OperationType { get { object t = Attributes["OperationType"]; if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcWindowPanelOperationEnum), t)) { return (IfcWindowPanelOperationEnum)System.Enum.Parse(typeof(IfcWindowPanelOperationEnum), (string)t); } else if (t is IfcWindowPanelOperationEnum) { return (IfcWindowPanelOperationEnum)t; } return IfcWindowPanelOperationEnum.SIDEHUNGRIGHTHAND; } set { SetAttribute("OperationType", value); } }
        public IfcWindowPanelPositionEnum PanelPosition { get { object t = Attributes["PanelPosition"]; if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcWindowPanelPositionEnum), t)) { return (IfcWindowPanelPositionEnum)System.Enum.Parse(typeof(IfcWindowPanelPositionEnum), (string)t); } else if (t is IfcWindowPanelPositionEnum) { return (IfcWindowPanelPositionEnum)t; } return IfcWindowPanelPositionEnum.LEFT; } set { SetAttribute("PanelPosition", value); } }
        public IfcPositiveLengthMeasure FrameDepth { get { return (IfcPositiveLengthMeasure)(double?)Attributes["FrameDepth"]; } set { SetAttribute("FrameDepth", (double?)value); } }
        public IfcPositiveLengthMeasure FrameThickness { get { return (IfcPositiveLengthMeasure)(double?)Attributes["FrameThickness"]; } set { SetAttribute("FrameThickness", (double?)value); } }
        /// <summary>
        /// The setter writes through the store before it caches the reference, so the cache only
        /// changes after that call returns.
        /// </summary>
        public IfcShapeAspect ShapeAspectStyle { get { if (refShapeAspectStyle == null) { return null; } return ObjectStore.Get<IfcShapeAspect>(refShapeAspectStyle); } set { ObjectStore.SetInstanceAttribute(this, "ShapeAspectStyle", value); refShapeAspectStyle = value; } }

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var refval = row.Field<long?>("ShapeAspectStyle");
            // false asks the store for the instance without initialising it, and the getter later
            // asks the store for the loaded copy.
            if (refval != null) refShapeAspectStyle = ObjectStore.Get<IfcShapeAspect>((int)refval.Value, false, null);
        }
    } // class IfcWindowPanelProperties
} // namespace
