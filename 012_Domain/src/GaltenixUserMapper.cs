/*
 * Maps rows of the users table onto GaltenixUser, binding four stored columns and one computed
 * full_name column.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	public class GaltenixUserMapper : DbItemMapper<GaltenixUser>
	{
		public GaltenixUserMapper() : base("users")
		{
			Value("username").BindTo( x => x.Username )
				.WithAttributeType(Infrastructure.AttributeDataType.Text, Infrastructure.AttributeStorageType.String)
				.NotNullable()
				.WithLabelConstant("LANG_USERNAME");
			Value("email").BindTo( x => x.Email ).WithLabelConstant("LANG_EMAIL");
			Value("first_name").BindTo( x => x.FirstName ).WithLabelConstant("LANG_FIRSTNAME");
			Value("last_name").BindTo( x => x.LastName ).WithLabelConstant("LANG_LASTNAME");
			// The full name is built in SQL: a NULL first_name makes first_name || ' ' NULL, so it
			// falls back to ''. First 'X' with last NULL gives 'X '; first NULL with last 'Y'
			// gives 'Y'.
			SelectAttribute("full_name", alias => $"COALESCE({alias}.first_name || ' ', '') || COALESCE({alias}.last_name, '')")
				.BindTo(x => x.FullName)
				.WithAttributeType(Infrastructure.AttributeDataType.Text)
				.WithLabelConstant($"LANG_FULL_NAME");
		}
	}
}
