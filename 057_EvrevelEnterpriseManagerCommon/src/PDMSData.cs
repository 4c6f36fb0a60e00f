/*
 * Holds five string settings for a PDMS dataset (location, user, password, project and database)
 * as plain get/set properties, with CopyFrom to take another instance's values and Clear to blank
 * them.
 */
namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>
    /// Simple structure used to hold PDMS dataset information.
    /// </summary>
    public class PDMSData
    {
        private string pdmsLocation;
        private string user;
        private string password;
        private string project;
        private string database;

        public string PDMSLocation
        {
            get { return pdmsLocation; }
            set { pdmsLocation = value; }
        }

        public string User
        {
            get { return user; }
            set { user = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string Project
        {
            get { return project; }
            set { project = value; }
        }

        public string Database
        {
            get { return database; }
            set { database = value; }
        }

        /// <summary>
        /// Reads the source through its properties, so a null source throws NullReferenceException.
        /// </summary>
        public void CopyFrom( PDMSData source )
        {
            pdmsLocation = source.PDMSLocation;
            user = source.User;
            password = source.Password;
            project = source.Project;
            database = source.Database;
        }

        /// <summary>
        /// Sets every field to the empty string rather than null, so callers can test Length
        /// without a null check.
        /// </summary>
        public void Clear()
        {
            pdmsLocation = "";
            user = "";
            password = "";
            project = "";
            database = "";
        }
    }  // class PDMSData

}  // namespace Evrevel.Enterprise.Manager.Common
