/*
 * Declares checking integrity rules against a list of rooms, returning a list of check results.
 */
namespace Domain.Services.IntegrityRules {
    using global::System.Collections.Generic;
    using Domain;

    public interface IIntegrityRuleService {
        IList<IntegrityRuleCheckResult> CheckRulesForRooms(IList<Room> rooms);
    }
}
