/*
 * Holds the state of one database session: the connection, server and database names, the current
 * user, preferences and lazily built window caches. A preference is looked up in layers: first the
 * per-project registry key, then the global galtenix registry key, then an in-memory copy of the
 * preferences table loaded by ReadPreferences. Each window cache property checks the user's read
 * rights, builds its cache once through the WindowCacheFactory and returns that cache until an
 * Invalidate method clears its loaded flag. Reload, which also runs on a named CacheClearEvent
 * from the global messenger, invalidates every cache and rereads the preferences.
 */
using Desktop.Common;
using Desktop.Common.DynGui.Manager;
using Desktop.Common.Events;
using Domain;
using Domain.DynGui;
using Infrastructure.Preferences;
using Frontend.WPF.Services;
using Infrastructure;
using Infrastructure.Data;
using Microsoft.Win32;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SQL;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Torvoza.Galtenix.Classes
{
    using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;
    public class BaseAppData : IUserPreferenceService, global::Infrastructure.Preferences.IDbPreferenceService, IReportSettings, IWindowCacheProvider, IWindowCacheManager
    {
        /// <summary>
        /// Built with a lambda over User rather than the user's value, so a cache built later sees
        /// whichever User is set at that moment.
        /// </summary>
        readonly WindowCacheFactory windowCacheFactory;

        Domain.DynGui.WindowCache articleInstanceWindowCache;
        Domain.DynGui.WindowCache articleTypeWindowCache;
        Domain.DynGui.WindowCache articleWindowCache;
        /// <summary>
        /// The loaded flags, not null checks, mark a cache as built. An Invalidate method clears
        /// only the flag, so the old cache object stays referenced until the next getter call
        /// replaces it.
        /// </summary>
        bool articleInstanceWindowCacheLoaded;
        bool articleTypeWindowCacheLoaded;
        bool articleWindowCacheLoaded;

        /// <summary>
        /// Name-to-value copy of the preferences table, replaced wholesale by each ReadPreferences
        /// call.
        /// </summary>
        Dictionary<string, string> dbPreferences;

        Domain.DynGui.WindowCache functionProgramWindowCache;
        Domain.DynGui.WindowCache rdsWindowCache;
        bool functionProgramWindowCacheLoaded;
        bool rdsWindowCacheLoaded;

        Domain.DynGui.WindowCache reportWindowCache;

        Domain.DynGui.WindowCache tenderWindowCache;
        Domain.DynGui.WindowCache midafenWindowCache;
        bool reportWindowCacheLoaded;
        bool tenderWindowCacheLoaded;
        bool midafenWindowCacheLoaded;

        bool systemWindowCacheLoaded;
        Domain.DynGui.WindowCache systemWindowCache;

        bool roomSurfaceTreatmentWindowCacheLoaded;
        Domain.DynGui.WindowCache roomSurfaceTreatmentWindowCache;

        public BaseAppData(cSQLConnection connection, string serverName, string databaseName, User user)
        {
            Connection = connection;
            // Sets the process-wide current connection as well as this instance's own, so a second
            // BaseAppData overwrites it.
            cSQLConnection.Current = connection;
            ServerName = serverName;
            DatabaseName = databaseName;
            User = user;

            // Read here because GetDatabasePreference indexes dbPreferences directly and would
            // fail on a null dictionary.
            ReadPreferences();

            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.SubscribeTo<CacheClearEvent>(ClearCache);

            windowCacheFactory = new WindowCacheFactory(new MessageBoxService(), new SqlExecuter(ErrorHandling.UI), () => User);
        }

        public cSQLConnection Connection { get; private set; }

        public User User { get; set; }

        public string DatabaseName { get; }

        public string ReportServerName
        {
            get
            {
                string url = this.GetPreferenceValue("report-server", ServerName);
                url = (url.ToLower().StartsWith("http://")) ? url : "http://" + url;
                url = url + ":8180/jrxml";
                string paramterName = "report-server-full-servlet-path";
                string path = this.GetPreferenceValue(paramterName, url);
                // A configured full servlet path replaces the whole built URL. An empty one falls
                // back to that URL.
                if (!string.IsNullOrEmpty(path)) {
                    return path;
                }
                return url;
            }
        }

        public bool? SendReportByEmail
        {
            // Passes null as the default, so an unset preference can stay distinct from false.
            get { return this.GetPreferenceNullableBool("SendReportByEmail", null); }
        }

        public string ServerName { get; }

        #region Preferences

        [Obsolete("Used by Vulcan")]
        public object GetPreference(string key, int defaultValue)
        {
            // Boxing the int makes the call bind to the object overload below instead of recursing
            // into this one.
            return GetPreference(key, (object)defaultValue);
        }

        /// <summary>
        /// The first non-null value wins, in this order: per-project registry key, global galtenix
        /// key, database copy, then defaultValue. A registry value comes back with whatever type
        /// the registry stored.
        /// </summary>
        public object GetPreference(string key, object defaultValue)
        {
            object value;
            // GetContextKey reads ProjectBase.CurrentInstance.Number, so this path needs a current
            // project instance.
            value = Microsoft.Win32.Registry.GetValue(GetContextKey(), key, null);
            if (value != null) {
                return value;
            }
            value = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\galtenix", key, null);
            if (value != null) {
                return value;
            }
            value = GetDatabasePreference(key, defaultValue);

            return value;
        }

        public string Language
        {
            // Reads only the database copy and skips both registry layers. The stored value is a
            // string, and string.Empty is returned when the name is absent.
            get { return (string)GetDatabasePreference("language", string.Empty); }
        }

        public decimal VatRate
        {
            // The 0.0 default is a double; DBUtil.ToDecimal converts either the stored string or
            // that default.
            get { return Infrastructure.Data.DBUtil.ToDecimal(GetDatabasePreference("vat-rate", 0.0)); }
        }

        [Obsolete("Used by Vulcan")]
        public string DefaultCurrency
        {
            get { return GetDatabasePreference("default-currency", string.Empty).ToString(); }
        }

        public Domain.DynGui.WindowCache ArticleInstanceWindowCache
        {
            get {
                // A cached result is returned without rechecking rights, even if User or its
                // rights have changed since the build.
                if (articleInstanceWindowCacheLoaded) {
                    return articleInstanceWindowCache;
                }
                // Without equipment or tender read rights, and not admin, the getter returns null
                // and sets no flag, so rights are checked again on every call.
                if (this.User.EquipmentRights.HasReadPermission() || this.User.TenderRights.HasReadPermission() || this.User.IsAdmin) {
                    // If the factory throws, EndBusyIndicator is not reached and the flag stays
                    // false, so the next call tries the build again.
                    BeginBusyIndicator();
                    articleInstanceWindowCache = windowCacheFactory.GetArticleInstanceCache();
                    articleInstanceWindowCacheLoaded = true;
                    EndBusyIndicator();
                    return articleInstanceWindowCache;
                }
                return null;
            }
        }

        public Domain.DynGui.WindowCache ArticleTypeWindowCache
        {
            get {
                if (articleTypeWindowCacheLoaded) {
                    return articleTypeWindowCache;
                }
                // Same rights rule as the article instance cache; InvalidateArticleWindowCache
                // clears all three article caches together.
                if (this.User.EquipmentRights.HasReadPermission() || this.User.TenderRights.HasReadPermission() || this.User.IsAdmin) {
                    BeginBusyIndicator();
                    articleTypeWindowCache = windowCacheFactory.GetArticleTypeCache();
                    articleTypeWindowCacheLoaded = true;
                    EndBusyIndicator();
                    return articleTypeWindowCache;
                }
                return null;
            }
        }

        public Domain.DynGui.WindowCache ArticleWindowCache
        {
            get {
                if (articleWindowCacheLoaded) {
                    return articleWindowCache;
                }
                if (this.User.EquipmentRights.HasReadPermission() || this.User.TenderRights.HasReadPermission() || this.User.IsAdmin) {
                    BeginBusyIndicator();
                    articleWindowCache = windowCacheFactory.GetArticleCache();
                    articleWindowCacheLoaded = true;
                    EndBusyIndicator();
                    return articleWindowCache;
                }
                return null;
            }
        }

        public Domain.DynGui.WindowCache FunctionProgramWindowCache
        {
            get {
                if (functionProgramWindowCacheLoaded) {
                    return functionProgramWindowCache;
                }
                // Function program and RDS caches both need room read rights or admin.
                if (this.User.RoomRights.HasReadPermission() || this.User.IsAdmin) {
                    BeginBusyIndicator();
                    functionProgramWindowCache = windowCacheFactory.GetFunctionProgramCache();
                    functionProgramWindowCacheLoaded = true;
                    EndBusyIndicator();
                    return functionProgramWindowCache;
                }
                return null;
            }
        }

        public Domain.DynGui.WindowCache RdsWindowCache
        {
            get {
                if (rdsWindowCacheLoaded) {
                    return rdsWindowCache;
                }
                if (this.User.RoomRights.HasReadPermission() || this.User.IsAdmin) {
                    BeginBusyIndicator();
                    rdsWindowCache = windowCacheFactory.GetRdsCache();
                    rdsWindowCacheLoaded = true;
                    EndBusyIndicator();
                    return rdsWindowCache;
                }
                return null;
            }
        }

        public Domain.DynGui.WindowCache ReportWindowCache
        {
            get {
                if (reportWindowCacheLoaded) {
                    return reportWindowCache;
                }
                // The report cache has no rights check, so any user triggers its build.
                BeginBusyIndicator();
                reportWindowCache = windowCacheFactory.GetReportCache();
                reportWindowCacheLoaded = true;
                EndBusyIndicator();
                return reportWindowCache;
            }
        }

        public Domain.DynGui.WindowCache TenderWindowCache
        {
            get {
                if (tenderWindowCacheLoaded) {
                    return tenderWindowCache;
                }
                if (this.User.TenderRights.HasReadPermission() || this.User.ConsignationRights.HasReadPermission() || this.User.IsAdmin) {
                    BeginBusyIndicator();
                    // Picks one of three caches by rights. Admin, or both tender and consignation
                    // read rights, gives the combined cache. Tender alone gives purchase-only, and
                    // consignation alone gives consignation-only. The choice is fixed until
                    // InvalidateTenderWindowCache, even if rights change.
                    if ((this.User.TenderRights.HasReadPermission() && this.User.ConsignationRights.HasReadPermission()) || this.User.IsAdmin) {
                        tenderWindowCache = windowCacheFactory.GetPurchaseAndConsignationCache();
                    }
                    else if (this.User.TenderRights.HasReadPermission()) {
                        tenderWindowCache = windowCacheFactory.GetPurchaseOnlyCache();
                    }
                    else {
                        tenderWindowCache = windowCacheFactory.GetConsignationOnlyCache();
                    }
                    tenderWindowCacheLoaded = true;
                    EndBusyIndicator();
                    return tenderWindowCache;
                }
                return null;
            }
        }

        public Domain.DynGui.WindowCache MidafenWindowCache
        {
            get {
                if (midafenWindowCacheLoaded) {
                    return midafenWindowCache;
                }
                // Guarded by TdbRights read permission or admin.
                if (this.User.TdbRights.HasReadPermission() || this.User.IsAdmin) {
                    BeginBusyIndicator();
                    midafenWindowCache = windowCacheFactory.GetMidafenCache();
                    midafenWindowCacheLoaded = true;
                    EndBusyIndicator();
                    return midafenWindowCache;
                }
                return null;
            }
        }

        public Domain.DynGui.WindowCache RoomSurfaceTreatmentWindowCache
        {
            get {
                if (roomSurfaceTreatmentWindowCacheLoaded) {
                    return roomSurfaceTreatmentWindowCache;
                }
                if (this.User.RoomSurfaceTreatmentRights.HasReadPermission() || this.User.IsAdmin) {
                    BeginBusyIndicator();
                    roomSurfaceTreatmentWindowCache = windowCacheFactory.GetRoomSurfaceTreatmentCache();
                    roomSurfaceTreatmentWindowCacheLoaded = true;
                    EndBusyIndicator();
                    return roomSurfaceTreatmentWindowCache;
                }
                return null;
            }
        }

        public Domain.DynGui.WindowCache SystemWindowCache
        {
            get {
                if (systemWindowCacheLoaded) {
                    return systemWindowCache;
                }
                if (this.User.SystemRights.HasReadPermission() || this.User.IsAdmin) {
                    BeginBusyIndicator();
                    systemWindowCache = windowCacheFactory.GetSystemCache();
                    systemWindowCacheLoaded = true;
                    EndBusyIndicator();
                    return systemWindowCache;
                }
                return null;
            }
        }

        /// <summary>
        /// Like GetPreference but skips the per-project key, so it works without a current project.
        /// </summary>
        public object GetUserPreference(string key, object defaultValue)
        {
            object value;

            value = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\galtenix", key, null);
            if (value != null) {
                return value;
            }
            value = GetDatabasePreference(key, defaultValue);

            return value;
        }

        /// <summary>
        /// Answers only from the copy read by ReadPreferences. Rows changed in the database by
        /// others show up only after ReadPreferences or Reload.
        /// </summary>
        public object GetDatabasePreference(string key, object defaultValue)
        {
            if (!dbPreferences.ContainsKey(key)) {
                return defaultValue;
            }
            return dbPreferences[key];
        }

        public bool GetPreferenceValueAsLogic(string key)
        {
            // False is the default when no layer has the key; DBUtil.ToBool converts a stored
            // string or a registry value alike.
            return Infrastructure.Data.DBUtil.ToBool(GetPreference(key, (object)false));
        }

        public void SetUserPreferenceValue(string key, object value)
        {
            // Path.Combine with an empty folder returns the base path unchanged, so the value
            // lands directly under Software\galtenix.
            SetUserPreferenceValue(string.Empty, key, value);
        }

        public void SetUserPreferenceValue(string subRegFolder, string key, object value)
        {
            // Registry.SetValue creates the key path if it does not exist yet.
            Microsoft.Win32.Registry.SetValue(Path.Combine(@"HKEY_CURRENT_USER\Software\galtenix", subRegFolder), key, value);
        }

        /// <summary>A preference kept for this user over all projects (the global registry folder).</summary>
        public virtual void SetGlobalRegistryPreferenceValue(string key, object value)
        {
            SetUserPreferenceValue(key, value);
        }

        public void SetUserProjectPreferenceValue(string key, object value)
        {
            // Writes to the per-project key that GetPreference reads first, so the value overrides
            // the global and database layers for this server, database and project.
            Microsoft.Win32.Registry.SetValue(GetContextKey(), key, value);
        }

        public void DeleteUserProjectPreference(string keyName)
        {
            // This deletes from the global galtenix key, not from the per-project key written by
            // SetUserProjectPreferenceValue. A value that does not exist is ignored.
            RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\galtenix", true);
            try {
                if (rk != null) rk.DeleteValue(keyName);
            }
            catch (ArgumentException) { }
        }

        public void SetDatabasePreferenceValue(string key, string value)
        {
            // Rereads first so the UPDATE-or-INSERT choice reflects the table's current rows, not
            // a stale copy.
            ReadPreferences();
            // Both statements receive the parameters as value, then key, which is why the INSERT
            // lists its columns as (value, name).
            string query = (dbPreferences.ContainsKey(key)) ? $"UPDATE preferences SET value=? WHERE name=?" : $"INSERT INTO preferences (value, name) VALUES (?,?)";
            // The in-memory copy changes only when the statement reports success.
            if (CSQLQuery.ExecuteNoneQuery(query, value, key)) {
                dbPreferences[key] = value;
            }
        }

        #endregion

        public void Close()
        {
            // After Close, Connection is null. A second Close skips this block and only repeats
            // the temp directory deletion.
            if (Connection != null) {
                Connection.Close();
                Connection = null;
            }
            FileSystemHelper.ForceDeleteDirectory(FileSystemHelper.GetdPrisatraTempPath());
        }

        public void ReadPreferences()
        {
            // coalesce falls back to default_value when value is NULL, so each entry holds the
            // preference's effective value.
            CSQLQuery query = CSQLQuery.ExecuteQuery(Connection, $"SELECT name, coalesce(value, default_value) as value FROM preferences");
            // A fresh dictionary drops names no longer in the table. Dictionary.Add throws if the
            // query returns the same name twice.
            dbPreferences = new Dictionary<string, string>();
            foreach (DataRow row in query) {
                dbPreferences.Add(row["name"].FromDbString(), row["value"].FromDbString());
            }
        }

        string GetContextKey()
        {
            // Example: server "srv", database "db" and project number "42" give
            // HKEY_CURRENT_USER\Software\galtenix\Projects\srv\db\42.
            string[] path = new string[] { @"HKEY_CURRENT_USER\Software\galtenix", "Projects", ServerName, DatabaseName, ProjectBase.CurrentInstance.Number };
            return string.Join(@"\", path);
        }

        public void InvalidateArticleWindowCache()
        {
            // Clears all three article flags at once; each getter rebuilds its own cache on its
            // next call.
            articleInstanceWindowCacheLoaded = false;
            articleTypeWindowCacheLoaded = false;
            articleWindowCacheLoaded = false;
        }

        public void InvalidateFunctionProgramWindowCache()
        {
            functionProgramWindowCacheLoaded = false;
        }

        public void InvalidateRdsWindowCache()
        {
            rdsWindowCacheLoaded = false;
        }

        public void InvalidateReportWindowCache()
        {
            reportWindowCacheLoaded = false;
        }

        public void InvalidateTenderWindowCache()
        {
            tenderWindowCacheLoaded = false;
        }

        public void InvalidateMidafenWindowCache()
        {
            midafenWindowCacheLoaded = false;
        }

        public void InvalidateSystemWindowCache()
        {
            systemWindowCacheLoaded = false;
        }

        public void InvalidateRoomSurfaceTreatmentWindowCache()
        {
            roomSurfaceTreatmentWindowCacheLoaded = false;
        }

        /// <summary>
        /// Returns true in every case here; a subclass may override it.
        /// </summary>
        public virtual bool Reload()
        {
            InvalidateArticleWindowCache();
            InvalidateFunctionProgramWindowCache();
            InvalidateReportWindowCache();
            InvalidateRdsWindowCache();
            InvalidateTenderWindowCache();
            InvalidateMidafenWindowCache();
            InvalidateSystemWindowCache();
            InvalidateRoomSurfaceTreatmentWindowCache();
            
            // Runs after the invalidations, so the database copy is fresh before any cache is
            // rebuilt by a later getter call.
            ReadPreferences();

            return true;
        }

        void ClearCache(CacheClearEvent e)
        {
            // A clear of the named caches (also the full clear, All) reloads the preferences and
            // window caches; a property-mapper clear alone does not.
            if (e.EventType.HasFlag(CacheClearEventType.NamedCache)) {
                Reload();
            }
        }

        /// <summary>
        /// Empty hooks that each cache getter calls around a factory build; a subclass can override
        /// them, for example to show progress.
        /// </summary>
        protected virtual void BeginBusyIndicator()
        {
        }

        protected virtual void EndBusyIndicator()
        {
        }
    }
}
