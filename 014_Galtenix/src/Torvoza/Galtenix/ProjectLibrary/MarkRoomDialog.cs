/*
 * The dialog keeps the multi-line element oGE2 enabled only while the checkbox behind the logical
 * element oGE is ticked, and rechecks this on each button click event.
 */
using Vulcan;
using Vulcan.Internal;
using Usual = Vulcan.__Usual;
using Vulcan.VO;

using Vo.ProjectLibrary;
using Vo.Library;

using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ProjectLibrary
{
    using Language = Torvoza.Galtenix.Language.Language;
	public class MarkRoomDialog : Vo.ProjectLibrary.DynamicGUIDialog
	{
		public MarkRoomDialog(params Vulcan.__Usual[] args) : base(args) { }

		/// <summary>
		/// The new modifier hides a base-class field of the same name, so code in this class uses
		/// this typed element instead.
		/// </summary>
		protected new GUIElementLogical oGE;
		protected GUIElementMultiLine oGE2;

		[ClipperCallingConvention("oBE")]
		public override Usual ButtonClick(params Usual[] args)
		{
			Usual uReturn = Usual._NIL;

			Usual oPar = default(Usual);
			if (args != null && args.Length > 0)
				oPar = args[0];
			// Only clicks whose event Control is oGE's own control are handled, and any other
			// button is ignored; the method returns NIL in every case.
			if (VulcanRTFuncs.Functions.IVarGet(oPar, "Control") == oGE.Control)
			{
				CheckBox oCB = (CheckBox)oGE.Control;
				if (oCB.Checked)
					oGE2.Enable();
				else 
					oGE2.Disable();
			}

			return uReturn;
		}
	}
}
