/*
 * Edits domain systems: it creates an empty system and attaches occurrences by int ids, either as
 * the system component or as a member. It also sets a classification, returning a Result.
 */
using Domain;
using Infrastructure.Syntax;

namespace Integration.Import
{
    public interface ISystemService
    {
        Domain.System CreateNewEmpty();
        void SetSystemComponentToSystem(int occurrenceId, int systemId);
        void SetComponentAsMemberInSystem(int occurrenceId, int systemId);
        Result<Domain.System> SetClassification(int systemId, ClassificationEntry classification);
    }
}
