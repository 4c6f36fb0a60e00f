/*
 * Loads a permeable covering property set from a data row. The base class columns are read first,
 * then two enum names are parsed into enum values, two nullable decimals are read for the frame,
 * and an integer id is read for the shape aspect. The id becomes a handle once, at load time, and
 * is resolved again through the object store on every read of ShapeAspectStyle.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPermeableCoveringProperties : IfcPropertySetDefinition
  {
    private IfcShapeAspect refShapeAspectStyle;
    public IfcPermeableCoveringOperationEnum OperationType { get; private set; }
    public IfcWindowPanelPositionEnum PanelPosition { get; private set; }
    public IfcPositiveLengthMeasure FrameDepth { get; private set; }
    public IfcPositiveLengthMeasure FrameThickness { get; private set; }
    public IfcShapeAspect ShapeAspectStyle 
    {
      get 
      {
        if(refShapeAspectStyle == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<IfcShapeAspect>(refShapeAspectStyle);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      string _operationType = row.Field<string>("OperationType");
      // Null or empty text leaves OperationType at its current value. A name that matches no enum
      // member makes Enum.Parse throw, which stops the load before the later columns are read.
      if (!string.IsNullOrEmpty(_operationType))
      {
        this.OperationType = ((IfcPermeableCoveringOperationEnum)System.Enum.Parse(typeof(IfcPermeableCoveringOperationEnum), _operationType));
      }
      string _panelPosition = row.Field<string>("PanelPosition");
      if (!string.IsNullOrEmpty(_panelPosition))
      {
        this.PanelPosition = ((IfcWindowPanelPositionEnum)System.Enum.Parse(typeof(IfcWindowPanelPositionEnum), _panelPosition));
      }
      this.FrameDepth = row.Field<decimal?>("FrameDepth");
      this.FrameThickness = row.Field<decimal?>("FrameThickness");
      int? _shapeAspectStyle = row.Field<int?>("ShapeAspectStyle");
      if (_shapeAspectStyle != null)
      {
        this.refShapeAspectStyle = this.ObjectStore.Get<IfcShapeAspect>((int)_shapeAspectStyle, false);
      }
    }
  }
}
