/*
 * Loads window panel properties: two enum columns parsed from text, two frame dimensions, and a
 * shape aspect reference that is fetched from ObjectStore and fetched again on each read.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcWindowPanelProperties : IfcPropertySetDefinition {
	    #region Attributes
	    public IfcWindowPanelOperationEnum OperationType { get; private set; }
	    public IfcWindowPanelPositionEnum PanelPosition { get; private set; }
	    public IfcPositiveLengthMeasure FrameDepth { get; private set; }
	    public IfcPositiveLengthMeasure FrameThickness { get; private set; }
	    private IfcShapeAspect refShapeAspectStyle;
	    public IfcShapeAspect ShapeAspectStyle { get { return refShapeAspectStyle == null ? null : ObjectStore.Get<IfcShapeAspect>((IEdmInstance)refShapeAspectStyle); } }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        string e_OperationType = row.Field<string>("OperationType");
	        // Enum.Parse matches the text against member names case-sensitively and also accepts
	        // numeric strings. An unknown name throws, while null or empty text skips parsing and
	        // keeps the previous value.
	        if (!String.IsNullOrEmpty(e_OperationType)) {
	            OperationType = (IfcWindowPanelOperationEnum)Enum.Parse(typeof(IfcWindowPanelOperationEnum), e_OperationType);
	        }
	        string e_PanelPosition = row.Field<string>("PanelPosition");
	        // This column is parsed independently of OperationType, so either can be empty while
	        // the other is set.
	        if (!String.IsNullOrEmpty(e_PanelPosition)) {
	            PanelPosition = (IfcWindowPanelPositionEnum)Enum.Parse(typeof(IfcWindowPanelPositionEnum), e_PanelPosition);
	        }
	        // The frame sizes are assigned even when null, through the measure type's decimal?
	        // conversion.
	        FrameDepth = (IfcPositiveLengthMeasure)row.Field<decimal?>("FrameDepth");
	        FrameThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("FrameThickness");
	        int? e_ShapeAspectStyle = row.Field<int?>("ShapeAspectStyle");
	        // A null column leaves ShapeAspectStyle returning null.
	        if (e_ShapeAspectStyle.HasValue) {
	            refShapeAspectStyle = ObjectStore.Get<IfcShapeAspect>(e_ShapeAspectStyle.Value, false);
	        }
	    }
	}
}
