/*
 * Declares the current user's writable and limited Responsibilities, and whether article rights
 * are restricted by responsibility.
 */
namespace Domain.Services.Responsibilities
{
    using global::System.Collections.Generic;
    using global::Domain;

    public interface IResponsibilityService
    {
        IEnumerable<Responsibility> GetWritableResponsibilitiesForCurrentUser();
        IEnumerable<Responsibility> GetLimitedResponsibilitiesForCurrentUser();
        bool IsArticleRightsRestrictedByResponsibility();
    }
}
