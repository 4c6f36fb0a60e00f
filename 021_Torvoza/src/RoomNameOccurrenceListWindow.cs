/// <summary>
/// The room name editor's pane of the rooms that use the chosen name (held nowhere; its VO Init is
/// lost): the room list window the editor fills with the name's occurrences and reads the
/// selection from.
/// </summary>
public class RoomNameOccurrenceListWindow : RoomItemListWindow
{
	/// <summary>
	/// (oOwner, oProject), as RoomNameEditorViewWindow makes its rooms pane: the rooms of the chosen name or
	/// description (their number, name, description and project), several selectable for EditRoomNames; the room manager its room commands open windows through.
	/// </summary>
	public RoomNameOccurrenceListWindow(params Vulcan.__Usual[] args)
	{
		this.Owner = args[0];
		this.oProject = (Torvoza.Galtenix.Classes.Project)Vulcan.__Usual.ToObject(args[1]);
		this.oManager = (RoomManager)this.oProject.RoomManager;
		Vo.ProjectLibrary.DBRecordListWindowProperties oProperties = new Vo.ProjectLibrary.DBRecordListWindowProperties();
		oProperties.lMultipleSelect = true;
		SetProperties(oProperties);
		ClearColumns();
		AddSimpleColumnCON(Languages.Language.GetLang("LANG_ROOM"), new Vulcan.__Symbol("ROOMFUNCTIONNUMBER"), 10);
		AddSimpleColumnCON(Languages.Language.GetLang("LANG_NAME"), new Vulcan.__Symbol("NAME"), 15);
		AddSimpleColumnCON(Languages.Language.GetLang("LANG_DESCRIPTION"), new Vulcan.__Symbol("DESCRIPTION"), 15);
		AddSimpleColumnCON(Languages.Language.GetLang("LANG_PROJECT"), new Vulcan.__Symbol("PROJECTNAME"), 15);
		BuildListView();
	}
}
