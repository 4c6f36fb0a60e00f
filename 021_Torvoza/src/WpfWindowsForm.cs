using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

public class WpfWindowsForm : System.Windows.Forms.Form
{
	public ElementHost oHost;

	/// <summary>
	/// This form hosts a WPF UserControl so it can sit inside a Windows Forms or VO child window.
	/// </summary>
	public WpfWindowsForm(System.Windows.Controls.UserControl oUserControl)
	{
		// Create the ElementHost control for hosting the WPF UserControl.

		oHost = new ElementHost();
		// Docking with Fill makes the WPF content follow the form size that WpfChildWindow sets
		// from its canvas.
		oHost.Dock = DockStyle.Fill;

		// Assign the WPF UserControl to the ElementHost.
		oHost.Child = oUserControl;

		// Add the ElementHost control to the Form's collection of child controls.
		this.Controls.Add(oHost);
	}
}
