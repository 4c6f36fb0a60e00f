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
/// Each type checks its own status counter: 1 RFP, 2 equipment, 3 room core, 4 surface treatment. A
/// room is kept only when that counter is above zero. Unknown types print a message and exclude the
/// room.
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
		VulcanRTFuncs.Functions.QOut("RoomListItemDesc:IncludeItem() unknown type: " + VulcanRTFuncs.Functions.AsString(nType));
		ReturnValue = false;
	}
	return ReturnValue;
}
}
}
