/*
 * Outcome codes that the occurrence and template occurrence persisters return from Save.
 */
namespace Domain.Services
{
    public enum PersistOperationStatus
    {
        NotStarted = 0,
        Success = 1,
        Partial = 2,
        Failure = 3,
        Invalid = 4
    }
}
