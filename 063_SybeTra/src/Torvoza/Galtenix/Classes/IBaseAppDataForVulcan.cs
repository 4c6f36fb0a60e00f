/*
 * Describes application-wide data: the SQL connection, server and database names, the current
 * User, preferences read or written at user, project and database scope, and window caches per
 * area, most with their own invalidate method.
 */
using SybeTra.Torvoza.Galtenix.SQL;
using SybeTra.Domain;
using SybeTra.Domain.DynGui;

namespace SybeTra.Torvoza.Galtenix.Classes
{
    public interface IBaseAppDataForVulcan
    {
        cSQLConnection Connection { get; }

        // Data
        User User { get; set; }
        string DatabaseName { get; }
        string ServerName { get; }
        string ReportServerName { get; }

        /// <summary>
        /// Nullable, so a third state exists besides true and false.
        /// </summary>
        bool? SendReportByEmail { get; }

        // Preferences
        string Language { get; }
        decimal VatRate { get; }
        string DefaultCurrency { get; }
        WindowCache ArticleInstanceWindowCache { get; }
        WindowCache ArticleTypeWindowCache { get; }
        WindowCache ArticleWindowCache { get; }
        WindowCache FunctionProgramWindowCache { get; }
        WindowCache RdsWindowCache { get; }
        WindowCache ReportWindowCache { get; }
        WindowCache TenderWindowCache { get; }
        WindowCache MidafenWindowCache { get; }
        WindowCache SystemWindowCache { get; }

        /// <summary>
        /// An int literal default binds to this overload. An int already typed as object goes to
        /// the object overload.
        /// </summary>
        object GetPreference(string key, int defaultValue);
        object GetPreference(string key, object defaultValue);

        object GetUserPreference(string key, object defaultValue);
        object GetDatabasePreference(string key, object defaultValue);

        bool GetPreferenceValueAsLogic(string key);

        void SetUserPreferenceValue(string key, object value);
        /// <summary>
        /// This overload adds a subfolder argument ahead of the key.
        /// </summary>
        void SetUserPreferenceValue(string subRegFolder, string key, object value);
        void SetUserProjectPreferenceValue(string key, object value);

        void DeleteUserProjectPreference(string keyName);
        /// <summary>
        /// Takes the value as a string, while the user-level setters take object.
        /// </summary>
        void SetDatabasePreferenceValue(string key, string value);

        void Close();
        void ReadPreferences();
        
        void InvalidateArticleWindowCache();
        void InvalidateFunctionProgramWindowCache();
        void InvalidateRdsWindowCache();
        void InvalidateReportWindowCache();
        void InvalidateTenderWindowCache();
        void InvalidateMidafenWindowCache();
        void InvalidateSystemWindowCache();

        bool Reload();
    }
}
