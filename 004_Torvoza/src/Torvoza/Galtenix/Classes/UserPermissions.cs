/*
 * Permission levels numbered 1 to 4, so the default enum value 0 matches no member.
 */
namespace Torvoza.Galtenix.Classes {
	public enum UserPermissions {
		Write = 1,
		Limited = 2,
		Read = 3,
		None = 4
	}
}
