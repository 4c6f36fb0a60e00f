/*
 * Shows a modal dialog with five answer buttons and reports which one was pressed.
 * ShowMemoryDialog fills the title and label, blocks in ShowDialog, then returns the result field
 * that the button handler wrote before setting DialogResult, which closes the window.
 */
using System.Windows;

namespace Torvoza.Galtenix.Revit.Views
{
	/// <summary>
    /// Interaction logic for MemoryBox.xaml
    /// </summary>
	public partial class MemoryBox
	{
		/// <summary>
		/// Starts as Cancel, so closing the window without pressing any button reports Cancel.
		/// </summary>
		private MemoryBoxResult result = MemoryBoxResult.Cancel;

		public MemoryBox()
		{
			this.InitializeComponent();
		}

		public string LabelText
		{
			get { return this.labelBody.Text; }
			set { this.labelBody.Text = value; }
		}

		public MemoryBoxResult Result
		{
			get { return this.result; }
			set { this.result = value; }
		}
		
		/// <summary>
		/// Returns the stored result, not the bool DialogResult, so YesToAll and NoToAll stay
		/// distinct.
		/// </summary>
		public MemoryBoxResult ShowMemoryDialog(string label, string title)
		{
			this.Title = title;
			this.LabelText = label;
			this.ShowDialog();
			return result;
		}

		private void buttonYes_Click(object sender, RoutedEventArgs e)
		{
			result = MemoryBoxResult.Yes;
			this.DialogResult = true;
		}

		private void buttonYestoAll_Click(object sender, RoutedEventArgs e)
		{
			result = MemoryBoxResult.YesToAll;
			this.DialogResult = true;
		}

		private void buttonNo_Click(object sender, RoutedEventArgs e)
		{
			result = MemoryBoxResult.No;
			this.DialogResult = false;
		}

		private void buttonNotoAll_Click(object sender, RoutedEventArgs e)
		{
			result = MemoryBoxResult.NoToAll;
			this.DialogResult = false;
		}

		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			result = MemoryBoxResult.Cancel;
			this.DialogResult = false;
		}
	}
}
