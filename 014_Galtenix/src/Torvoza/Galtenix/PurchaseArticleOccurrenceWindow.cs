/*
 * Lists purchase occurrences aggregated per article and forwards each newly selected single record
 * to the owner window. The owner receives it through its AGGREGATEDOCCURRENCECHANGED method.
 * oLastChangedItem remembers the record last forwarded, so reselecting it does not notify again.
 */
namespace Torvoza.Galtenix
{
using Classes;
using Vo.ProjectLibrary;

public class PurchaseArticleOccurrenceWindow : PurchaseOccurrenceWindow
{
	public PurchaseArticleOccurrenceWindow(params Vulcan.__Usual[] args) : base(args) { }


	#region Fields....
	/// <summary>
	/// Holds the record last forwarded to the owner. It is compared with the current selection to
	/// suppress repeated notifications.
	/// </summary>
	protected Classes.DBRecord oLastChangedItem;
	protected PurchaseOccurrenceInRoomWindow oOccurrenceInItemWin;
	#endregion

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
    public override Vulcan.__Usual ListViewSelectionChanged(params Vulcan.__Usual[] a)
    {
		if (a != null && a.Length > 0)
		{
			Vulcan.__Usual oEvent = a[0];
		}

		// Returns early when several rows are selected or when the selection is the record already
		// forwarded.
		if (this.oListView.SelectedCount > 1 || (object)this.oLastChangedItem == Vulcan.__Usual.ToObject(this.oListView.GetSelectedItem()))
		{
			return Vulcan.__Usual._NIL;
		}

		Classes.DBRecord oSelectedItem;
		// The owner is checked at run time. An owner without AGGREGATEDOCCURRENCECHANGED gets no
		// notification, and oLastChangedItem stays unchanged.
		if (VulcanRTFuncs.Functions.IsMethod(this.Owner, "AGGREGATEDOCCURRENCECHANGED"))
		{
			oSelectedItem = this.GetSelectedDBRecord();
			if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oSelectedItem)) && oSelectedItem != this.oLastChangedItem)
			{
				// The field is updated before Send, so a reentrant selection event for the same
				// record returns at the early check.
				this.oLastChangedItem = oSelectedItem;
				this.Pointer = new Vulcan.VO.Pointer(5);
				VulcanRTFuncs.Functions.Send(this.Owner, "AGGREGATEDOCCURRENCECHANGED", Vulcan.__Usual.op_Implicit(oSelectedItem));
				this.Pointer = new Vulcan.VO.Pointer(6);
			}
		}
		return Vulcan.__Usual._NIL;
    }
	
	#region Accesses/Assigns....
	public virtual PurchaseOccurrenceInRoomWindow OccurrenceInItemWin
	{
		set
		{
			this.oOccurrenceInItemWin = value;
		}
	}
	#endregion

} // PurchaseArticleOccurrenceWindow

} // Torvoza.Galtenix
