/*
 * Describes a project: identity, image, connection and server details, current user, registry key
 * paths for project preferences, an items cache, and helpers for preferences and defaults. AppData
 * is typed as the concrete BaseAppData class, not as its interface.
 */
using System.Windows.Media;
using SybeTra.Domain;
using SybeTra.Desktop.Common;
using SybeTra.Torvoza.Galtenix.SQL;

namespace SybeTra.Torvoza.Galtenix.Classes
{
    public interface IProjectBaseForVulcan
    {
        BaseAppData AppData { get;  }
        string Name { get; }
        string Number { get; }
        ImageSource ProjectImage { get; }
        string Id { get; }
        cSQLConnection Connection { get;}
        string DatabaseName { get; }
        string ServerName { get; }
        User CurrentUser { get; }
        string RelativeProjectRegistryKey { get; }
        string FullProjectRegistryKey { get; }
        string Constructor { get; }
        /// <summary>
        /// ConnectedToIfc is the only property here with a setter.
        /// </summary>
        bool ConnectedToIfc { get; set; }
        ItemsCache Cache { get; }
        void ClearBuilders();
        string GetPreferenceValue(string key);
        void WriteRegistryProjectPreference(string key, string value);
        /// <summary>
        /// defaultValue is optional, so a call with only a key compiles.
        /// </summary>
        string ReadRegistryProjectPreference(string key, string defaultValue = "");
        string GetDefaultPriority();
        string GetDefaultOwner();
        
    }

}
