/*
 * Controls per-session change-list logging through a temporary database table, and reads the
 * per-type preferences that force logging. Start creates the temp table log_to_change_list and
 * stores one row holding the change list id and the log note. Stop drops that table. Both methods
 * update the caller's session state flag only when their statements succeed. Since the CREATE has
 * no IF NOT EXISTS, a second Start while the table still exists would fail, so Start and Stop are
 * meant to alternate.
 */
using System;
using Infrastructure.Data;
using Infrastructure.Preferences;

namespace Domain.Services.ChangeLists
{
    sealed class ChangeListService : IChangeListService
    {
        /// <summary>
        /// Name fragments used to build preference ids. The RDS type maps to the fragment "rfp",
        /// not to "rds".
        /// </summary>
        private const string RoomCore = "room-core";
        private const string Equipment = "equipment";
        private const string RDS = "rfp";
        private const string Article = "article";
        private const string OccurrenceData = "occurrence-data";

        private readonly IDbPreferenceService dbPreferenceService;
        private readonly ISqlExecuter executer;

        public ChangeListService
        (
            IDbPreferenceService dbPreferenceService,
            ISqlExecuter executer
        )
        {
            this.dbPreferenceService = dbPreferenceService;
            this.executer = executer;
        }

        public bool IsForceLoggingEnabled(ChangeListType changeListType)
        {
            // Example: ChangeListType.Article gives the id "force-log-to-change-list-article". An
            // alias such as Rooms shares the value of RoomCore, so it gives
            // "force-log-to-change-list-room-core".
            string preferenceId = $"force-log-to-change-list-{GetNameFor(changeListType)}";
            return dbPreferenceService.GetPreference(preferenceId, false);
        }


        public bool Start(ChangeList changeList, string logNote, IChangeListServiceState sessionState)
        {
            // A temporary table belongs to the database session, so the insert and the drop in
            // Stop have to run in that same session to see it.
            if (!executer.ExecuteNonQuery("CREATE TEMP TABLE log_to_change_list (id int4, log_note text)"))
            {
                return false;
            }

            if (!executer.ExecuteNonQuery(
                "INSERT INTO log_to_change_list (id, log_note) VALUES (:id,:log_note)",
                new ParamDictionary {
                        {":id", changeList.Id},
                        {":log_note", logNote}
                }
            ))
            {
                executer.ExecuteNonQuery("DROP TABLE IF EXISTS log_to_change_list");
                return false;
            }
            // The state flag is set only after both statements succeed; a failed insert drops the
            // table again, so Start can be retried.
            sessionState.IsLoggingStarted = true;
            return true;
        }

        public bool Stop(IChangeListServiceState sessionState)
        {
            // IF EXISTS lets Stop succeed even when Start never ran or failed. The flag is cleared
            // only when the drop reports success.
            if (!executer.ExecuteNonQuery("DROP TABLE IF EXISTS log_to_change_list"))
            {
                return false;
            }
            sessionState.IsLoggingStarted = false;
            return true;
        }

        /// <summary>
        /// The enum aliases share values with the five base members, so they land on the same
        /// cases. A cast value outside those five throws ArgumentOutOfRangeException.
        /// </summary>
        private static string GetNameFor(ChangeListType changeListType)
        {
            switch (changeListType)
            {
                case ChangeListType.Equipment:
                    return Equipment;
                case ChangeListType.RoomCore:
                    return RoomCore;
                case ChangeListType.RDS:
                    return RDS;
                case ChangeListType.Article:
                    return Article;
                case ChangeListType.OccurrenceData:
                    return OccurrenceData;
                default:
                    throw new ArgumentOutOfRangeException(nameof(changeListType), changeListType, null);
            }
        }
    }
}
