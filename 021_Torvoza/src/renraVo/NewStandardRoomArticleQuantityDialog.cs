/*
 * Shows the quantity dialog for a standard room article occurrence. It lays out quantity,
 * priority, owner and comment inputs, each bound to the field of the same name, and sizes a
 * coloured header from their bounding box. _DrawControls must run before Load, because Load writes
 * to the header and both combo boxes, which only _DrawControls creates. When the loaded occurrence
 * is marked for tender, Load shows a notice and locks priority and owner, leaving quantity and
 * comment editable.
 */
using Torvoza.Galtenix.Classes;
using Languages;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vo.ProjectLibrary;

namespace renraVo
{
	public class NewStandardRoomArticleQuantityDialog : NewArticleQuantityDialog
	{
		// Its callers wait for OK (Result 1); unlike the room dialog it draws no buttons of its own.
		public NewStandardRoomArticleQuantityDialog(params Vulcan.__Usual[] args) : base(args) { lAddOkCancelButtons = true; }

		/// <summary>
		/// Hides the base field of the same name, so base-class code still reads its own field;
		/// this one stays null until _DrawControls assigns it.
		/// </summary>
		protected new GUIElement oPriority;
		protected new GUIElement oOwner;
		protected FixedText oHeader;
        [ClipperCallingConvention(new string[] { })]
        public override void _DrawControls(params __Usual[] a)
        {
            DynamicGUIDrawer oGUIDrawer = new DynamicGUIDrawer();
            this.oContainer = new Vo.ProjectLibrary.GUIElementDBItemContainer();
            this._AddControl(oGUIDrawer, Language.GetLang("LANG_QUANTITY"), new GUIElementNumeric(6, 0), new __Symbol("VALUE"), new __Symbol("QUANTITY"));
            // Assigned inline so Load can later make the priority box read-only.
            this._AddControl(oGUIDrawer, Language.GetLang("LANG_PRIORITY"), this.oPriority = new GUIElementComboBox(oProject.ArticlePriorities, __Usual._NIL, false, new Dimension(170, 20), __Usual._NIL, false), new __Symbol("VALUE"), new __Symbol("PRIORITY"));
            this._AddControl(oGUIDrawer, Language.GetLang("LANG_OWNER"), this.oOwner = new GUIElementComboBox(oProject.ArticleOwner, 5, false, new Dimension(170, 20), __Usual._NIL, false), new __Symbol("VALUE"), new __Symbol("OWNER"));
            this._AddControl(oGUIDrawer, Language.GetLang("LANG_COMMENT"), new GUIElementMultiLine(new __Array(new __Usual[]
			{
				170,
				4
			}), 2, false, __Usual._NIL), new __Symbol("VALUE"), new __Symbol("COMMENT"));
            // Set only after the combo box exists; the default comes from the project.
            this.oPriority.DefaultEnableVal = ((ProjectBase)oProject).GetDefaultPriority();
            // Draw places the controls from a point ten pixels inside the canvas top and returns
            // the box they cover; the header's position and width are taken from it.
            BoundingBox oBBCombined = (BoundingBox)__Usual.ToObject(this.Draw(Vulcan.__Usual.op_Implicit(oGUIDrawer), new Point(10, Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 10)));
            this.oHeader = new FixedText(__Usual.op_Implicit(this), -1, new Point(10, oBBCombined.Bottom - 45, __Usual._NIL), new Dimension(oBBCombined.Width, 40));
            this.oHeader.TextColor = new Color(4);
            this.oHeader.Show(new __Usual[0]);
            this._PostDrawControls(oGUIDrawer.GUIElements);
        }

		public override bool Load(DBRecord oItem, bool lForceReload)
		{
			bool result;
            // A null item returns false without calling base.Load, so no caption or locking
            // happens.
            if (oItem == null)
			{
				result = false;
			}
			else
			{
                bool uResult = base.Load(oItem, lForceReload);
                // The cast throws for any other occurrence type, after base.Load has already run.
                StandardRoomArticleOccurrence oRAO = (StandardRoomArticleOccurrence)oItem;
                this.Caption = oRAO.Article.ArticleNumber + " - " + oRAO.Article.Name;
                if (oRAO.ToTender)
                {
                    oHeader.TextValue = Language.GetLang("LANG_OCCURRENCE_IN_TENDER_TEXT2");
                    oHeader.Show();
                    oPriority.SetReadOnly(true);
                    oOwner.SetReadOnly(true);
                }

                // The result is whatever base.Load returned; the caption and locking do not change
                // it.
                result = uResult;
			}
			return result;
		}

	}
}
