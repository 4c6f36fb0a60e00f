/*
 * Empty marker that SaveExportCommand publishes on execute; it carries no data.
 */
namespace Desktop.Reports.Events
{
	public class SaveExportEvent
	{
	}
}
