/*
 * Builds a modal dialog where a new purchase occurrence gets its room, offered article, quantities
 * and owner. The button handlers ChooseRoom, ChooseOfferedArticle and NewOfferedArticle open child
 * dialogs and store their picks in nRoomId, the room edit field and oOAContainer. ValidateData
 * then checks the room and the offered article. The quantity rows, Ok and Offer are left to
 * subclasses: the base versions only show an error box. An overriding Ok is expected to fill
 * oNewOccurrence, which the Occurrence property returns.
 */
using System;
using System.Windows;
using Torvoza.Galtenix.Classes;
using Library;
using Languages;
using Vo.Library;
using Vo.ProjectLibrary;
using OfferedArticleChooseDialog = Torvoza.Galtenix.OfferedArticleChooseDialog;
using NewOfferedArticleDialog = Torvoza.Galtenix.NewOfferedArticleDialog;

using VO = global::Vulcan.VO;

public class NewPurchaseOccurrenceDialog : VO.DialogWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject, oItem, oOfferedArticle) as the agreement's and addition order's article windows'
	/// Add make it: the room (its function number, chosen through ChooseRoom), the offered article (its number and
	/// name, chosen from the offer through ChooseOfferedArticle or made through NewOfferedArticle; the one the caller
	/// passes, if any, to begin with), the kind's quantities (AddQuantityElements), the owner, and the Ok and Cancel
	/// buttons.
	/// </summary>
	public NewPurchaseOccurrenceDialog(params Vulcan.__Usual[] args) : base(args)
	{
		// args[0] is the owner for the base class, args[1] the project and args[2] the level item.
		// An optional args[3] may hold a starting offered article.
		oProject = (Project)Vulcan.__Usual.ToObject(args[1]);
		oItem = (LevelItem)Vulcan.__Usual.ToObject(args[2]);
		// The caption uses the item's type text and label, e.g. "<new> - <type>: <label>".
		Caption = Language.GetLang("LANG_NEW") + " - " + oItem.TypeText + ": " + oItem.Label;
		DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
		GUIElementButton oGERoom = new GUIElementButton("ChooseRoom", 2);
		oDrawer.Add(Language.GetLang("LANG_ROOM") + ":", oGERoom);
		oOAContainer = new GUIElementDBItemContainer();
		GUIElementButton oGEOfferedArticle = new GUIElementButton("ChooseOfferedArticle", 2);
		oDrawer.Add(Language.GetLang("LANG_OFFERED_ARTICLE") + ":", oOAContainer.bindOnlyRead(Vulcan.__Usual.op_Implicit(oGEOfferedArticle), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("TENDERARTICLENUMBER")));
		oDrawer.Add(Language.GetLang("LANG_NAME") + ":", oOAContainer.bindOnlyRead(Vulcan.__Usual.op_Implicit(new GUIElementText()), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("NAME")));
		oDrawer.Add("", new GUIElementButton("NewOfferedArticle", 3, Language.GetLang("LANG_NEW")));
		AddQuantityElements(oDrawer);
		oGEOwner = new GUIElementComboBox(oProject.ArticleOwner);
		oDrawer.Add(Language.GetLang("LANG_OWNER") + ":", oGEOwner);
		// Lays out every added row on this window, starting 10 pixels from the left edge and 10
		// below the canvas height.
		oDrawer.Draw(this, new VO.Point(10, VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height") - 10));
		// Taken from the room button element after Draw, so ChooseRoom can write the chosen room's
		// function number into it.
		oRoomFuncNoSLE = (VO.SingleLineEdit)oGERoom.Control;
		// Reads args[3] only when it exists; a missing or empty fourth argument leaves the
		// container without an item.
		if (!VulcanRTFuncs.Functions.Empty(args.Length > 3 ? args[3] : Vulcan.__Usual._NIL))
		{
			oOAContainer.Item = (OfferedArticle)Vulcan.__Usual.ToObject(args[3]);
		}
		new OKCancelButtonDrawer(this);
	}
    #region Class variables

    protected Project oProject;
    /// <summary>
    /// Stays 0 until ChooseRoom stores a room, and ValidateData treats 0 as no room chosen.
    /// </summary>
    protected Int32 nRoomId;
    protected VO.SingleLineEdit oRoomFuncNoSLE;
    protected LevelItem oItem;

    protected GUIElementDBItemContainer oOAContainer;
    protected GUIElementNumeric oGEQuantity;
    protected GUIElementComboBox oGEOwner;

    /// <summary>
    /// Returned by Occurrence; this class never assigns it.
    /// </summary>
    protected PurchaseOccurrence oNewOccurrence;

    #endregion

    #region Other functions

            /// <summary>
            /// Abstract, must be overwritten in inheriting classes
            /// </summary>
    [CLSCompliant(false)]
    public virtual void AddQuantityElements(DynamicGUIDrawer oDrawer)
    {
        // Called from the constructor between the offered article rows and the owner combo box, so
        // an override's rows appear at that place. This base version adds no rows.
        Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), "NewPurchaseOccurrenceDialog:AddQuantityElements() must be overwritten", this);
    }

    #endregion

    #region Buttons

            /// <summary>
            /// Cancel button
            /// </summary>
            [CLSCompliant(false)]
    public virtual void Cancel(params Vulcan.__Usual[] _p__table)
    {
        // Ends the dialog with result 0, the same value the base Ok uses.
        this.EndDialog(0);
    }

            /// <summary>
            /// Room button - Brings up room chooser window and sets the chosen room
            /// </summary>
            [CLSCompliant(false)]
    public virtual void ChooseRoom(params Vulcan.__Usual[] _p__table)
    {
        RoomChooseDialog win = new RoomChooseDialog(this, oProject, false);
        
        // The normal cursor is shown while the chooser is open, then the wait cursor while the
        // result is taken over, and the normal cursor again at the end.
        Functions.ShowNormalCursor();        
        win.Show(3);
        Functions.ShowWaitCursor();

        // A Result other than 1, or an empty chosen item, leaves the earlier room unchanged.
        if (win.Result == 1)
        {
            Room oChoosen = (Room)win.ChoosenItem;

            if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit(oChoosen))))
            {
                nRoomId = oChoosen.ID;

                // Only the function number is shown to the user, while nRoomId keeps the room's ID
                // for saving.
                oRoomFuncNoSLE.TextValue = oChoosen.RoomFunctionNumber;
            }
        }
        Functions.ShowNormalCursor();        
    }

    /// <summary>
    /// Choose OfferedArticle button
    /// </summary>
    [CLSCompliant(false)]
    public virtual void ChooseOfferedArticle(params Vulcan.__Usual[] _p__table)
    {
        // The chooser gets the project and the Offer property, so it relies on a subclass
        // overriding Offer.
        OfferedArticleChooseDialog win = new OfferedArticleChooseDialog(this, Vulcan.__Usual.op_Implicit(oProject), Vulcan.__Usual.op_Implicit(Offer));
        win.Show(3);

        if (win.Result == 1)
        {
            OfferedArticle oNewOA = win.ChoosenOfferedArticle;

            if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit(oNewOA))))
            {
                // Setting Item refreshes both read-only bindings, the article number on the button
                // and the name text.
                oOAContainer.Item = oNewOA;
            }
        }
    }

            /// <summary>
            /// Ok, abstract, must be overwritten in inheriting classes
            /// </summary>
            [CLSCompliant(false)]
    public virtual new void Ok(params Vulcan.__Usual[] _p__table)
    {	 
        // Ends the dialog with 0 after the error box, so a subclass that doesn't override Ok never
        // produces an occurrence.
        Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), "NewPurchaseOccurrenceDialog:Ok() must be overwritten", this);
        this.EndDialog(0);
    }
    #endregion
    #region Properties

            public virtual Offer Offer
            {
                get
                {
                    // Subclasses supply the offer their articles come from; this version returns
                    // null after showing the error.
                    Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), "NewPurchaseOccurrenceDialog:Offer must be overwritten", this);
                    return null;
                }
            }

            /// <summary>
            /// New OfferedArticle button
            /// </summary>
            [CLSCompliant(false)]
    public virtual void NewOfferedArticle(params Vulcan.__Usual[] _p__table)
    {        
        // A new offered article with ID 0 is created for the subclass's Offer and is edited by
        // NewOfferedArticleDialog.
        OfferedArticle oNewOA = new OfferedArticle(0, oProject, Offer, null);

        NewOfferedArticleDialog win = new NewOfferedArticleDialog(this, Vulcan.__Usual.op_Implicit(oProject), Vulcan.__Usual.op_Implicit(oNewOA));
        win.Show(3);

        if (win.Result == 1)
        {
            // The new article is put into the container only when that dialog returns 1; otherwise
            // it is dropped.
            oOAContainer.Item = oNewOA;
        }
    }

            public virtual PurchaseOccurrence Occurrence
            {
                get
                {
                    return oNewOccurrence;
                }
            }
    #endregion

    #region Split window overwrites

            /// <summary>
            /// Validate datawindow
            /// </summary>
            /// <returns></returns>
            [CLSCompliant(false)]
    public virtual Boolean ValidateData(params Vulcan.__Usual[] _p__table)
    {
        // The room is checked first, then the offered article, and only the first missing one is
        // reported before false is returned.
        if (VulcanRTFuncs.Functions.Empty(nRoomId))
        {
            Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_YOU_MUST_CHOOSE_A_ROOM"), this);
            return false;
        }
        else if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oOAContainer.Item)))
        {
            Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_YOU_MUST_CHOOSE_AN_OFFERED_ARTICLE_OR_NEW"), this);
            return false;
        }

        return true;
    }

    #endregion
}
