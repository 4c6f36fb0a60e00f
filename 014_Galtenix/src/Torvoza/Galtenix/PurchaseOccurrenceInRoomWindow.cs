/*
 * Lists purchase occurrences per room, with the quantity and the owner on each row. The rows are
 * loaded either from a room or from an offered article through GetOccurrenceObjectsFromItem. Load
 * refills aItems and refreshes the list. Delete asks the owner to reload once the list is empty.
 * The selected row opens a room quantity window, a log view or a summary window. UpdateAggregated
 * reloads the selected row of the article window set through ArticleWin.
 */
namespace Torvoza.Galtenix
{
using Classes;
using Library;
using Vo.ProjectLibrary;
using Vo.Library;
using Vulcan;

public class PurchaseOccurrenceInRoomWindow : PurchaseOccurrenceWindow  
{
	/// <summary>
	/// VO's Init(oOwner, oProject[, ...]): the columns (SetColumns, which a kind may replace) and the list view built
	/// from them.
	/// </summary>
	public PurchaseOccurrenceInRoomWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The columns must be set before BuildListView, because the list view is built from the
		// column arrays.
		this.SetColumns();
		this.BuildListView();
	}

	/// <summary>
	/// One row per purchase occurrence: its room (as the consignation equipment list shows the room), the quantity
	/// and the owner.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void SetColumns(params Vulcan.__Usual[] a)
	{
		// The four nested entries each pair the ROOM symbol with a room property name. The two
		// plain strings name properties of the row record itself.
		this.aListViewColumFields = new Vulcan.__Array(new Vulcan.__Usual[] {
			new Vulcan.__Array(new Vulcan.__Usual[] { 2, new Vulcan.__Symbol("ROOM"), "RoomFunctionNumber" }),
			new Vulcan.__Array(new Vulcan.__Usual[] { 2, new Vulcan.__Symbol("ROOM"), "ArcitectNumber" }),
			new Vulcan.__Array(new Vulcan.__Usual[] { 2, new Vulcan.__Symbol("ROOM"), "UserRoomNumber" }),
			new Vulcan.__Array(new Vulcan.__Usual[] { 2, new Vulcan.__Symbol("ROOM"), "FullName" }),
			"Quantity",
			"Owner" });
		// The names, widths and types match the fields by position. Each array has six entries, so
		// all four must change together.
		this.aListViewColumNames = new Vulcan.__Array(new Vulcan.__Usual[] {
			Languages.Language.GetLang("LANG_ROOM_FUNC_NO") + ":",
			Languages.Language.GetLang("LANG_ACTUAL_ROOMNUMBER") + ":",
			Languages.Language.GetLang("LANG_USERROOMNO") + ":",
			Languages.Language.GetLang("LANG_NAME") + ":",
			Languages.Language.GetLang("LANG_QUANTITY"),
			Languages.Language.GetLang("LANG_OWNER") });
		this.aListViewColumWidth = new Vulcan.__Array(new Vulcan.__Usual[] { 10, 8, 8, 15, 7, 10 });
		// Only the Quantity column is typed "I". The other columns use an empty type.
		this.aListViewColumType = new Vulcan.__Array(new Vulcan.__Usual[] { "", "", "", "", "I", "" });
	}


	#region Fields....
	protected PurchaseArticleOccurrenceWindow oArticleWin;
	#endregion

    public virtual void OpenRoomArticleQuantityWindow(params Vulcan.__Usual[] a)
    {
		PurchaseOccurrence oOcc = (PurchaseOccurrence)this.GetSelectedDBRecord();
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOcc)) && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOcc.Room)))
		{
			// The room is loaded before it is passed to the room manager with the occurrence's
			// list type.
			oOcc.Room.Load(null);
			RoomManager oRoomManager = (RoomManager)this.oProject.RoomManager;
			oRoomManager.OpenRoomArticleQuantityWindow(oOcc.Room, this, oOcc.ListType, false);
		}
    }

    /// <summary>
    /// Any item that is not a ROOM instance is cast to OfferedArticle. Any other DBItem type
    /// therefore throws InvalidCastException.
    /// </summary>
    public virtual Vulcan.__Array GetOccurrenceObjectsFromItem(Classes.DBItem oItem)
    {
		Vulcan.__Array aOccurrences;
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOM"))
		{
			global::Torvoza.Galtenix.Classes.Room oRoom=(global::Torvoza.Galtenix.Classes.Room)oItem;
			aOccurrences = oRoom.Occurrences;
		}
		else
		{
			OfferedArticle oOfferedArticle=(OfferedArticle)oItem;
			aOccurrences = oOfferedArticle.Occurrences;
		}
		return aOccurrences;
    }
	
	#region Accesses/Assigns....
	public virtual PurchaseArticleOccurrenceWindow ArticleWin
	{
		set
		{
			this.oArticleWin = value;
		}
	}
	#endregion

    public override void Delete(params Vulcan.__Usual[] a)
    {
		// The base delete runs first. The owner is asked to RELOAD only when the list has become
		// empty, and only if the owner has that method.
		base.Delete();
		if (this.Empty)
		{
			if (VulcanRTFuncs.Functions.IsMethod(this.Owner, "RELOAD"))
			{
				VulcanRTFuncs.Functions.Send(this.Owner, "RELOAD");
			}
		}
    }

    public override bool Load(Classes.DBItem oItem, bool lForceReload)
    {
		this.Pointer = new Vulcan.VO.Pointer(5);
		// A null item clears the rows but keeps the previous oItem. A non-null item replaces oItem
		// and reloads its occurrences.
		if (oItem == null)
		{
			this.aItems = new Vulcan.__Array();
			RefreshListView();
			this.Pointer = new Vulcan.VO.Pointer(6);
			return true;
		}
		else
		{
			this.oItem = oItem;
			this.aItems = GetOccurrenceObjectsFromItem(oItem);
			RefreshListView();
			this.Pointer = new Vulcan.VO.Pointer(6);
			return true;
		}
    }

    public virtual void ShowLog(params Vulcan.__Usual[] a)
    {
		// Returns without opening anything when no occurrence is selected.
		if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((PurchaseOccurrence)this.GetSelectedDBRecord())))
		{
			return;
		}
		Vo.ProjectLibrary.LogViewWindowItem oWin = 
			new Vo.ProjectLibrary.LogViewWindowItem(this.oProject.ShellWindow, __Usual.op_Implicit(this.oProject), "ENUM_LOG_VIEW_TYPE_PURCHASE_OCCURRENCE", __Usual.op_Implicit(this.GetSelectedDBRecord()));
		oWin.Show();
    }

    public virtual void OpenPurchaseSummaryOccurrenceWindow(params Vulcan.__Usual[] a)
    {
		global::Galtenix.General.Windows.List.PurchaseRoomSummaryOccurrenceWindow oWin;
		Occurrence oOccurrence = (Occurrence)this.GetSelectedDBRecord();
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOccurrence)))
		{
			this.Pointer = new Vulcan.VO.Pointer(5);
			oWin = new global::Galtenix.General.Windows.List.PurchaseRoomSummaryOccurrenceWindow(this.oProject.ShellWindow, __Usual.op_Implicit(this.oProject));
			oWin.Size = new Vulcan.VO.Dimension(920, 400);

			// The summary window loads the occurrence's OccursIn item, not the occurrence itself.
			oWin.Load(oOccurrence.OccursIn, false);
			oWin.Show();
			this.Pointer = new Vulcan.VO.Pointer(6);
		}
    }

    public virtual void UpdateAggregated(params Vulcan.__Usual[] a)
    {
		// ArticleWin must be set first. While oArticleWin is still null, this call throws
		// NullReferenceException.
		this.oArticleWin.ReloadSelectedItem();
    }

} // PurchaseOccurrenceInRoomWindow

} // Torvoza.Galtenix
