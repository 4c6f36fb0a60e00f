using Vulcan;
using Vulcan.VO;
using static VulcanVOWin32APILibrary.Functions;
using System;
using System.Runtime.InteropServices;
using Vo.Library;
using Array = Vulcan.__Array;
namespace Vo.ProjectLibrary

{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class DynamicGUIDialog : Vo.Library.ResizableDialog
	{
		public DynamicGUIDialog(params Vulcan.__Usual[] args) : base(args) { }
		/// <summary>
		/// Filled with one value per data element when OK is pressed; before that it holds the
		/// array sized by the number of labels.
		/// </summary>
		protected Array aGUIElements;
		protected Array aValues;
		protected Array aElementAlignment;
		protected DynamicGUIDrawer oDrawer;
		protected bool lReadOnly;
		protected bool lDefaultEnableOkButton;
		protected Vulcan.VO.PushButton oOKPB;
		/// <summary>
		/// Set by DrawControls so Show draws the controls only once.
		/// </summary>
		protected bool lControlsDrawn;
		protected bool lShowCancelButton;

	}
}
