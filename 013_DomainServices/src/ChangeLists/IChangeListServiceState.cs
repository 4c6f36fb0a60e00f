/*
 * Holds the per-session flag that the change-list service sets in Start and clears in Stop.
 */
namespace Domain.Services.ChangeLists
{
    public interface IChangeListServiceState
    {
        bool IsLoggingStarted { get; set; }
    }
}
