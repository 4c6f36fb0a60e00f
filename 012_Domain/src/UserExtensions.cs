/*
 * Formats a user's name, admin flag and each rights or restriction property into one
 * pipe-separated line of text.
 */
using System.Text;

namespace Domain
{
	public static class UserExtensions
	{
		/// <summary>
		/// A null user throws a NullReferenceException at the first property read, since nothing
		/// checks for it.
		/// </summary>
		public static string ToExceptionString(this IUser user)
		{
			var userInfo = new StringBuilder();
			// Plain concatenation turns a null FullName into an empty name rather than failing.
			userInfo.Append("User name: " + user.FullName + " | ");
			userInfo.Append($"IsAdmin: {user.IsAdmin} | ");
			userInfo.Append($"Admin permissions: {user.AdmRights} | ");
			userInfo.Append($"Room permissions: {user.RoomRights} | ");
			userInfo.Append($"DefaultEquipment permissions: {user.DefaultEquipmentRights} | ");
			userInfo.Append($"Condition permissions: {user.ConditionRights} | ");
			userInfo.Append($"Consignation permissions: {user.ConsignationRights} | ");
			userInfo.Append($"Ifc permissions: {user.IfcRights} | ");
			userInfo.Append($"Is Article specification flag restricted: {user.IsArticleSpecificationFlagRestricted} | ");
			userInfo.Append($"Is limited to tender groups: {user.IsLimitedToTenderGroups} | ");
			userInfo.Append($"Its (Systems?) permissions: {user.ItsRights} | ");
			userInfo.Append($"Model store permissions: {user.ModelStoreRights} | ");
			userInfo.Append($"Room surface permissions: {user.RoomSurfaceTreatmentRights} | ");
			userInfo.Append($"TDB permissions: {user.TdbRights} | ");
			userInfo.Append($"Equipment permissions: {user.EquipmentRights} | ");
			userInfo.Append($"Firm permissions: {user.FirmRights} | ");
			userInfo.Append($"System permissions: {user.SystemRights} | ");
			userInfo.Append($"Tender permissions: {user.TenderRights} | ");
			// Every segment ends with " | ", so the result always carries a trailing separator.
			return userInfo.ToString();
		}
	}
}
