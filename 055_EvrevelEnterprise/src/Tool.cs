/*
 * Tool contract: labels and image index, Activate, a selected object, and Accept and Cancel
 * MethodInvoker events, each with a callback method.
 */
namespace Evrevel.Enterprise
{
	using System.Windows.Forms;

	public interface Tool
	{
		string Name { get; }

		string ToolTipText { get; }

		string Text { get; }

		int ImageIndex { get; }

		void Activate();

		ParametricObject SelectedObject { get; set; }

		event MethodInvoker Accept;

		void AcceptCallback();

		event MethodInvoker Cancel;

		void CancelCallback();
	}
}
