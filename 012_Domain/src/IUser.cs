using System;

namespace Domain
{
    /// <summary>
    /// The full user: identity, info, permissions and responsibilities, plus password handling and
    /// preloading.
    /// </summary>
    public interface IUser: IUserIdentity, IUserInfo, IUserPermission, IUserResponsibilities
    {
        string PasswordHash { get; set; }
         /// <summary>
         /// True when the user may see only some tender groups.
         /// </summary>
         bool IsLimitedToTenderGroups { get; }
        /// <summary>
        /// Dictionary where key is the responsibiltity and
        /// value is the name of the responsibility. 
        /// </summary>
        Tuple<string, string>[] LimitedResponsibilitiesWithNames { get; }

        /// <summary>
        /// Dictionary where key is the responsibiltity and
        /// value is the name of the responsibility. 
        /// </summary>
        Tuple<string, string>[] ReadableResponsibilitiesWithNames { get; }
        /// <summary>
        /// Each tuple pairs a responsibility appcode with its name, like the limited and readable
        /// lists.
        /// </summary>
        Tuple<string, string>[] WritableResponsibilitiesWithNamesForArticles { get; }
        Tuple<string, string>[] WritableResponsibilitiesWithNamesForOccurrences { get; }
        Tuple<string, string>[] WritableResponsibilitiesWithNamesForProducts { get; }
        /// <summary>
        /// Returns true only if the password was changed.
        /// </summary>
        bool ChangePassword(string pw);
        /// <summary>
        /// Loads user data ahead of use so later reads need no extra lookups.
        /// </summary>
        void PreloadUserData();
    }
}
