/*
 * Extends the item chooser dialog with a search row holding number and name edit fields. It also
 * offers a setter that preloads the list and keeps a SearchOnlyEditable flag.
 */
using Vulcan;
using Vulcan.VO;

using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Midafen {
	public class TdbAbstractChooseComponentOrSystemDialog : TdbAbstractChooseItemsDialog {

		protected Vulcan.VO.SingleLineEdit oSearchNameSLE;
		protected Vulcan.VO.SingleLineEdit oSearchNumberSLE;
		protected bool lSearchOnlyEditable;


		#region Declare methods



		/// <summary>
		/// Lays out a label, the number field, a label and the name field from left to right, 25
		/// pixels above the canvas bottom. The two fields share nWidth minus 90, split 40/60.
		/// Example: nWidth 590 leaves 500, so the number field starts at 45 and is 200 wide, the
		/// name label starts at 250, and the name field starts at 290 and is 300 wide.
		/// </summary>
		public virtual void _DrawSearchFields(int nWidth) {
			float fButtonWidth = 90;
			int nTopPos = (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - 25);
			int nLeftPos = 5;

			Vulcan.VO.FixedText oNumberFT;

			oNumberFT = new Vulcan.VO.FixedText(__Usual.op_Implicit(this), -1, new Vulcan.VO.Point(nLeftPos, nTopPos), new Vulcan.VO.Dimension(40, 20), Language.Language.GetLang("LANG_NO"));
			oNumberFT.Show();

			nLeftPos += (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oNumberFT.Size), "Width");

			oSearchNumberSLE = new TdbComponentDialogSearch(__Usual.op_Implicit(this), -1, new Vulcan.VO.Point(nLeftPos, nTopPos), new Vulcan.VO.Dimension((nWidth - fButtonWidth) * 0.4, 20), 65664);
			oSearchNumberSLE.Show();

			nLeftPos += (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oSearchNumberSLE.Size), "Width") + 5);

			Vulcan.VO.FixedText oNameFT;

			oNameFT = new Vulcan.VO.FixedText(__Usual.op_Implicit(this), -1, new Vulcan.VO.Point(nLeftPos, nTopPos), new Vulcan.VO.Dimension(40, 20), Language.Language.GetLang("LANG_NAME"));
			oNameFT.Show();

			nLeftPos += (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oNameFT.Size), "Width");

			oSearchNameSLE = new TdbComponentDialogSearch(__Usual.op_Implicit(this), -1, new Vulcan.VO.Point(nLeftPos, nTopPos), new Vulcan.VO.Dimension((nWidth - fButtonWidth) * 0.6, 20), 65664, new __Symbol("SEARCH"));
			oSearchNameSLE.Show();
			oSearchNameSLE.OwnerAlignment = 1152u;

			// Focus starts in the number field.
			oSearchNumberSLE.SetFocus();

		}


		/// <summary>
		/// Replaces the list contents. Only a non-empty array moves focus to the list and makes
		/// push button 1 the default, so an empty array leaves focus where it was.
		/// </summary>
		public virtual __Array DefaultItems {
			set {
				oListWin.Items = value;

				if (!VulcanRTFuncs.Functions.Empty(value)) {
					oListWin.SetFocus();
					global::Library.Functions.DialogWindow_ChangeDefaultPB(this, 1u);
				}
			}
		}


		public virtual bool SearchOnlyEditable {
			set {
				this.lSearchOnlyEditable = value;
			}
		}

		#endregion
	}
}
