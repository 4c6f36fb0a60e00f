/*
 * Obsolete tool contract with the same members as Tool; Accept and Cancel are MethodInvoker
 * events, each paired with a callback method.
 */
namespace Evrevel.Enterprise
{
	using System;
	using System.Windows.Forms;

	[Obsolete("use Tool")]
	public interface ITool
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
