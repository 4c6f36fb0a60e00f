using Vulcan;

/// <summary>
/// The room level tree's model toolbar (RoomLevelTreeWindow.ShowIFCLevels creates it with the window, the project and the
/// shell's menu, and enables or disables its item 1306 by selection); its items were set in the lost VO Init.
/// </summary>
public class RoomLevelTreeWindowIfcToolbar : Vo.ProjectLibrary._ToolbarWithIcons
{
	public RoomLevelTreeWindowIfcToolbar(params __Usual[] args) : base(args) { }
}
