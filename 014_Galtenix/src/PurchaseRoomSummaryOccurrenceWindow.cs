/*
 * Shows a room's purchase summary occurrences. Load sets a caption built from the room's numbers
 * and name, then hands over to the base Load. Deleting has no effect in this window.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language;
using PurchaseOccurrenceInRoomWindow = Torvoza.Galtenix.PurchaseOccurrenceInRoomWindow;

public class PurchaseRoomSummaryOccurrenceWindow : PurchaseOccurrenceInRoomWindow
{
	[ClipperCallingConvention(new string[]{})]
	public override void Delete(params Vulcan.__Usual[] a) // VIRTUAL
	{
	}

	/// <summary>
	/// The cast requires a Room; any other DBItem throws InvalidCastException.
	/// </summary>
	public override Vulcan.__Array GetOccurrenceObjectsFromItem(Torvoza.Galtenix.Classes.DBItem oItem)
	{
		Vulcan.__Array result;
		Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room) oItem;
		result = oRoom.PurhcaseSummaryOccurrence();
		return result;
	}

	public override bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lForceReload)
	{
		bool    lResult;
		Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)oItem;
		
		// Empty or blank numbers are left out. For example, "1.01", "A3", an empty user number and
		// the name "Lab" give "…: 1.01/A3 - Lab".
		this.Caption = Language.Language.GetLang("LANG_EQUIPMENT_PURCHASE") + ": " + oRoom.RoomFunctionNumber;
		if (!String.IsNullOrWhiteSpace(oRoom.ArcitectNumber))
		{
			this.Caption += "/" + oRoom.ArcitectNumber;
		}
		if (!String.IsNullOrWhiteSpace(oRoom.UserRoomNumber))
		{
			this.Caption += "/" + oRoom.UserRoomNumber;
		}
			
		this.Caption += " - " + oRoom.Name;
		
		lResult = base.Load(oItem, lForceReload);

		return lResult;
	}
}
