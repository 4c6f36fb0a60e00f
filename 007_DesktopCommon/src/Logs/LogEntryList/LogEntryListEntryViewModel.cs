/*
 * Wraps one log entry for a list row, passing its values straight through and adding one combined
 * text for action and field.
 */
using System;
using System.Linq;

using Domain.Services.Logs;

namespace Desktop.Common.Logs.LogEntryList
{
    public class LogEntryListEntryViewModel
    {
        readonly ILogEntry logEntry;
        public LogEntryListEntryViewModel( ILogEntry logEntry )
        {
            this.logEntry = logEntry;
        }

        public DateTime Time
        {
            get { return logEntry.Time; }
        }

        public string ActionAndField
        {
            // Joins Action and Field with " - " and skips parts that are null or empty. For
            // example, "Edit" and "Name" give "Edit - Name", an empty Field gives just "Edit", and
            // both empty give an empty string.
            get { return String.Join( " - ", new [] {Action, Field}.Where( s => !String.IsNullOrEmpty( s ) ) ); }
        }

        public string Action
        {
            get { return logEntry.Action; }
        }

        public string Field
        {
            get { return logEntry.Field; }
        }

        public string OldValue
        {
            get { return logEntry.OldValue; }
        }

        public string NewValue
        {
            get { return logEntry.NewValue; }
        }

        public string UserInfo
        {
            get { return logEntry.UserInfo; }
        }

        public string ChangeNote
        {
            get { return logEntry.ChangeNote; }
        }

        public string ChangeList
        {
            get { return logEntry.ChangeList; }
        }
    }
}
