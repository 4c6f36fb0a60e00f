using Vulcan;
using Vulcan.Internal;
using Vo.Library;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The older article view window ProjectWindow.OpenOldArticleViewWindow opens (held nowhere; its VO Init,
/// which placed the panes, is lost): a split window that, like PurchaseViewWindow, tells its owner on
/// closing that the view is no longer open, so the next open creates it again. It is the AbstractViewWindow
/// its article tree names (ArticleLevelTreeWindow.ViewWindow). Its pane fields (AbstractViewWindow's tree and
/// article list, the room occurrence list, the IFC viewer) were set by the lost Init: nothing sets them now.
/// </summary>
public class ArticleViewWindow : Vo.ProjectLibrary.AbstractViewWindow
{
	public ArticleViewWindow(params __Usual[] args) : base(args) { }

	protected ArticleOccurrenceListWindow oOccurrenceListWindow;
	protected Vo.ProjectLibrary.IfcViewerWindow oIfcViewer;

	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual QueryClose(params __Usual[] a)
	{
		VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(Owner), "ArticleViewIsActive", (__Usual)false);
		return (__Usual)true;
	}

	/// <summary>
	/// The occurrence pane changed occurrences of the selected articles: the article list redraws those rows.
	/// </summary>
	public virtual void UpdateSelectedArticles()
	{
		oItemListWindow.UpdateSelectedItems();
	}

	/// <summary>
	/// Opens the equipment list of the room the occurrence pane has selected, for that occurrence's list type
	/// (Ctrl+Return in the pane).
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void OpenRoomArticleQuantityWindow(params __Usual[] a)
	{
		AbstractRoomArticleOccurrence oOccurrence = (AbstractRoomArticleOccurrence)oOccurrenceListWindow.GetSelectedDBRecord();
		AbstractRoom oRoom = oOccurrenceListWindow.GetSelectedRoom();
		// No room comes back without a selection or for a room with ID 0 (GetSelectedRoom starts its load): nothing opens.
		if (oRoom != null)
		{
			((RoomManager)oProject.RoomManager).OpenRoomArticleQuantityWindow(oRoom, oOccurrenceListWindow, oOccurrence.ListType, false);
		}
	}

	/// <summary>
	/// Highlights in the IFC viewer the model elements of the given IFC occurrences, as RoomViewWindow's
	/// SelectIfcArticles does for a room's equipment.
	/// </summary>
	public virtual void IfcHighlightEquipmentInRoom(__Array aIfcOccurrences)
	{
		__Array aElements = new __Array(new __Usual[0]);
		for (int i = 0; i < checked((int)VulcanRTFuncs.Functions.ALen(aIfcOccurrences)); i++)
		{
			IfcRoomArticleOccurrence oOccurrence = (IfcRoomArticleOccurrence)__Usual.ToObject(aIfcOccurrences.__GetElement(i));
			for (int j = 0; j < checked((int)VulcanRTFuncs.Functions.ALen(oOccurrence.IfcElements)); j++)
			{
				VulcanRTFuncs.Functions.AAdd(aElements, oOccurrence.IfcElements.__GetElement(j));
			}
		}
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oIfcViewer)))
		{
			oIfcViewer.HighlightObjects(aElements);
		}
	}
}
