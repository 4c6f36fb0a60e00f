using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]

public partial class ProgressDialog : Vulcan.VO.ModelessDialog
{
	public ProgressDialog(params __Usual[] args) : base(args) { }

	protected Vulcan.VO.FixedText oFT;

	/// <summary>
	/// I display a string in the window
	/// </summary>
	public override void AppendProgress(string cText)
	{
		// Each call replaces the text, and the message pump makes it paint at once.
		oFT.TextValue = cText;

		VulcanVOGUIClasses.Functions.ApplicationExec(1);
	}
} // Progress-Window
