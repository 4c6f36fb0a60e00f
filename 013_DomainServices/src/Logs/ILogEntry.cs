/*
 * Read-only shape of one log row: its time, action, field, old and new values as strings, user
 * info, change note and change list.
 */
namespace Domain.Services.Logs
{
    using global::System;

    public interface ILogEntry
    {
        DateTime Time { get; }

        String Action { get; }

        String Field { get; }

        String OldValue { get; }

        String NewValue { get; }

        String UserInfo { get; }
        String ChangeNote { get; }
        String ChangeList { get; }
    }
}
