/*
 * Carries a dialog's result and the chosen solid brush as event data.
 */
using System;
using System.Windows.Media;

namespace Frontend.Controls.WPF.ColorPicker
{
	public class DialogEventArgs : EventArgs
	{
		public DialogResult DialogResult
		{
			get;
			set;
		}

		public SolidColorBrush SelectedBrush
		{
			get;
			set;
		}
	}
}
