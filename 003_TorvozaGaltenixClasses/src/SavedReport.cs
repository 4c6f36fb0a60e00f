/*
 * Holds one saved report row from report_saved: its name, report id, description, owner username,
 * query text, query and type. Load copies the row's columns into the fields, and most setters
 * raise lHasChanged. Save picks a single SQL statement from the lDeleted, lNew and lHasChanged
 * flags, checked in that order. A new report takes its id from the report_saved_id_seq sequence
 * before the INSERT runs.
 */
namespace Torvoza.Galtenix.Classes
{
    public class SavedReport : DBItem
    {
        /// <summary>
        /// Each field maps to one report_saved column and stays an empty string until Load or a
        /// setter fills it.
        /// </summary>
        protected string cUsername = "";
        protected string cQueryText = "";
        protected string cQuery = "";
        protected string cType = "";
        protected string cDescription = "";
        protected string cReportId = "";

        public SavedReport(int nId, Project oProject)
            : base(nId, oProject)
        {

        }

        public virtual string Description
        {
            get 
            {
                return cDescription;
            }
            set
            {
                lHasChanged = true;
                cDescription = value;
            }
        }

        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            // A null query returns false and leaves every field unchanged.
            if (oQuery == null)
            {
                return false;
            }

            // Each column goes through FromDBToString, so the fields receive strings whatever the
            // database returns.
            cName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
            cReportId= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("report_id"));
            cDescription = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description"));
            cUsername= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("username"));
            cQueryText= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("query_text"));
            cQuery = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("query"));
            cType = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type"));
            return true;
        }

        public virtual string Query
        {
            get
            {
                return cQuery;
            }
            set
            {
                lHasChanged = true;
                cQuery = value;
            }
        }

        public virtual string QueryText
        {
            get
            {
                return cQueryText;
            }
            set 
            { 
                lHasChanged = true; 
                cQueryText = value;
            }
        }

        public virtual string ReportId
        {
            set
            {
                cReportId = value;
            }
        }

        public override bool Save()
        {
            Vo.Library.SQLQuery qS;

            // Deletion is checked first, so a report flagged as both new and deleted issues a
            // DELETE for its current id.
            if (this.lDeleted)
            {
                qS = new Vo.Library.SQLQuery(oProject.Connection, "DELETE FROM report_saved WHERE id=?", 
                    new Vulcan.__Array(new Vulcan.__Usual[] { nID }), false);
            }
            else if (this.lNew)
            {
                qS = new Vo.Library.SQLQuery(oProject.Connection, "SELECT nextval(?)",
                    new Vulcan.__Array(new Vulcan.__Usual[] { "report_saved_id_seq" }), false);
                if (!qS.Success)
                {
                    qS.Close();
                    return false;
                }

                // The first column of the result holds the next sequence value, which becomes this
                // report's id before the INSERT uses it.
                nID = (int)qS.FieldGet(1);

                qS.Close();

                Vulcan.__Array aValues = new Vulcan.__Array(new Vulcan.__Usual[] { nID, cReportId, cName, cDescription, cType,
                    cUsername, cQueryText, cQuery });

                qS = new Vo.Library.SQLQuery(oProject.Connection, "INSERT INTO report_saved(id, report_id, name, description, type, username, query_text, query) VALUES (?,?,?,?,?,?,?,?)", aValues, true);
                // lNew is cleared only when the INSERT succeeds, so a failed insert is
                // retried as an insert on the next Save.
                if (qS.Success)
                {
                    lNew = false;
                }
            }
            else if (lHasChanged)
            {
                // Values follow the SET column order, with nID last so that it binds the WHERE
                // id=? placeholder.
                Vulcan.__Array aValues = new Vulcan.__Array(new Vulcan.__Usual[] { cReportId, cName, cDescription, cType, cUsername, 
                    cQueryText, cQuery, nID });

                    qS = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE report_saved SET report_id=?, name=?, description=?, type=?, username=?, query_text=?, query=? WHERE id=?", aValues, true);

                // The flag is reset as soon as the UPDATE has run; the return value below carries
                // whether it succeeded.
                lHasChanged = false;
            }
            else
            {
                // With nothing pending there is nothing to write, and this counts as success.
                return true;
            }

            // Success is read before Close, so the query's result can still be returned after its
            // resources are released.
            bool lValue = qS.Success;
            qS.Close();
            return lValue;
        }

        public virtual string TYPE
        {
            set
            {
                lHasChanged = true;
                cType = value;
            }
        }

        public virtual string Username
        {
            get
            {
                return cUsername;
            }
            set
            {
                lHasChanged = true;
                cUsername = value;
            }
        }
    }
}
