/*
 * Turns change-list logging on and off for a database session through a temporary table, and reads
 * per-type preferences that force logging. Start creates log_to_change_list, inserts one row with
 * the change list's id and the note, and then sets the session flag. Stop drops the table and
 * clears the flag. The flag changes only when the SQL steps succeed.
 */
using System;
using Infrastructure.Data;
using Infrastructure.Preferences;

namespace Domain.Services.ChangeList
{
	internal sealed class ChangeListService : IChangeListService
	{
		/// <summary>
		/// Name parts for preference keys; GetNameFor maps each ChangeListType to one of these,
		/// with RDS mapping to "rfp".
		/// </summary>
		const string RoomCore = "room-core";
		const string Equipment = "equipment";
		const string RDS = "rfp";
		const string Article = "article";
		const string OccurrenceData = "occurrence-data";

        readonly IDbPreferenceService dbPreferenceService;
        readonly ISqlExecuter executer;

		public ChangeListService(IDbPreferenceService dbPreferenceService, ISqlExecuter executer)
		{
			this.dbPreferenceService = dbPreferenceService;
			this.executer = executer;
		}

		public bool IsForceLoggingEnabled(ChangeListType changeListType)
		{
			// For example, ChangeListType.Equipment gives the key
			// force-log-to-change-list-equipment.
			var preferenceName = "force-log-to-change-list-" + GetNameFor(changeListType);
			return this.dbPreferenceService.GetPreference(preferenceName, false);
		}

		public bool Start(Domain.ChangeList changeList, string logNote, IChangeListServiceState sessionState)
		{
			// If creating the table fails, nothing else runs and the session flag stays unchanged.
			if (!this.executer.ExecuteNonQuery("CREATE TEMP TABLE log_to_change_list (id int4, log_note text)"))
				return false;

			if (
				!this.executer.ExecuteNonQuery("INSERT INTO log_to_change_list (id, log_note) VALUES (:id,:log_note)",
					new ParamDictionary {{":id", changeList.Id}, {":log_note", logNote}}))
			{
				// The table is dropped when the insert fails, so a failed Start leaves no empty
				// table behind in the session.
				this.executer.ExecuteNonQuery("DROP TABLE IF EXISTS log_to_change_list");
				return false;
			}

			sessionState.IsLoggingStarted = true;
			return true;
		}

		public bool Stop(IChangeListServiceState sessionState)
		{
			if (!this.executer.ExecuteNonQuery("DROP TABLE IF EXISTS log_to_change_list"))
				return false;

			sessionState.IsLoggingStarted = false;
			return true;
		}

		static string GetNameFor(ChangeListType changeListType)
		{
			switch (changeListType)
			{
				case ChangeListType.Equipment: return Equipment;
				case ChangeListType.RoomCore: return RoomCore;
				case ChangeListType.RDS: return RDS;
				case ChangeListType.Article: return Article;
				case ChangeListType.OccurrenceData: return OccurrenceData;
				default:
					// Any value outside the five cases throws, so a new ChangeListType needs a
					// case here.
					throw new ArgumentOutOfRangeException("changeListType", changeListType, null);
			}
		}
	}
}
