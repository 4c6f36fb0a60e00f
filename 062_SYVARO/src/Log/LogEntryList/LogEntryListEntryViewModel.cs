/*
 * Presents one log entry for a list view, passing its values through and adding a combined
 * Action/Field caption.
 */
using System;
using System.Linq;
using Domain.Services.Logs;

namespace SYVARO.Log.LogEntryList {
	public class LogEntryListEntryViewModel {
		private readonly ILogEntry logEntry;

		public LogEntryListEntryViewModel(ILogEntry logEntry) {
			this.logEntry = logEntry;
		}

		public DateTime Time => this.logEntry.Time;

		/// <summary>
		/// Null or empty parts are skipped: "Edit" and "Name" give "Edit - Name"; "Edit" and ""
		/// give "Edit".
		/// </summary>
		public string ActionAndField =>
			string.Join(" - ", new[] {this.Action, this.Field}.Where(s => !string.IsNullOrEmpty(s)));

		public string Action => this.logEntry.Action;
		public string Field => this.logEntry.Field;
		public string OldValue => this.logEntry.OldValue;
		public string NewValue => this.logEntry.NewValue;
		public string UserInfo => this.logEntry.UserInfo;
		public string ChangeNote => this.logEntry.ChangeNote;
		public string ChangeList => this.logEntry.ChangeList;
	}
}
