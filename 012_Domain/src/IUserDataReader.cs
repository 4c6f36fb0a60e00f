using System.Collections.Generic;

namespace Domain
{
    /// <summary>
    /// Provides internal user related data from a persistence layer
    /// </summary>
    public interface IUserDataReader
    {
        /// <summary>
        /// Gets an collection of article flag numbers that are restricted by the access control of user
        /// </summary>
        /// <param name="userName">name of user</param>
        IEnumerable<string> GetArticleSpecificationFlags(string userName);

        /// <summary>
        /// Gets an collection of RDS flag numbers that are restricted by the access control of user
        /// </summary>
        /// <param name="userName">name of user</param>
        IEnumerable<string> GetRoomDataFlags(string userName);

        /// <summary>
        /// Gets the number of TenderGroups that the user has promission to see
        /// </summary>
        int GetLimitedToTenderGroupCount(string userName);

        /// <summary>
        /// Gets a collection of Responsibilities with associated PermissionLevel for the user
        /// </summary>
        /// <param name="userName">The user</param>
        /// <returns>Tuples of the appcode of the responsibility, the bim360 name of the responsibility and the permissionlevel of the responsibility</returns>
        IEnumerable<(string Code, string Name, PermissionLevel Permission)> GetUsersResponsibilities(string userName);


    }
}
