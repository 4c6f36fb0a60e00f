/*
 * Dialog for the quantity, priority, owner and comment of an article occurrence in a standard
 * room, with an extra header line shown only for occurrences marked for tender. Load fills the
 * controls through the base class and then locks priority and owner when the occurrence is in a
 * tender.
 */
using Vulcan;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using Usual = Vulcan.__Usual;

public class NewStandardRoomArticleQuantityDialog : NewArticleQuantityDialog
{
    protected GUIElement oPriority;
    protected GUIElement oOwner;
    protected Vulcan.VO.FixedText oHeader;

    [ClipperCallingConvention(new string[] { })]
    public override void _DrawControls(params Usual[] a)
    {
        DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
        oContainer = new Vo.ProjectLibrary.GUIElementDBItemContainer();
        // Each control is bound through VALUE to the occurrence field named by the last symbol.
        this._AddControl(oDrawer, Language.GetLang("LANG_QUANTITY"), new GUIElementNumeric(6, 0), new __Symbol("VALUE"), new __Symbol("QUANTITY"));
        this._AddControl(oDrawer, Language.GetLang("LANG_PRIORITY"), oPriority = new GUIElementComboBox(this.oProject.ArticlePriorities, Usual._NIL, new Dimension(170, 20), Usual._NIL, false), new __Symbol("VALUE"), new __Symbol("PRIORITY"));
        this._AddControl(oDrawer, Language.GetLang("LANG_OWNER"), oOwner = new GUIElementComboBox(this.oProject.ArticleOwner, 5, new Dimension(170, 20)), new __Symbol("VALUE"), new __Symbol("OWNER"));
        this._AddControl(oDrawer, Language.GetLang("LANG_COMMENT"), new GUIElementMultiLine(new __Array(new Usual[] { 170, 4 }), 2), new __Symbol("VALUE"), new __Symbol("COMMENT"));

        // New occurrences get the project's default priority.
        oPriority.DefaultEnableVal = this.oProject.GetDefaultPriority();

        BoundingBox oDrawingBox = (BoundingBox)Usual.ToObject(Draw(Vulcan.__Usual.op_Implicit(oDrawer), new Point(10, IVarGet(Usual.ToObject(this.CanvasArea), "Height") - 10)));
        // The header is placed 45 units from the drawing box's bottom edge and is as wide as the
        // drawn controls; it starts empty.
        oHeader = new FixedText(__Usual.op_Implicit(this), -1, new Point(10, oDrawingBox.Bottom - 45), new Dimension(oDrawingBox.Width, 40));
        oHeader.TextColor = new Color(4);
        oHeader.Show();
        _PostDrawControls(oDrawer.GUIElements);
    }

    public override bool Load(DBRecord oItem, bool lForceReload)
    {
        // Without an item, nothing is loaded and the base class is not called.
        if (__Usual.op_Implicit(oItem) == Usual._NIL)
            return false;

        bool lRetVal = base.Load(oItem, lForceReload);

        StandardRoomArticleOccurrence oAO = (StandardRoomArticleOccurrence)oItem;

        this.Caption = oAO.Article.ArticleNumber + " - " + oAO.Article.Name;
        // Tender occurrences show the tender text and cannot have their priority or owner edited.
        if (oAO.ToTender)
        {
            this.oHeader.TextValue = Language.GetLang("LANG_OCCURRENCE_IN_TENDER_TEXT2");
            this.oHeader.Show();
            this.oPriority.SetReadOnly(true);
            this.oOwner.SetReadOnly(true);
        }
        return lRetVal;
    }
}
