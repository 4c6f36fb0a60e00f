namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The permission group of a window, as Domain.User.HasPermission numbers them (2 rooms,
	/// 3 equipment); an item instance (occurrence) window is an equipment window.
	/// </summary>
	public enum EnumWindowType
	{
		Room = 2,
		Article = 3,
		ArticleInstance = 3
	}

	/// <summary>
	/// The permission asked for, as the PermissionLevel value HasPermission compares with: write
	/// (full) rights, or the limited rights that let a user edit equipment lists.
	/// </summary>
	public enum EnumPermissions
	{
		Write = 1,
		EquipmentList = 2
	}
}
