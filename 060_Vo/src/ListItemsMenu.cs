/// <summary>
/// Stores a submenu whose getter casts it to ListItemsSubMenu, so another stored menu type makes
/// the getter throw.
/// </summary>
public class ListItemsMenu : _Menu {
	public ListItemsMenu(params Vulcan.__Usual[] args) : base(args) { }
	protected _Menu oSubMenu;
	public virtual ListItemsSubMenu SubMenu {
		get {
			ListItemsSubMenu __tmp_ret = (ListItemsSubMenu)oSubMenu;
			return __tmp_ret;
		}
		set {
			oSubMenu = value;
		}
	}
}
