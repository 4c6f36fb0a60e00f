/*
 * Returns the select, measurement and zoom-window tools and activates a Tool.
 */
namespace Evrevel.Enterprise
{
	public interface NavigationMode
	{
		SelectObjectTool SelectObject();

		MeasurementTool Measurement();

		ZoomWindowTool ZoomWindow();

		void Activate(Tool tool);
	}
}
