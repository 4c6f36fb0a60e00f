/*
 * Lists the systems and components of a room, which TdbManager supplies for a Room or a numeric
 * room id. CheckListItemDesc accepts every descriptor, and SetReadOnly does nothing.
 */
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;

public class TdbRoomListWindow : NextPrevDBRecordListWindow
{
	public TdbRoomListWindow(params Vulcan.__Usual[] args) : base(args) { }


protected Font ptrFontBold;

public override bool CheckListItemDesc(ListItemDesc oLID)
{
	return true;
}


public override bool FillDataSavingFirst(__Usual xIN)
{
	// A Room is loaded directly, and a number is first made into a Room for oProject. Any other
	// input loads nothing.
	if (Functions.IsInstanceOfUsual(xIN, "ROOM"))
		Load((Room)__Usual.ToObject(xIN));
	else if (Functions.IsNumeric(xIN))
		Load(new Room((int)xIN, oProject));

	// Runs for every input, including input that loaded nothing. The method always returns true.
	oContainer.DisableEnableToolBarItems();
	return true;
}


public virtual void Load(Room oRoom)
{
	TdbManager oTdbManager = (TdbManager)oProject.TdbManager;
	this.Items = oTdbManager.GetSystemAndComponentsForRoom(oRoom);
}

public virtual void SetReadOnly(bool lValue)
{
	//overwrite
}
}
