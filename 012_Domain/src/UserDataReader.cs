/*
 * Reads per-user permission data for User's lazy loaders: article specification flags, room data
 * flags, the tender-group mapping count and per-responsibility levels. Every query binds the
 * username as a parameter. A failed query yields an empty result or zero instead of an error, so
 * User treats it as no restriction.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;

namespace Domain
{
    public class UserDataReader : IUserDataReader
    {
        private readonly ISqlExecuter sqlExecuter;

        public UserDataReader( ISqlExecuter sqlExecuter )
        {
            this.sqlExecuter = sqlExecuter;
        }

        public IEnumerable<string> GetArticleSpecificationFlags( string username )
        {
            var result = sqlExecuter.ExecuteQuery( "SELECT flag_no FROM user_article_flag_map WHERE username = :username;",
                new ParamDictionary
                {
                    { "username", username }
                } );
            // On failure the caller receives an empty sequence, which User reads as no article
            // flag restriction.
            if (!result.Success)
            {
                return Enumerable.Empty<string>();
            }

            var flagNumbers = new List<string>();
            foreach (DataRow row in result)
            {
                // Each flag_no value is converted with FromDbString and kept in query order;
                // duplicates are left for User's set to collapse.
                flagNumbers.Add( row["flag_no"].FromDbString() );
            }
            return flagNumbers;
        }

        public IEnumerable<string> GetRoomDataFlags( string username )
        {
            var result = sqlExecuter.ExecuteQuery( "SELECT flag_no FROM user_rfp_flag_map WHERE username = :username;",
                new ParamDictionary
                {
                    { "username", username }
                } );
            if (!result.Success)
            {
                return Enumerable.Empty<string>();
            }

            var flagNumbers = new List<string>();
            foreach (DataRow row in result)
            {
                flagNumbers.Add( row["flag_no"].FromDbString() );
            }
            return flagNumbers;
        }

        public int GetLimitedToTenderGroupCount( string username )
        {
            var result = sqlExecuter.ExecuteQuery( "SELECT count(*) AS count FROM tendergroup_user_map WHERE username = :username;",
                new ParamDictionary
                {
                    { "username", username }
                } );
            if (!result.Success)
            {
                return 0;
            }

            // The count(*) column is aliased as count so it can be read by name; any value above
            // zero means the user is limited.
            return result.FieldGetIntByName( "count" );
        }

        public IEnumerable<(string Code, string Name, PermissionLevel Permission)> GetUsersResponsibilities( string username )
        {
            // The left join lists every responsibility, not just the mapped ones. The user's own
            // level comes from the mapping table, and coalesce substitutes the user's
            // equipment_rights when no mapping exists. User therefore sees each responsibility,
            // ordered by code.
            var result = sqlExecuter.ExecuteQuery( "SELECT r.*, coalesce(m.permission, (SELECT equipment_rights FROM users WHERE username = :username)) AS permission " +
                                                   "FROM article_responsibility r " +
                                                   "LEFT JOIN user_article_responsibility_map m " +
                                                     "ON m.responsibility = r.responsibility " +
                                                     "AND m.username = :username " +
                                                     "ORDER BY r.responsibility",
                new ParamDictionary { { "username", username } } );

            if (!result.Success)
            {
                return Enumerable.Empty<(string , string, PermissionLevel)>();
            }

            var responsibilities = new List<(string Code, string Name, PermissionLevel Permission)>();
            foreach (DataRow row in result)
            {
                // The permission column is turned into a PermissionLevel through ToInt and
                // ToPermissionLevel, the same conversion the User constructor applies to its raw
                // rights.
                var permission = row["permission"].ToInt().ToPermissionLevel();
                responsibilities.Add( (row["responsibility"].FromDbString(), row["name"].FromDbString(), permission) );
            }

            return responsibilities;
        }
    }
}
