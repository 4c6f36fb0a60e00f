using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain
{
	/// <summary>
	/// An application user as stored in the users table.
	/// </summary>
	public class GaltenixUser : DbParametricItem, ISqlUser
	{
		public string Username { get; set; }
		public string Email { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }

		// This is a calculated property which will be populated from SQL in the GaltenixUserMapper.
		public string FullName { get; internal set; }
	}
}
