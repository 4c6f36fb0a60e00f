/*
 * Tree dialog for choosing a tender group. The tree window reports selection changes through
 * LevelItemChanged, which enables OK and records the group only for childless groups of certain
 * types. TenderGroup then returns the last recorded group. In checkbox style, selection handling
 * is left to the base class's Ok instead.
 */
using FabPaintLibCtrl = EvmeTro.Controls.FabPaintLibCtrl;

using FabPaintLib = EvmeTro.FabPaintLib;

namespace Vo.ProjectLibrary {
	public class TenderGroupTreeDialog : Vo.Library.TreeDialog {
		/// <summary>
		/// VO's Init(oOwner, oProject): the project's tender groups (TenderGroupTreeWindow).
		/// </summary>
		public TenderGroupTreeDialog(params Vulcan.__Usual[] args) : base(args) {
			// args[1] is indexed directly, so the constructor needs at least two arguments.
			ShowTreeWindow(new TenderGroupTreeWindow(this, args[1]));
		}


		protected global::Torvoza.Galtenix.Classes.TenderGroup oTGI;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void Ok(params Vulcan.__Usual[] a) {
			// While the OK button is disabled, Ok does nothing.
			if (global::Library.Functions.Control_IsEnabled(oOkButton)) {
				if ((bool)oTreeWindow.TreeView.HasStyle(global::VulcanVOWin32APILibrary.Constants.TVS_CHECKBOXES)) {
					base.Ok();
				}
				// The dialog is ended in both modes, after base.Ok in checkbox mode.
				this.EndDialog((Vulcan.__Usual)1);
			}
		}
		public virtual void LevelItemChanged(global::Torvoza.Galtenix.Classes.LevelItem oLVI, Vulcan.VO.TreeViewItem oOldTVI, Vulcan.VO.TreeViewItem oNewTVI) {
			if ((bool)oTreeWindow.TreeView.HasStyle(global::VulcanVOWin32APILibrary.Constants.TVS_CHECKBOXES)) {
			} else {
				if (VulcanRTFuncs.Functions.IsInstanceOf((object)oLVI, "TENDERGROUP")) {
					global::Torvoza.Galtenix.Classes.TenderGroup oTG = (global::Torvoza.Galtenix.Classes.TenderGroup)(object)oLVI;
					// Only a group of Type 4 or 2 with no children qualifies. Any other item,
					// including one that is not a TenderGroup, disables OK and leaves the
					// previously recorded oTGI in place.
					if ((oTG.Type == 4 && VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oTG.Children)) || (oTG.Type == 2 && VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oTG.Children))) {
						oOkButton.Enable();
						oTGI = oTG;
						return;
					}
				}
				oOkButton.Disable();
			}
		}
		public virtual global::Torvoza.Galtenix.Classes.TenderGroup TenderGroup {
			get {
				return this.oTGI;
			}
		}

	}

}
