/// <summary>
/// The function program tree's context menu: FPFieldTreeSelectorWin.MenuInit clears it and adds its
/// entries each time it opens (held nowhere; written from that caller).
/// </summary>
public class FPTreeContextMenu : Vo.ProjectLibrary._Menu
{
}
