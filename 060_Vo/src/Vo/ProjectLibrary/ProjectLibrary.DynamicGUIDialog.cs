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
		/// <summary>
		/// VO's Init(oOwner, nDialogType, cCaption, xElements, aTypes, aDefault, lShowCancelButton,
		/// aWidths, aCharacterWidths) as the program's small input dialogs create it: a modal dialog
		/// with the caption whose elements are a ready drawer (xElements a DynamicGUIDrawer) or are
		/// built from the labels and the parallel type/default/width arrays (_GetDrawerFromArraySpec;
		/// nDialogType 1 labelled rows, 2 a grid). Cancel is shown unless lShowCancelButton is false;
		/// OK starts enabled. A subclass that sets itself up passes fewer than four arguments.
		/// </summary>
		public DynamicGUIDialog(params Vulcan.__Usual[] args)
			: base(args.Length < 4 ? args : new Vulcan.__Usual[] { args[0], Vulcan.__Usual._NIL, true })
		{
			if (args.Length < 4)
			{
				return;
			}
			Vulcan.__Usual _Arg(int i) => args.Length > i ? args[i] : Vulcan.__Usual._NIL;
			Array _ArrayArg(int i) => VulcanRTFuncs.Functions.IsArray(_Arg(i)) ? (Array)_Arg(i) : new Array(new Vulcan.__Usual[0]);
			this.Caption = VulcanRTFuncs.Functions.IsString(_Arg(2)) ? (string)_Arg(2) : "";
			this.lShowCancelButton = !VulcanRTFuncs.Functions.IsLogic(_Arg(6)) || (bool)_Arg(6);
			this.lDefaultEnableOkButton = true;
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(args[3], "DYNAMICGUIDRAWER"))
			{
				this.oDrawer = (DynamicGUIDrawer)Vulcan.__Usual.ToObject(args[3]);
				this.aValues = new Array(new Vulcan.__Usual[0]);
			}
			else
			{
				int nDialogType = VulcanRTFuncs.Functions.IsNumeric(args[1]) ? (int)args[1] : 1;
				this.oDrawer = this._GetDrawerFromArraySpec(nDialogType, _ArrayArg(3), _ArrayArg(4), _ArrayArg(5), _ArrayArg(7), _ArrayArg(8));
			}
		}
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
