/*
 * Dialog outcome values, declared as flags with the distinct bits 1 and 2.
 */
using System;

namespace Frontend.Controls.WPF.ColorPicker
{
    [Flags]
	public enum DialogResult
	{
		Ok = 1,
		Cancel = 2
	}
}
