using Vulcan;

namespace Vo.Library
{
	/// <summary>
	/// The multi-line edit the dialogs draw in the XP theme (DynamicTabDialog's help text); it is used
	/// as a plain VO multi-line edit.
	/// </summary>
	public class XPMultiLineEdit : Vulcan.VO.MultiLineEdit
	{
		public XPMultiLineEdit(params __Usual[] args) : base(args) { }
	}
}
