/// <summary>
/// Holds the project, list type, owning list window and room passed to Start, then asks the dialog
/// service to show a window that BuildWindow creates. Start must set these fields before the
/// service calls BuildWindow, because BuildWindow reads them all.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class RoomArticleQuantityWindowStarter
{
	private Torvoza.Galtenix.Classes.Project oProject;

	private Domain.EquipmentListType oListType;

	private Vo.Library.ListWindowCommon oListWindow;

	private Torvoza.Galtenix.Classes.Room oRoom;

	/// <summary>
	/// The dialog service calls this factory with a parent handle. The parameter sequence it also
	/// passes is not used here.
	/// </summary>
	public virtual Desktop.Common.Dialogs.Legacy.IVulcanDialog BuildWindow(nint oParentPointer, System.Collections.Generic.IEnumerable<object> oDialogParams)
	{
		// The list window is set in the initializer, before FillData loads the stored room into
		// the new window.
		RoomArticleQuantityWindow window = new RoomArticleQuantityWindow(oParentPointer, oProject, oListType)
		{
			ListWindow = oListWindow
		};
		window.FillData((Torvoza.Galtenix.Classes.DBItem)oRoom);
		return window;
	}

	public RoomArticleQuantityWindowStarter()
	{
	}

	public virtual void Start(Torvoza.Galtenix.Classes.Project oProject, Domain.EquipmentListType oListType, Vo.Library.ListWindowCommon oListWindow, Torvoza.Galtenix.Classes.Room oRoom)
	{
		this.oProject = oProject;
		this.oListType = oListType;
		this.oListWindow = oListWindow;
		this.oRoom = oRoom;
		// The method group is cast to the factory delegate type that the dialog service expects.
		Desktop.Common.Dialogs.Legacy.VulcanDialogService.ShowDialog((System.Func<nint, System.Collections.Generic.IEnumerable<object>, Desktop.Common.Dialogs.Legacy.IVulcanDialog>)BuildWindow);
	}
}
