namespace Desktop.Common.Dialogs.Legacy
{
	using System;

	/// <summary>
	/// Builds a native window under the given parent handle and returns its handle.
	/// </summary>
	public delegate IntPtr BuildWindow(IntPtr hParent);

    public interface IVulcanDialog
	{
		/// <summary>
		/// Raised when the dialog closes, carrying an int value.
		/// </summary>
		EventHandler<int> DialogClosingEvent { get; set; }
		string GetCaption();
		IntPtr GetHandle();
		void Focus();
	}

	/// <summary>
	/// This allows an optional implementation of draw controls, instead of what's required by IDialogWithADoIt
	/// </summary>
	public interface IVulcanDialogThatDrawControls
	{
		/// <summary>
		/// Draws the dialog's controls.
		/// </summary>
		void DrawControls();
	}
}
