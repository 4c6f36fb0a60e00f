/*
 * A room list entry that stores a room, four status counters and a skip-checks flag from
 * positional arguments, and includes itself for a list type only when that type's counter is above
 * zero.
 */
namespace Torvoza.Galtenix.Classes
{
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class RoomlistItemDesc : global::Vo.Library.ListItemDesc
{
	protected int nRFPStatus;
	protected int nEquipmentStatus;
	protected int nRoomSurfaceTreatmentStatus;
	protected int nRoomCoreStatus;
	protected Room? oRoom = null;
	protected Vulcan.__Usual lSkipChecksOnValidity;

	/// <summary>
	/// VO's Init(oRoom, cName, nRFPStatus, nEquipmentStatus, nRoomSurfaceTreatmentStatus, nRoomCoreStatus,
	/// lSkipChecksOnValidity): the room (NIL for a space without one), its list name, the four status counters
	/// IncludeItem checks and whether the list's checks are skipped (false when left out).
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oRoom", "cName", "nRFPStatus", "nEquipmentStatus", "nRoomSurfaceTreatmentStatus", "nRoomCoreStatus", "lSkipChecksOnValidity" })]
	public RoomlistItemDesc(params Vulcan.__Usual[] uArgs) : base(uArgs != null && uArgs.Length > 1 ? new Vulcan.__Usual[] { uArgs[1] } : new Vulcan.__Usual[0])
	{
		// The base constructor was passed only position 1, the name; Arg reads the other positions
		// here, yielding NIL past the end of the array so shorter calls still work.
		Vulcan.__Usual Arg(int n) => uArgs != null && uArgs.Length > n ? uArgs[n] : Vulcan.__Usual._NIL;
		oRoom = (Room?)Vulcan.__Usual.ToObject(Arg(0));
		nRFPStatus = Arg(2);
		nEquipmentStatus = Arg(3);
		nRoomSurfaceTreatmentStatus = Arg(4);
		nRoomCoreStatus = Arg(5);
		lSkipChecksOnValidity = Arg(6);
	}

	/// <summary>
	/// Wraps the room as a usual and forwards all seven values in the params order, so both
	/// constructors fill the fields the same way.
	/// </summary>
	public RoomlistItemDesc(Room? oRoom, Vulcan.__Usual cName, Vulcan.__Usual nRFPStatus, Vulcan.__Usual nEquipmentStatus, Vulcan.__Usual nRoomSurfaceTreatmentStatus, Vulcan.__Usual nRoomCoreStatus, Vulcan.__Usual lSkipChecksOnValidity = default)
		: this(Vulcan.__Usual.op_Implicit((object?)oRoom), cName, nRFPStatus, nEquipmentStatus, nRoomSurfaceTreatmentStatus, nRoomCoreStatus, lSkipChecksOnValidity)
	{
	}

public virtual Room? Room
{
	get
	{
		return oRoom;
	}
}

public virtual bool SkipChecksOnValidity
{
	get
	{
		return (bool)lSkipChecksOnValidity;
	}
}

/// <summary>
/// Types map to counters out of numeric order: 1 RFP, 2 equipment, 3 room core, 4 surface
/// treatment; a counter of zero or below excludes the room.
/// </summary>
public override bool IncludeItem(int nType)
{
	bool ReturnValue;
	if (nType == 1)
	{
		if (nRFPStatus > 0)
		{
			ReturnValue = true;
		}
		else
		{
			ReturnValue = false;
		}
	}
	else if (nType == 2)
	{
		if (nEquipmentStatus > 0)
		{
			ReturnValue = true;
		}
		else
		{
			ReturnValue = false;
		}
	}
	else if (nType == 4)
	{
		if (nRoomSurfaceTreatmentStatus > 0)
		{
			ReturnValue = true;
		}
		else
		{
			ReturnValue = false;
		}
	}
	else if (nType == 3)
	{
		if (nRoomCoreStatus > 0)
		{
			ReturnValue = true;
		}
		else
		{
			ReturnValue = false;
		}
	}
	else
	{
		// Any other type writes a message to console output and excludes the entry.
		VulcanRTFuncs.Functions.QOut("RoomListItemDesc:IncludeItem() unknown type: " + VulcanRTFuncs.Functions.AsString(nType));
		ReturnValue = false;
	}
	return ReturnValue;
}
}
}
