/*
 * Tests whether an identity's user name matches a given name via OrdinalEquals.
 */
using Infrastructure.Extensions;

namespace Domain
{
    public static class UserIdentityExtensions
    {
        public static bool IsEqualTo( this IUserIdentity user, string userName )
        {
            return user.UserName.OrdinalEquals( userName );
        }
    }
}
