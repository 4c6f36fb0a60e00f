/*
 * Read-only user contract exposing name, email and password strings plus three integer rights
 * values.
 */
namespace Torvoza.Galtenix.Classes {
	public interface IUser {
		string UserName             { get; }
		string Email                { get; }
		string FullName             { get; }
		string Password             { get; }
		int  AdmRights             { get; }
		int  RoomRights             { get; }
		int EquipmentRights			{ get; }
	}
}
