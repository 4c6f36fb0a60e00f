/*
 * Shows the content in a Revit TaskDialog, with the extended text in its expandable section, and
 * always returns true.
 */
namespace Infrastructure.Integration.ExceptionHandling
{
	using Autodesk.Revit.UI;

	public class OutputMethod : IOutputMethod
	{
		public bool Show(Content content)
		{
			var dialog = new TaskDialog(content.Title) { MainContent = content.MainContent, ExpandedContent = content.ExtendedContent };
			dialog.Show();
			return true;
		}
	}
}
