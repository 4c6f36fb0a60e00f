/*
 * Builds a log part recording which occurrence version the given occurrence was copied from. One
 * SQL query joins the copy record to the source version, to the occurrence's first version and,
 * optionally, to the users table. Each returned row becomes one FakeLogEntry with the LANG_COPIED
 * action, the copy time, a description of the source as the new value, and the creator's name.
 */
using Domain.Services.Logs.Occurrences;
using Infrastructure.Data;
using Languages;
using System;

using System.Collections.Generic;

namespace Domain.Services.Logs.Occurrences
{
    public class OccurrenceCopiedLogForOccurrenceManager : ILogPartDescriptor
    {
        /// <summary>
        /// Fixed-shape ILogEntry: Field, OldValue, ChangeNote and ChangeList are always null, and
        /// the private entity id is used only by ToString.
        /// </summary>
        private sealed class FakeLogEntry : ILogEntry
        {
            public FakeLogEntry(string action, DateTime time, int entityIdInLog, string newValue, string userInfo)
            {
                Action = action;
                Time = time;
                EntityIdInLog = entityIdInLog;
                NewValue = newValue;
                UserInfo = userInfo;
            }
            public DateTime Time { get; }
            public string Action { get; }

            public string Field { get { return null; } }
            public string OldValue { get { return null; } }
            public string NewValue { get; }
            public string UserInfo { get; }
            public string ChangeNote { get { return null; } }
            public string ChangeList { get { return null; } }
            private int EntityIdInLog { get; }

            public override string ToString()
            {
                return string.Format("({0}) {1,-15}: {2,-15}. Old: {3,-25}, New: {4,-25}. By: {5} @ {6}",EntityIdInLog,Action,Field,OldValue,NewValue,UserInfo,Time);
            }
        }    

        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {

            // created_c with a null prev_version is the occurrence's first version, so its
            // username names who created the copy. copy_from_info reads "A1 (Id: 42)" for
            // classification number A1 and source id 42, and COALESCE drops the number part when
            // it is null. userinfo is the first and last name when a users row matches, otherwise
            // the raw username.
            const string sql = @"
                    select c.occurrence_id, c.time, 
                      COALESCE(copy_v.classification_number || ' ', '') || '(Id: ' || copy_v.occurrence_id || ')' as copy_from_info,
                      CASE WHEN u.username IS NOT NULL THEN COALESCE(u.first_name || ' ', '') || COALESCE(u.last_name, '') ELSE created_c.username END AS userinfo
                      from occurrence_copied_from c 
                      join occurrence_version copy_v on (c.from_version_id = copy_v.version)
                      join occurrence_version created_c ON (created_c.occurrence_id = c.occurrence_id)
                      left join users u ON (u.username = created_c.username)
                      where created_c.prev_version is null and c.occurrence_id = :occurrenceId";

            var list = new List<FakeLogEntry>();
            var qr = executer.ExecuteQuery(sql, new ParamDictionary { { "occurrenceId", id } });
            // Reads rows until EOF; Skip(1) advances to the next row, and the loop depends on it
            // to end.
            while (!qr.EOF)
            {
                var entry = new FakeLogEntry(Language.GetLang("LANG_COPIED"), (DateTime)qr.FieldGetObjectByName("time"), qr.FieldGetIntByName("occurrence_id"), qr.FieldGetStringByName("copy_from_info"), qr.FieldGetStringByName("userinfo"));
                list.Add(entry);

                qr.Skip(1);
            }

            return list;
        }
    }
}
