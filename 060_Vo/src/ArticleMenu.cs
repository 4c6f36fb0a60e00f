/*
 * Exposes the aEquipmentTypeItems array through a read-only virtual property.
 */
using Vulcan;

public class ArticleMenu : _Menu {
	private __Array	 aEquipmentTypeItems;
	public virtual __Array EquipmentTypeItems {
		get {
			__Array __tmp_ret = aEquipmentTypeItems;
			return __tmp_ret;
		}
	}
}
