/*
 * Saves a new password by calling the change_pw stored procedure through the SQL executer and
 * returning its success flag; User.ChangePassword delegates here.
 */
using Infrastructure.Data;

namespace Domain
{
    public class UserDataPersister : IUserDataPersister
    {
        private readonly ISqlExecuter sqlExecuter;

        public UserDataPersister( ISqlExecuter sqlExecuter )
        {
            this.sqlExecuter = sqlExecuter;
        }

        public bool ChangePassword( string newPassword )
        {
            return sqlExecuter.ExecuteStoredProcedure( "change_pw",
                new ParamDictionary
                {
                    { "pw", newPassword }
                } );
        }
    }
}
