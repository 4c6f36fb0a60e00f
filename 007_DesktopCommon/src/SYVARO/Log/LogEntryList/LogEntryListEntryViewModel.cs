/*
 * Wraps one log entry as a read-only row for the log grid. Each property passes one field of the
 * entry through, except for one combined Action/Field text. The property names are the binding
 * keys used by the column definitions in LogEntryListViewModel.
 */
using System;
using System.Linq;
using Domain.Services.Log;

namespace SYVARO.Log.LogEntryList
{
    public class LogEntryListEntryViewModel
    {
        private readonly ILogEntry logEntry;


        public LogEntryListEntryViewModel(ILogEntry logEntry)
        {
            this.logEntry = logEntry;
        }


        public DateTime Time
        {
            get { return logEntry.Time; }
        }


        public string ActionAndField
        {
            // Null or empty parts are dropped before joining. Action "Edit" with Field "Name"
            // gives "Edit - Name", an empty Field gives just "Edit", and two empty parts give an
            // empty string.
            get { return string.Join(" - ", new[] { Action, Field }.Where(s => !string.IsNullOrEmpty(s))); }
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
