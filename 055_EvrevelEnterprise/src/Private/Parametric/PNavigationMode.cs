/*
 * Holds the select, measurement and zoom-window tools, looked up once by string id when the mode
 * is built, hands them out unchanged, and activates a given tool on request.
 */
using System;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PNavigationMode : BaseObject, NavigationMode
    {
		private SelectObjectTool _selectObjectTool;
		private MeasurementTool _measurementTool;
		private ZoomWindowTool _zoomWindowTool;

		public PNavigationMode(Model model, EnterpriseInstance enterpriseInstance)
            : base(enterpriseInstance, -1)
        {
			IntPtr selectToolPtr = Native.Enterprise_GetToolById(enterpriseInstance.VerifiedPtr, "SelectTool");
			// A zero pointer from the lookup leaves that tool null, so each getter may return
			// null.
			_selectObjectTool = selectToolPtr != IntPtr.Zero ? new PSelectObjectTool(selectToolPtr, enterpriseInstance, model) : null;
			IntPtr measurementToolPtr = Native.Enterprise_GetToolById(enterpriseInstance.VerifiedPtr, "MeasurementTool");
			_measurementTool = measurementToolPtr != IntPtr.Zero ? new PMeasurementTool(measurementToolPtr, enterpriseInstance, model) : null;
			IntPtr zoomWindowToolPtr = Native.Enterprise_GetToolById(enterpriseInstance.VerifiedPtr, "ZoomWindowTool");
			_zoomWindowTool = zoomWindowToolPtr != IntPtr.Zero ? new PZoomWindowTool(zoomWindowToolPtr, enterpriseInstance, model) : null;
        }
		
		public SelectObjectTool SelectObject()
		{
			return _selectObjectTool;
		}

		public MeasurementTool Measurement()
		{
			return _measurementTool;
		}

		public ZoomWindowTool ZoomWindow()
		{
			return _zoomWindowTool;
		}
		
		public void Activate(Tool tool)
		{			
			// Null is ignored; a non-null tool is cast to Enterprise.Tool before Activate, and the
			// cast throws for any other type.
			if (tool != null)
			{
				((Enterprise.Tool)tool).Activate();
			}
		}
    }
}
