/*
 * Holds connection and database-selection settings as plain settable properties, with CopyFrom to
 * duplicate another instance's values and Clear to reset them to fixed defaults.
 */
using System;

namespace Evrevel.Enterprise.Manager.Common
{
    public class EDMIData
    {
        private String path;
        private String username;
        private String password;
        private String databaseName;
        private String databaseRepository;
        private String databaseModel;
        /// <summary>
        /// Nothing in this class opens or closes a database, so this flag changes only when a
        /// caller sets it, copies it or calls Clear.
        /// </summary>
        private Boolean databaseIsOpen;
        /// <summary>
        /// These three ids start at 0 on a new instance, but Clear sets them to -1, so a check for
        /// -1 will not match an instance that was never cleared.
        /// </summary>
        private Int32 databaseModelId;
        private Int32 databaseRepId;
        private Int32 databaseCollectionId;

        public String Path
        {
            get { return this.path; }
            set { this.path = value; }
        }

        public String Username
        {
            get { return this.username; }
            set { this.username = value; }
        }

        public String Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

        public String DatabaseName
        {
            get { return databaseName; }
            set { databaseName = value; }
        }

        public String DatabaseRepository
        {
            get { return databaseRepository; }
            set { this.databaseRepository = value; }
        }

        public String DatabaseModel
        {
            get { return databaseModel; }
            set { this.databaseModel = value; }
        }

        public Boolean DatabaseIsOpen
        {
            get { return databaseIsOpen; }
            set { this.databaseIsOpen = value; }
        }
        
        public int DatabaseModelId
        {
            get { return databaseModelId; }
            set { databaseModelId = value; }
        }

        public int DatabaseRepId
        {
            get { return databaseRepId; }
            set { databaseRepId = value; }
        }

        public int DatabaseCollectionId
        {
            get { return databaseCollectionId; }
            set { databaseCollectionId = value; }
        }

        /// <summary>
        /// Overwrites all ten fields of this instance with the source's values. A null source
        /// throws NullReferenceException on the first assignment, before any field changes.
        /// </summary>
        public void CopyFrom(EDMIData source)
        {
            this.path = source.Path;
            this.username = source.Username;
            this.password = source.Password;
            this.databaseName = source.databaseName;
            this.databaseRepository = source.databaseRepository;
            this.databaseModel = source.databaseModel;
            this.databaseIsOpen = source.databaseIsOpen;
            this.databaseModelId = source.databaseModelId;
            this.DatabaseRepId = source.DatabaseRepId;
            this.databaseCollectionId = source.databaseCollectionId;
        }

        /// <summary>
        /// Resets every field to a fixed default: the strings become empty except DatabaseName,
        /// which becomes "Model". A new instance holds null strings until Clear runs.
        /// </summary>
        public void Clear()
        {
            this.path = "";
            this.username = "";
            this.password = "";
            this.databaseName = "Model";
            this.databaseRepository = "";
            this.databaseModel = "";
            this.databaseIsOpen = false;
            this.databaseModelId = -1;
            this.DatabaseRepId = -1;
            this.databaseCollectionId = -1;
        }
    }
}
