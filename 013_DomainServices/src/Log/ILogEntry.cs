/*
 * Read-only view of one log line: time, action, field, old and new values, user and change notes.
 */
using System;

namespace Domain.Services.Log
{
	public interface ILogEntry
	{
		DateTime Time { get; }

		string Action { get; }

		string Field { get; }

		string OldValue { get; }
		
		string NewValue { get; }

		string UserInfo { get; }

		string ChangeNote { get; }

		string ChangeList { get; }
	}
}
