/*
 * Stores per-user settings as registry values, addressing each one through an IKey that supplies a
 * full registry path and a value name. Key holds the named settings as static instances. Most sit
 * under REGPATH with Prefix.RevitPlugin on the name, some have no prefix, and a few sit under the
 * ODBC.INI path in REGPATHODBC. The Read and Write helpers pass those two strings to
 * Microsoft.Win32.Registry.GetValue and SetValue, store booleans as the text "1" or "0", and
 * return defaults for missing values. ClearValue deletes a single value, but only under
 * HKEY_CURRENT_USER.
 */
using System;
using Microsoft.Win32;
using Infrastructure.Extensions;

namespace Desktop.Common.Registry
{
    public static class Registry
    {
        /// <summary>
        /// Name prefixes for value names. The Key constructor applies RevitPlugin when
        /// prefixRevitKey is true, and WithPrefix can put any of these in its place.
        /// </summary>
        public sealed class Prefix
        {
            public const string ArchiCAD = "archicad-addon-";
            public const string RevitPlugin = "revitplugin-";
            public const string Ifc = "ifc-";
        }

        /// <summary>
        /// Added to the end by Key.WithSuffix; for example, "revitplugin-addroom" becomes
        /// "revitplugin-addroom-occurrences".
        /// </summary>
        public sealed class Suffix
        {
            public const string SyncOccurrencesWindow = "-occurrences";
        }

        /// <summary>
        /// A registry path paired with a value name. An instance is not changed after construction:
        /// WithPrefix and WithSuffix return new keys and leave the original as it was.
        /// </summary>
        public sealed class Key : IKey
        {
            /// <summary>
            /// The same location as REGPATH without the hive name, the form that subkeys opened
            /// from HKEY_CURRENT_USER take.
            /// </summary>
            public const string HKEY_CURRENT_USER_RELATIVE_REGISTRY_PATH = "Software\\galtenix";
            /// <summary>
            /// Default path for keys. Registry.GetValue and SetValue need the hive name at the
            /// start of the path, as it is here.
            /// </summary>
            public const string REGPATH = @"HKEY_CURRENT_USER\Software\galtenix";
            private const string REGPATHODBC = @"HKEY_CURRENT_USER\Software\ODBC\ODBC.INI\prisatra";

            /// <summary>
            /// A plain string constant, not a Key, so no prefix is added to it here.
            /// </summary>
            public const string ViewerHighlightOccurrences = "viewer-highlight-occurrences";

            // RevitPlugin
            public static readonly Key TrackChanges = new Key("track-changes");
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

            /// <summary>
            /// Static readonly keys are built once when the type initializes, with the default
            /// prefix and path. This one reads and writes the value "revitplugin-addroom" under
            /// REGPATH.
            /// </summary>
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
            public static readonly Key HideLinkedGaltenixItems = new Key("hide-linked-galtenix-items");
            public static readonly Key HideLinkedGaltenixRooms = new Key("hide-linked-galtenix-rooms");
            public static readonly Key UpdateModel = new Key("update-model");
            public static readonly Key UploadToCentralModel = new Key("upload-to-central-model");
            /// <summary>
            /// The value name keeps its mixed case; Windows matches registry value names without
            /// regard to case, so the case does not affect lookup.
            /// </summary>
            public static readonly Key OnlyPrimaryDesignOption = new Key("OnlyPrimaryDesignOption");
            public static readonly Key Split = new Key("split");
            public static readonly Key SplitCompletely = new Key("split-completely");
            public static readonly Key SplitBySystemMembership = new Key("split-by-system-membership");
            public static readonly Key DeletePictures = new Key("deletepictures");
            public static readonly Key UploadPictures = new Key("uploadpictures");
            public static readonly Key GenerateKeyPlanView = new Key("generatekeyplanview");
            public static readonly Key GenerateDetailCeilingPlanView = new Key("generatedetailceilingplanview");
            public static readonly Key DoNotDeleteImageViews = new Key("donotdeleteimageviews");
            public static readonly Key MatchOccurrencesRandomly = new Key("random-matching-occurrences");
            public static readonly Key CreateExtraItemsInDatabase = new Key("create-extra-items-in-db");
            public static readonly Key SynchronizeNotLinkedItems = new Key("sync-not-linked");
            public static readonly Key LinkMatchedItems = new Key("link-matched");

            public static readonly Key RoomConfiguration = new Key("room-configuration");
            public static readonly Key SpaceConfiguration = new Key("space-configuration");
            public static readonly Key StdRoomRoomConfiguration = new Key("room-template-configuration");
            public static readonly Key StdRoomSpaceConfiguration = new Key("space-template-configuration");
            public static readonly Key RoomLevelConfiguration = new Key("area-roomlevel-configuration");

            public static readonly Key GaltenixItemType = new Key("galtenix-item-type");
            public static readonly Key ArticleResponsibility = new Key("article-responsibility");
            public static readonly Key ArticleConfiguration = new Key("article-configuration");
            public static readonly Key OccurrenceConfiguration = new Key("occurrence-configuration");
            public static readonly Key SystemConfiguration = new Key("system-configuration");
            public static readonly Key CurrentDiscipline = new Key("current-mep-discipline");
            public static readonly Key MechanicalSystemConfiguration = new Key("mechanical-system-configuration");
            public static readonly Key ElectricalSystemConfiguration = new Key("electrical-system-configuration");
            public static readonly Key PipingSystemConfiguration = new Key("piping-system-configuration");
            public static readonly Key ArticleCategories = new Key("revitplugin-family-categories");
            public static readonly Key SystemComponentCategories = new Key("revitplugin-system-component-categories");
            public static readonly Key EquipmentOptionsHideSubArticles = new Key("hide-sub-ffe");
            public static readonly Key EquipmentOptionsHideNotToBeModeled = new Key("hide-not-to-be-modeled");
            public static readonly Key EquipmentOptionsLookInLinkedModels = new Key("look-for-families-in-linked-models");

            public static readonly Key ModelEquipmentRevitFilter = new Key("modelequipment-revitfilter");
            public static readonly Key ModelEquipmentItemFilter = new Key("modelequipment-listfilter");
            public static readonly Key RoomEquipmentItemFilter = new Key("roomequipment-listfilter");
            public static readonly Key SkipInstallation = new Key("skip-installation");
            public static readonly Key ShowInModelOnSelection = new Key("show-on-selection");
            public static readonly Key ShowModelgroups = new Key("show-model-groups");

            public static readonly Key ExportImageSize = new Key("imagesize");
            public static readonly Key ExportImageResolution = new Key("imageresolution");

            public static readonly Key ImportSystemTraverseConnectors = new Key("traverse-connectors");

            public static readonly Key MidafenDefaultLayout = new Key("tidadefaultlayout");

            /// <summary>
            /// Must be set before ReportFavorites or ReportRecentlyUsed is read. Those read it on
            /// each access, so a later assignment changes the keys they return.
            /// </summary>
            public static string ProjectRegistryKeyPrefix { get; set; }
            
            /// <summary>
            /// Passing false drops the prefix, so the value name is exactly
            /// "default-list-page-size" under REGPATH.
            /// </summary>
            public static readonly Key DefaultListPageSize = new Key("default-list-page-size", false);

            public static readonly Key RoomBoudingBoxExport = new Key("room-boudingbox-export");

            public static readonly Key ArticleSyncGenerateNew3DImages = new Key("itemsync-generate-new-3d-images");
            public static readonly Key ArticleSyncDeleteExistingImages = new Key("itemsync-delete-existing-images");
            public static readonly Key ArticleSyncUploadExisting3DViews = new Key("itemsync-upload-existing-3d-views");
            public static readonly Key ArticleSyncUploadExisting2DViews = new Key("itemsync-upload-existing-2d-views");
            public static readonly Key ArticleSyncUploadExistingElevationViews = new Key("itemsync-upload-existing-elevation-views");
            public static readonly Key ArticleSyncAddImage = new Key("itemsync-add-image");
            public static readonly Key ArticleSyncImportOccurrences = new Key("itemsync-import-occurrences");
            public static readonly Key ArticleSyncDeleteNotLinkedOccurrences = new Key("itemsync-delete-not-linked-occurrences");
            public static readonly Key ArticleSyncUploadFamilyFiles = new Key("itemsync-upload-family-files");
            public static readonly Key ArticleSyncDownloadFamilyFiles = new Key("itemsync-download-family-files");
            public static readonly Key ArticleSyncSyncSubs = new Key("itemsync-syncsubs");

            public static readonly Key HideNestedFamilies = new Key("hide-nested-families");

            /// <summary>
            /// A new Key is built on every access. ProjectRegistryKeyPrefix is passed as the path
            /// argument, not as a name prefix, so it has to hold a full path that starts with a
            /// hive name for GetValue and SetValue to accept it.
            /// </summary>
            public static Key ReportFavorites => new Key("report_favorites", false, Registry.Key.ProjectRegistryKeyPrefix);
            public static Key ReportRecentlyUsed => new Key("report_Recently_used", false, Registry.Key.ProjectRegistryKeyPrefix);

            /// <summary>
            /// These three sit under REGPATHODBC with no prefix, so they read the values named
            /// Username, Database and Servername at that location.
            /// </summary>
            public static readonly Key Username = new Key("Username", false, REGPATHODBC);
            public static readonly Key Database = new Key("Database", false, REGPATHODBC);
            public static readonly Key ServerName = new Key("Servername", false, REGPATHODBC);

            /// <summary>
            /// The literal is the same path as REGPATH; with no prefix, the value name is exactly
            /// "DatabaseList".
            /// </summary>
            public static readonly Key DatabaseList = new Key("DatabaseList", false, @"HKEY_CURRENT_USER\Software\galtenix");

            public static readonly Key ServerList = new Key("ServerList", false, @"HKEY_CURRENT_USER\Software\galtenix");

            /// <summary>
            /// Assignable at run time; it stays null until some code sets it.
            /// </summary>
            public static Key LastUsedRdsViewFilter { get; set; }

            /// <summary>
            /// The base name. Prefix and suffix are kept apart from it so that WithPrefix and
            /// WithSuffix can each replace one part and keep the other.
            /// </summary>
            private readonly string registryKey;
            private string registryPrefix;
            private string registrySuffix;

            /// <summary>
            /// prefixRevitKey chooses between Prefix.RevitPlugin and no prefix. The suffix always
            /// starts empty here.
            /// </summary>
            public Key(string registryKey, bool prefixRevitKey = true, string path = REGPATH)
            {
                this.registryKey = registryKey;
                registryPrefix = prefixRevitKey ? Prefix.RevitPlugin : string.Empty;
                registrySuffix = string.Empty;
                RegistryPath = path;
            }

            /// <summary>
            /// Built again on every read as prefix + base name + suffix.
            /// </summary>
            public string RegistryKey => registryPrefix + registryKey + registrySuffix;

            public string RegistryPath { get; }

            public Key WithPrefix(string prefix)
            {
                // Passing false leaves the prefix empty in the constructor; the initializer then
                // sets the given prefix and copies the suffix. For example, WithPrefix(Prefix.Ifc)
                // on AddRoom gives "ifc-addroom" under REGPATH.
                return new Key(registryKey, false, RegistryPath) { registryPrefix = prefix, registrySuffix = registrySuffix };
            }

            public Key WithSuffix(string suffix)
            {
                // Keeps the current prefix, including one set by WithPrefix, and replaces the
                // suffix rather than adding to it.
                return new Key(registryKey, false, RegistryPath) { registryPrefix = registryPrefix, registrySuffix = suffix };
            }
        }

        /// <summary>
        /// Lets the read and write helpers accept any object that supplies these two strings, not
        /// only Key.
        /// </summary>
        public interface IKey
        {
            string RegistryKey { get; }
            string RegistryPath { get; }
        }

        public static bool ReadBoolean(IKey key)
        {
            // GetValue returns the given empty string when the value is missing and null when the
            // key path is missing. Both compare unequal to "1", so only a stored "1" reads as
            // true.
            return (string)Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, string.Empty) == "1";
        }

        public static bool ReadBooleanDefaultTrue(IKey key)
        {
            var value = (string)Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, string.Empty);
            // The reverse of ReadBoolean: a missing value, a missing key path or any other text
            // reads as true, and only a stored "0" gives false.
            return value != "0";
        }

        public static int ReadInt(IKey key)
        {
            return ReadInt(key, 0);
        }

        public static int ReadInt(IKey key, int defaultValue)
        {
            // defaultValue comes back when the value is missing. When the key path itself is
            // missing, GetValue returns null and the result is 0, not defaultValue.
            return (int)(Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, defaultValue) ?? 0);
        }

        public static string ReadString(IKey key)
        {
            return ReadString(key, string.Empty);
        }

        public static string ReadString(IKey key, string defaultValue)
        {
            // A missing value and a missing key path both give defaultValue here.
            return (string)Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, defaultValue) ?? defaultValue;
        }

        public static string[] ReadStringArray(IKey key)
        {
            // Both missing cases give an empty array, never null.
            return (string[])Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, new string[] { }) ?? new string[] { };
        }

        public static void WriteBoolean(IKey key, bool value)
        {
            // Booleans are written as the strings "1" and "0", the two texts the boolean readers
            // compare against.
            Microsoft.Win32.Registry.SetValue(key.RegistryPath, key.RegistryKey, value ? "1" : "0");
        }

        public static void WriteInt(IKey key, int value)
        {
            // SetValue creates the key path when it does not exist, and stores an int as a DWORD
            // value.
            Microsoft.Win32.Registry.SetValue(key.RegistryPath, key.RegistryKey, value);
        }

        public static void WriteString(IKey key, string value)
        {
            // Null is written as an empty string, which ReadString then returns as it is.
            Microsoft.Win32.Registry.SetValue(key.RegistryPath, key.RegistryKey, value ?? string.Empty);
        }

        public static void WriteStringArray(IKey key, string[] value)
        {
            // A string array is stored as a multi-string value, the form ReadStringArray reads
            // back.
            Microsoft.Win32.Registry.SetValue(key.RegistryPath, key.RegistryKey, value);
        }

        public static void ClearValue(IKey keyToDelete)
        {
            // The key is opened from Registry.CurrentUser, so only paths under that hive can be
            // handled. Any other path, including one that differs only in case since the
            // comparison is ordinal, is ignored without an error.
            if (!keyToDelete.RegistryPath.StartsWith("HKEY_CURRENT_USER\\", StringComparison.Ordinal))
            {
                return;
            }

            // OpenSubKey on CurrentUser needs a path without the hive name, and that name is what
            // RemoveFirst is given here.
            var path = keyToDelete.RegistryPath.RemoveFirst("HKEY_CURRENT_USER\\");
            // Opened writable, because DeleteValue needs write access; the using block closes the
            // handle.
            using (var regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, true))
            {
                // A missing key path means there is nothing to delete.
                if (regKey == null) return;

                // DeleteValue with only a name throws when the value does not exist, so the value
                // is checked first.
                if (regKey.GetValue(keyToDelete.RegistryKey) != null)
                    regKey.DeleteValue(keyToDelete.RegistryKey);
            }
        }
    }
}
