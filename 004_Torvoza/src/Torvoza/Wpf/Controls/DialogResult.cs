/*
 * Flags enum: Ok and Cancel are separate bits, so combining both gives 3.
 */
using System;

namespace Torvoza.Wpf.Controls {
	[Flags]
	public enum DialogResult {
		Ok = 1,
		Cancel = 2
	}
}
