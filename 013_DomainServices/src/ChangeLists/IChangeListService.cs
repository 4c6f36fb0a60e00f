/*
 * Contract for reading the per-type forced-logging setting and for starting and stopping
 * change-list logging, which records its progress in the session state passed in.
 */
namespace Domain.Services.ChangeLists
{
    public interface IChangeListService
    {
        bool IsForceLoggingEnabled(ChangeListType changeListType);
        bool Start(ChangeList changeList, string logNote, IChangeListServiceState sessionState);
        bool Stop(IChangeListServiceState sessionState);
    }
}
