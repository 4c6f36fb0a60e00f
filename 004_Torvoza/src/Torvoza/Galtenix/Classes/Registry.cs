/*
 * Reads and writes per-user Windows registry values through Microsoft.Win32.Registry, addressing
 * each value by a Key that pairs a registry path with a value name. Most keys live under the
 * galtenix path and get the plugin prefix, while the ODBC keys and the server and database lists
 * use their raw names. WithPrefix and WithSuffix derive variant keys without altering the shared
 * static instances. The read helpers turn missing values into defaults, and WriteBoolean stores
 * the text "1" or "0" that ReadBoolean and ReadBooleanDefaultTrue compare against.
 */
using Microsoft.Win32;

namespace Torvoza.Galtenix.Classes
{
    public class Registry
    {

        /// <summary>
        /// Alternatives to the default plugin prefix, applied through Key.WithPrefix.
        /// </summary>
        public sealed class Prefix
        {
            public const string ArchiCAD = @"archicad-addon-";
            public const string RevitPlugin = @"revitplugin-";
        }

        public sealed class Suffix
        {
            /// <summary>
            /// Appended through Key.WithSuffix, e.g.
            /// ArticleConfiguration.WithSuffix(SyncOccurrencesWindow) names the value
            /// "revitplugin-article-configuration-occurrences".
            /// </summary>
            public const string SyncOccurrencesWindow = @"-occurrences";
        }

        /// <summary>
        /// Keys exist only as these static fields or as copies from WithPrefix and WithSuffix,
        /// since the constructor is private; the stored value name is prefix + key + suffix.
        /// </summary>
        public sealed class Key : IKey
        {
            /// <summary>
            /// Path of the ODBC data source entry holding the Username, Database and Servername
            /// values.
            /// </summary>
            private const string REGPATHODBC = @"HKEY_CURRENT_USER\Software\ODBC\ODBC.INI\prisatra";
            private const string REGPATH = @"HKEY_CURRENT_USER\Software\galtenix";
            // Flag option
            public static readonly Key TrackChanges = new Key("track-changes");
            // Filters
            public static readonly Key GaltenixRoomFilter = new Key("galtenix-room-filter");
            public static readonly Key GaltenixRoomFilterField = new Key("galtenix-room-filter_field");
            public static readonly Key GaltenixArticleFilter = new Key("galtenix-article-filter");
            public static readonly Key GaltenixArticleFilterField = new Key("galtenix-article-filter_field");
            public static readonly Key GaltenixLinkRoomLastLevel = new Key("galtenix-last-level");
            public static readonly Key GaltenixLinkArticleLastLevel = new Key("galtenix-article-last-level");
            public static readonly Key RevitRoomFilter = new Key("revit-room-filter");
            public static readonly Key ModelRoomFilter = new Key("model-room-filter");
            public static readonly Key ModelArticleFilter = new Key("model-article-filter");
            public static readonly Key GaltenixRoomTemplateFilter = new Key("galtenix-room-template-filter");
            public static readonly Key GaltenixRoomTemplateFilterField = new Key("galtenix-room-template-filter_field");
            public static readonly Key GaltenixRoomLevelFilter = new Key("galtenix-room-level-filter");
            public static readonly Key GaltenixRoomLevelFilterField = new Key("galtenix-room-level-filter_field");

            //Sync Options
            public static readonly Key AddRoom = new Key("addroom");
            public static readonly Key DeleteRoom = new Key("delroom");
            public static readonly Key ClearRevit = new Key("clearrevit");
            public static readonly Key ClearGaltenix = new Key("clearGaltenix");
            public static readonly Key ClearGaltenixRooms = new Key("clearGaltenixRooms");
            public static readonly Key ClearGaltenixArticles = new Key("clearGaltenixArticles");
            public static readonly Key UpdateRoom = new Key("updateroom");
            public static readonly Key UpdateArticle = new Key("updatearticle");
            public static readonly Key UpdateOccurrenceData = new Key("updateoccurrence");
            public static readonly Key UpdateRoomWhenLink = new Key("updateroom-linking");
            public static readonly Key UpdateArticleWhenLink = new Key("update-article-linking");
            public static readonly Key UpdateModel = new Key("update-model");
            public static readonly Key OnlyPrimaryDesignOption = new Key("OnlyPrimaryDesignOption");

            public static readonly Key Split = new Key("split");
            public static readonly Key SplitCompletely = new Key("split-completely");

            public static readonly Key DeletePictures = new Key("deletepictures");
            public static readonly Key UploadPictures = new Key("uploadpictures");
            public static readonly Key GenerateKeyPlanView = new Key("generatekeyplanview");
            public static readonly Key GenerateDetailCeilingPlanView = new Key("generatedetailceilingplanview");
            public static readonly Key DoNotDeleteImageViews = new Key("donotdeleteimageviews");

            public static readonly Key MatchOccurrencesRandomly = new Key("random-matching-occurrences");
            public static readonly Key CreateExtraItemsInDatabase = new Key("create-extra-items-in-db");
            public static readonly Key SynchronizeNotLinkedItems = new Key("sync-not-linked");
            public static readonly Key LinkMatchedItems = new Key("link-matched");
            
            //Configurability
            public static readonly Key RoomConfiguration = new Key("room-configuration");
            public static readonly Key SpaceConfiguration = new Key("space-configuration");
            public static readonly Key StdRoomRoomConfiguration = new Key("room-template-configuration");
            public static readonly Key StdRoomSpaceConfiguration = new Key("space-template-configuration");

            public static readonly Key RoomLevelConfiguration = new Key("area-roomlevel-configuration");

            public static readonly Key GaltenixItemType = new Key("galtenix-item-type");

            public static readonly Key ArticleResponsibility = new Key("article-responsibility");

            public static readonly Key ArticleConfiguration = new Key("article-configuration");

            public static readonly Key OccurrenceConfiguration = new Key("occurrence-configuration");

            public static readonly Key ArticleCategories = new Key("revitplugin-family-categories");

            public static readonly Key FFEOptionsHideSubFFE = new Key("hide-sub-ffe");

            public static readonly Key FFEOptionsHideNotToBeModeled = new Key("hide-not-to-be-modeled");

            public static readonly Key FFEOptionsLookInLinkedModels = new Key("look-for-families-in-linked-models");

            public static readonly Key ModelEquipmentRevitFilter = new Key("modelequipment-revitfilter");

            public static readonly Key ModelEquipmentItemFilter = new Key("modelequipment-listfilter");

            // ReSharper disable once InconsistentNaming
            public static readonly Key RoomBoudingBoxExport = new Key("room-boudingbox-export");

            //ODBC Keys
            public static readonly Key Username = new Key("Username", false, REGPATHODBC);
            public static readonly Key Database = new Key("Database", false, REGPATHODBC);
            public static readonly Key ServerName = new Key("Servername", false, REGPATHODBC);
            //Other Keys
            public static readonly Key DatabaseList = new Key("DatabaseList", false);
            public static readonly Key ServerList = new Key("ServerList", false);

            public static readonly Key SkipInstallation = new Key("skip-installation");

            public static readonly Key ExportImageSize = new Key("imagesize");

            private readonly string registryKey;

            /// <summary>
            /// Prefix and suffix are reassigned only by the object initializers in WithPrefix and
            /// WithSuffix.
            /// </summary>
            private string registryPrefix;

            private string registrySuffix;

            /// <summary>
            /// prefixRevitKey true prepends "revitplugin-", so Key("track-changes") is stored as
            /// "revitplugin-track-changes" under the galtenix path; the suffix always starts empty.
            /// </summary>
            private Key(string registryKey, bool prefixRevitKey = true, string path = REGPATH)
            {
                this.registryKey = registryKey;
                registryPrefix = prefixRevitKey ? Prefix.RevitPlugin : string.Empty;
                registrySuffix = string.Empty;
                RegistryPath = path;
            }

            public string RegistryKey
            {
                get { return registryPrefix + registryKey + registrySuffix; }
            }

            public string RegistryPath { get; private set; }

            /// <summary>
            /// Returns a new key whose initializer replaces the prefix and keeps this key's suffix,
            /// e.g. ArticleConfiguration.WithPrefix(Prefix.ArchiCAD) gives
            /// "archicad-addon-article-configuration"; the static key stays unchanged.
            /// </summary>
            public Key WithPrefix(string prefix)
            {
                return new Key(registryKey, false, RegistryPath)
                {
                    registryPrefix = prefix,
                    registrySuffix = registrySuffix
                };
            }
            /// <summary>
            /// Keeps this key's prefix and replaces only the suffix, so chaining WithPrefix then
            /// WithSuffix combines both.
            /// </summary>
            public Key WithSuffix(string suffix)
            {
                return new Key(registryKey, false, RegistryPath)
                {
                    registryPrefix = registryPrefix,
                    registrySuffix = suffix
                };
            }
        }

        public interface IKey
        {
            string RegistryKey { get; }
            string RegistryPath { get; }
        }

        /// <summary>
        /// Only the string "1" is true; a missing value yields the empty default and a missing key
        /// path makes GetValue return null, both false. A value stored as a number fails the string
        /// cast.
        /// </summary>
        public static bool ReadBoolean(IKey key)
        {
            var val = (string)Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, string.Empty);
            return val == "1";
        }

        /// <summary>
        /// The opposite default: anything but the string "0", including a missing value or key
        /// path, reads as true.
        /// </summary>
        public static bool ReadBooleanDefaultTrue(IKey key)
        {
            var val = (string)Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, string.Empty);
            return val != "0";
        }

        public static int ReadInt(IKey key)
        {
            return ReadInt(key, 0);
        }

        public static int ReadInt(IKey key, int defaultValue)
        {
            // The ?? covers GetValue returning null when the key path itself does not exist; a
            // value stored as text makes the unboxing cast throw.
            return (int)(Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, defaultValue) ?? defaultValue);
        }

        public static string ReadString(IKey key)
        {
            return ReadString(key, string.Empty);
        }

        public static string ReadString(IKey key, string defaultValue)
        {
            // The cast binds before ??, so the null returned for a missing key path becomes
            // defaultValue.
            return (string)Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, defaultValue) ?? defaultValue;
        }

        public static string[] ReadStringArray(IKey key)
        {
            // Missing values and missing key paths both yield an empty array.
            return (string[])Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, new string[0]) ?? new string[0];
        }

        public static void WriteBoolean(IKey key, bool value)
        {
            // Stored as text rather than a number, to match the string comparisons in the read
            // helpers.
            Microsoft.Win32.Registry.SetValue(key.RegistryPath, key.RegistryKey, value ? "1" : "0");
        }

        public static void WriteInt(IKey key, int value)
        {
            // An int is written as a DWORD value, which ReadInt unboxes directly.
            Microsoft.Win32.Registry.SetValue(key.RegistryPath, key.RegistryKey, value);
        }

        public static void WriteString(IKey key, string value)
        {
            // SetValue rejects a null value, so null is written as an empty string; SetValue also
            // creates the key path when it is missing.
            Microsoft.Win32.Registry.SetValue(key.RegistryPath, key.RegistryKey, value ?? string.Empty);
        }

        public static void WriteStringArray(IKey key, string[] value)
        {
            // A string array is stored as a multi-string value, which ReadStringArray casts back.
            Microsoft.Win32.Registry.SetValue(key.RegistryPath, key.RegistryKey, value);
        }
    }
}
