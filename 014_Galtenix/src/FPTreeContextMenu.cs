/// <summary>
/// The function program tree's context menu: FPFieldTreeSelectorWin gives its tree view one, and its MenuInit
/// clears it and adds its entries each time it opens (written from those callers).
/// </summary>
public class FPTreeContextMenu : Vo.ProjectLibrary._Menu
{
	public FPTreeContextMenu(Torvoza.Galtenix.Classes.Project oProject, int nPermissionGroup) : base(oProject, nPermissionGroup)
	{
	}
}
