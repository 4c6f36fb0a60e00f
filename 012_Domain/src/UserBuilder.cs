/*
 * Creates a User from the single users-table row that matches a username. It hands the User the
 * same reader and persister this builder received, so the User can fetch its responsibilities and
 * flags lazily later. The caller supplies the SQL executer for the lookup and the password, which
 * is passed through unchanged.
 */
using System.Security;
using Infrastructure.Data;

namespace Domain
{
    public class UserBuilder
    {
        private readonly IUserDataReader userDataReader;
        private readonly IUserDataPersister userDataPersister;

        public UserBuilder( IUserDataReader userDataReader, IUserDataPersister userDataPersister )
        {
            this.userDataReader = userDataReader;
            this.userDataPersister = userDataPersister;
        }

        public User LoadUser( string username, SecureString password, ISqlExecuter sqlExecuter )
        {
            // The username goes in as a bound parameter instead of being spliced into the SQL
            // text.
            var result = sqlExecuter.ExecuteQuery( "SELECT * FROM users WHERE username = :username;",
                new ParamDictionary
                {
                    { "username", username }
                } );

            // Zero rows and several rows both yield null, so callers must handle a missing user.
            if (result.RowCount != 1)
            {
                return null;
            }

            // Email and names are set by the object initializer after the constructor has set them
            // to empty strings, so the row's values win.
            return new User( 
                result.FieldGetStringByName( "username" ),
                result.FieldGetIntByName( "administrator_rights" ),
                result.FieldGetIntByName( "room_rights" ),
                result.FieldGetIntByName( "equipment_rights" ),
                result.FieldGetIntByName( "tender_rights" ),
                result.FieldGetIntByName( "room_surface_treatment_rights" ),
                result.FieldGetIntByName( "tdb_rights" ),
                result.FieldGetIntByName( "consignation_rights" ),
                result.FieldGetIntByName( "its_rights" ),
                result.FieldGetIntByName( "condition_rights" ),
                result.FieldGetIntByName( "modelstore_rights" ),
                result.FieldGetIntByName( "system_rights" ),
                result.FieldGetBoolByName( "can_see_price" ),
                result.FieldGetBoolByName( "addon_admin" ),
                password,
                userDataReader,
                userDataPersister )
            {
                Email = result.FieldGetStringByName( "email" ),
                FirstName = result.FieldGetStringByName( "first_name" ),
                LastName = result.FieldGetStringByName( "last_name" )
            };
        }
    }
}
