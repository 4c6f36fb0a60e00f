using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Classes;
using Torvoza.Galtenix.Classes;

#pragma warning disable RCS1036

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class MultiLineFieldPropertyWindow : FieldEditorPropWindow
{
	/// <summary>
	/// Multi-line field editor: the GUI mode is limited to 1 or 2, and the size is stored as text
	/// on save.
	/// </summary>
	public override bool Load(DBRecord oItem, bool lForceReload)
	{
		if (Empty(__Usual.op_Implicit(oItem)))
		{
			return false;
		}
		FieldCache oField = (FieldCache)oItem;
		// Any GuiNum other than 1 or 2 is set to 2 before the base load.
		if (oField.GuiNum != 1.0 && oField.GuiNum != 2.0)
		{
			oField.GuiNum = 2.0;
		}
		return base.Load(oItem, lForceReload);
	}

	[ClipperCallingConvention(new string[] { })]
	public override bool Save(params __Usual[] _p_args)
	{
		FieldCache oField = null;
		SingleLineEdit oSLEHeight = (SingleLineEdit)this.oHeight.Control;
		SingleLineEdit oSLEWidth = (SingleLineEdit)this.oWidth.Control;
		if (!Empty(__Usual.op_Implicit(oItem)))
		{
			oField = (FieldCache)oItem;
		}
		if (oField != null)
		{
			// The width and height boxes are written as braces text before the base save; for
			// example, 40 and 5 give "{40,5}".
			oField.GuiChar = "{" + (string)oSLEWidth.TextValue + "," + (string)oSLEHeight.TextValue + "}";
		}
		return base.Save(new __Usual[0]);
	}
}
