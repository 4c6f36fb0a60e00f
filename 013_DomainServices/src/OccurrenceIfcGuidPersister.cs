/*
 * Writes and deletes IFC GUID rows in the occurrence_guid table using SQL text built from the
 * inputs. Each value is first checked by IsValidGuid, which accepts only letters, digits, '$' and
 * '_', and only then is it placed inside quotes in the statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Infrastructure.Data;
using Infrastructure.Extensions;

namespace Domain.Services
{
    public class OccurrenceIfcGuidPersister : IOccurrenceIfcGuidPersister
    {
        private readonly ISqlExecuter executer;

        public OccurrenceIfcGuidPersister(ISqlExecuter executer)
        {
            this.executer = executer;
        }

        public void StoreInDb(int occurrenceId, IEnumerable<string> ifcGuids)
        {
            ifcGuids.ThrowIfNull(nameof(ifcGuids));

            // An empty sequence returns before any SQL runs, so the rows already stored for the
            // occurrence are left as they are.
            if (!ifcGuids.Any())
            {
                return;
            }

            // A single invalid value rejects the whole call, and nothing has been deleted at that
            // point.
            if (!ifcGuids.All(s => IsValidGuid(s)))
            {
                throw new ArgumentOutOfRangeException(nameof(ifcGuids), "Invalid");
            }

            var sb = new StringBuilder();

            // Distinct keeps a repeated GUID out of the single INSERT, because PostgreSQL rejects
            // an ON CONFLICT DO UPDATE that touches the same row twice. For occurrence 7 and the
            // values A, B, A this builds (7, 'A'),(7, 'B').
            foreach (var guid in ifcGuids.Distinct())
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }

                sb.Append(string.Format("({0}, '{1}')", occurrenceId, guid));
            }

            // The occurrence's old rows are deleted first, so afterwards its stored set matches
            // the given one.
            executer.ExecuteNonQuery(string.Format("DELETE FROM occurrence_guid WHERE occurrence_id = {0}", occurrenceId));

            // A GUID that conflicts on the named constraint is moved to this occurrence instead of
            // making the insert fail.
            executer.ExecuteNonQuery(string.Format(@"INSERT INTO occurrence_guid(occurrence_id, ifc_guid) VALUES {0} " +
                                                    "ON CONFLICT ON CONSTRAINT occurrence_guid_ifc_guid_key DO UPDATE SET occurrence_id = EXCLUDED.occurrence_id",
                                                    sb));
        }

        public void RemoveFromDb(int occurrenceId)
        {
            executer.ExecuteNonQuery(string.Format("DELETE FROM occurrence_guid WHERE occurrence_id = {0}", occurrenceId));
        }

        public void RemoveFromDb(IEnumerable<string> guids)
        {
            // Unlike StoreInDb, a null or empty sequence, or any invalid value, makes this return
            // without doing anything instead of throwing.
            if(guids == null || !guids.Any() || !guids.All(s => IsValidGuid(s)))
            {
                return;
            }

            var sb = string.Join(", ", guids.Select(s => "'" + s + "'"));

            executer.ExecuteNonQuery(@"DELETE FROM occurrence_guid WHERE ifc_guid IN (" + sb + ")");
        }

        private bool IsValidGuid(string str)
        {
            foreach (char c in str)
            {
                if(!(char.IsLetterOrDigit(c) || c == '$' || c=='_'))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
