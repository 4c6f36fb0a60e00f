namespace Torvoza.Galtenix
{
using Classes;
using Language;
using Library;

/// <summary>
/// Base dialog whose AddQuantityElements, Ok and Offer only report an error until a subclass
/// overrides them.
/// </summary>
public class NewPurchaseOccurrenceDialog : Vulcan.VO.DialogWindow
{

	#region Fields....
	protected Classes.Project oProject;
	protected int nRoomId;
	protected Vulcan.VO.SingleLineEdit oRoomFuncNoSLE;
	protected Classes.LevelItem oItem;
	protected Vo.ProjectLibrary.GUIElementDBItemContainer oOAContainer;
	protected Vo.ProjectLibrary.GUIElementNumeric oGEQuantity;
	protected Vo.ProjectLibrary.GUIElementComboBox oGEOwner;
	protected Classes.PurchaseOccurrence oNewOccurrence;
	#endregion

    /// <summary>
    /// Shows an error when reached, so every subclass must override it.
    /// </summary>
    public override void AddQuantityElements(Vo.ProjectLibrary.DynamicGUIDrawer oDrawer)
    {
		Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"),"NewPurchaseOccurrenceDialog:AddQuantityElements() must be overwritten", (Vulcan.VO.Window)this);
    }

    public virtual void Cancel(params Vulcan.__Usual[] a)
    {
		this.EndDialog(0);
    }

    public virtual void ChooseRoom(params Vulcan.__Usual[] a)
    {
		RoomChooseDialog oChooseDialog = new RoomChooseDialog(this, this.oProject, false); 
		this.Pointer = new Vulcan.VO.Pointer(6);
		oChooseDialog.Show(3);
		this.Pointer = new Vulcan.VO.Pointer(5);

		if (oChooseDialog.Result == 1)
		{
			Room oRoom = (Room)oChooseDialog.ChoosenItem;
			if (!VulcanRTFuncs.Functions.Empty(oRoom))
			{
				this.nRoomId = oRoom.ID;
				this.oRoomFuncNoSLE.TextValue =  oRoom.RoomFunctionNumber;
			}
		}
		this.Pointer = new Vulcan.VO.Pointer(6);
    }

    public virtual void ChooseOfferedArticle(params Vulcan.__Usual[] a)
    {
		// Choosing is limited to articles of this.Offer, so a subclass must provide Offer before
		// this runs.
		OfferedArticleChooseDialog oChooseDialog = new OfferedArticleChooseDialog(this, Vulcan.__Usual.op_Implicit(this.oProject), Vulcan.__Usual.op_Implicit(this.Offer));
		oChooseDialog.Show(3);
		if (oChooseDialog.Result == 1)
		{
			Classes.OfferedArticle oNewOfferedArticle = oChooseDialog.ChoosenOfferedArticle;
			// An empty choice keeps the previously held offered article.
			if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oNewOfferedArticle)))
			{
				this.oOAContainer.Item = oNewOfferedArticle;
			}
		}
    }

    public virtual void Ok(params Vulcan.__Usual[] a)
    {
		Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"),"NewPurchaseOccurrenceDialog:Ok() must be overwritten", (Vulcan.VO.Window)this);
		// Ends with 0, so callers never see a result of 1 unless a subclass overrides Ok.
		EndDialog(0); 
    }
	
	#region Accesses/Assigns....
	public virtual Offer Offer
	{
		get
		{
			Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"),"NewPurchaseOccurrenceDialog:Offer must be overwritten", (Vulcan.VO.Window)this);
			// Returns null after the error, so callers of the base Offer get no offer.
			Offer oOffer = null;
			return oOffer;
		}
	}
	#endregion

    public virtual void NewOfferedArticle(params Vulcan.__Usual[] a)
    {
		Classes.OfferedArticle oOfferedArticle;
		// ID 0 marks an offered article not yet stored; it is adopted only when the dialog ends
		// with 1.
		oOfferedArticle = new Classes.OfferedArticle(0, this.oProject, this.Offer, null);
		NewOfferedArticleDialog oNew = new NewOfferedArticleDialog(this, Vulcan.__Usual.op_Implicit(this.oProject), Vulcan.__Usual.op_Implicit(oOfferedArticle));
		oNew.Show(3);
		if (oNew.Result == 1)
		{
			this.oOAContainer.Item = oOfferedArticle;
		}
    }

	#region Accesses/Assigns....
	/// <summary>
	/// Returns oNewOccurrence, which nothing in this class sets; it stays at its default until a
	/// subclass assigns it.
	/// </summary>
	public virtual PurchaseOccurrence Occurrence
	{
		get
		{
			PurchaseOccurrence oOcc = this.oNewOccurrence;
			return oOcc; 
		}
	}
	#endregion

    public virtual bool ValidateData(params Vulcan.__Usual[] a)
    {
		// A room ID of 0 counts as empty, so no room chosen blocks saving.
		if (VulcanRTFuncs.Functions.Empty(this.nRoomId))
		{
			Functions.InformationBox(Language.Language.GetLang("LANG_ERROR"), 
					Language.Language.GetLang("LANG_YOU_MUST_CHOOSE_A_ROOM"), (Vulcan.VO.Window)this);
			return false;
		}
		if (VulcanRTFuncs.Functions.Empty(this.oOAContainer.Item))
		{
			Functions.InformationBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_YOU_MUST_CHOOSE_AN_OFFERED_ARTICLE_OR_NEW"),
					(Vulcan.VO.Window)this);
			return false;
		}
		return true;
    }

} // NewPurchaseOccurrenceDialog

} // Torvoza.Galtenix
