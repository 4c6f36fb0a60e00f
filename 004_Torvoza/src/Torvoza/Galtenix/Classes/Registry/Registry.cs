/*
 * Reads and writes application settings in the Windows registry through
 * Microsoft.Win32.Registry.GetValue and SetValue. Each setting is addressed by an IKey that
 * supplies a full path starting with a root key name, plus a value name. Key builds the value name
 * from a prefix, a base name and a suffix, and exposes the known settings as static instances;
 * WithPrefix and WithSuffix derive new keys and leave the originals unchanged. Booleans are kept
 * as the strings "1" and "0", integers as numbers and string arrays as multi-string values.
 * ProjectRegistryKeyPrefix and LastUsedRdsViewFilter are static slots that stay null until
 * RegistryProvider's constructor fills them.
 */
namespace Torvoza.Galtenix.Classes.Registry
{
    using Infrastructure.Extensions;
    using Microsoft.Win32;

    public class Registry
    {
        /// <summary>
        /// Only the exact string "1" counts as true. A missing value falls back to the empty
        /// string, and a missing key path makes GetValue return null; both give false.
        /// </summary>
        public static bool ReadBoolean(IKey key)
        {
            return (string)Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, string.Empty) == "1";
        }

        /// <summary>
        /// This is the opposite default to ReadBoolean: anything other than the exact string "0"
        /// reads as true, including a missing value or key path. A setting is therefore on until
        /// "0" is written.
        /// </summary>
        public static bool ReadBooleanDefaultTrue(IKey key)
        {
            return (string)Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, string.Empty) != "0";
        }

        public static int ReadInt(IKey key)
        {
            return ReadInt(key, 0);
        }

        /// <summary>
        /// GetValue returns defaultValue when the value name is missing and null when the key path
        /// itself is missing; the ?? covers the second case, so both give defaultValue. Example:
        /// ReadInt(key, 25) on an absent key returns 25.
        /// </summary>
        public static int ReadInt(IKey key, int defaultValue)
        {
            return (int?)Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, defaultValue) ?? defaultValue;
        }

        public static string ReadString(IKey key)
        {
            return ReadString(key, string.Empty);
        }

        /// <summary>
        /// This works like ReadInt: a missing value returns defaultValue from GetValue, and a
        /// missing key path returns null, which the ?? replaces with defaultValue.
        /// </summary>
        public static string ReadString(IKey key, string defaultValue)
        {
            return (string)Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, defaultValue) ?? defaultValue;
        }

        /// <summary>
        /// A missing value or key path gives an empty array rather than null, so callers can
        /// enumerate the result directly.
        /// </summary>
        public static string[] ReadStringArray(IKey key)
        {
            return (string[])Microsoft.Win32.Registry.GetValue(key.RegistryPath, key.RegistryKey, new string[0]) ?? new string[0];
        }

        /// <summary>
        /// Stores "1" or "0" as a string value, which is the form ReadBoolean and
        /// ReadBooleanDefaultTrue compare against. SetValue creates the key path if it does not
        /// exist yet.
        /// </summary>
        public static void WriteBoolean(
            IKey key,
            bool value)
        {
            Microsoft.Win32.Registry.SetValue(key.RegistryPath, key.RegistryKey, value ? "1" : "0");
        }

        /// <summary>
        /// SetValue infers the value kind from the argument, so an int is written as a DWORD, which
        /// is what the (int?) cast in ReadInt reads back.
        /// </summary>
        public static void WriteInt(
            IKey key,
            int value)
        {
            Microsoft.Win32.Registry.SetValue(key.RegistryPath, key.RegistryKey, value);
        }

        /// <summary>
        /// Null is stored as an empty string because SetValue rejects a null value. A later
        /// ReadString then returns "" rather than its default, because the value now exists.
        /// </summary>
        public static void WriteString(
            IKey key,
            string value)
        {
            Microsoft.Win32.Registry.SetValue(key.RegistryPath, key.RegistryKey, value ?? string.Empty);
        }

        /// <summary>
        /// SetValue stores a string array as a multi-string value, which matches the string[] cast
        /// in ReadStringArray.
        /// </summary>
        public static void WriteStringArray(
            IKey key, 
            string[] value)
        {
            Microsoft.Win32.Registry.SetValue(key.RegistryPath, key.RegistryKey, value);
        }

        /// <summary>
        /// Deletes a single value, not a key, and only for paths under HKEY_CURRENT_USER; a path
        /// under any other root is ignored without error.
        /// </summary>
        public static void ClearValue(IKey keyToDelete)
        {
            if (!keyToDelete.RegistryPath.StartsWith(@"HKEY_CURRENT_USER\"))
            {
                return;
            }

            // The remaining path is opened relative to Registry.CurrentUser, because OpenSubKey
            // needs a relative path rather than the full form that GetValue and SetValue accept.
            var restOfPath = keyToDelete.RegistryPath.RemoveFirst(@"HKEY_CURRENT_USER\");

            // The key is opened writable because DeleteValue fails on a read-only handle. The
            // using block closes the handle on every return path.
            using (var regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(restOfPath, true))
            {
                // OpenSubKey returns null when the key path does not exist, and in that case there
                // is nothing to delete.
                if (regKey == null)
                {
                    return;
                }

                // DeleteValue(name) throws when the value is absent, so the code checks for it
                // first; clearing a missing value does nothing.
                if (regKey.GetValue(keyToDelete.RegistryKey) != null)
                {
                    regKey.DeleteValue(keyToDelete.RegistryKey);
                }
            }
        }

        /// <summary>
        /// These are value-name prefixes for Key.WithPrefix. Only RevitPlugin is also applied by
        /// the Key constructor by default.
        /// </summary>
        public sealed class Prefix
        {
            public const string ArchiCAD = "archicad-addon-";
            public const string RevitPlugin = "revitplugin-";
            public const string Ifc = "ifc-";
        }

        /// <summary>
        /// Suffixes for Key.WithSuffix. Example: TrackChanges.WithSuffix(SyncOccurrencesWindow)
        /// names the value "revitplugin-track-changes-occurrences".
        /// </summary>
        public sealed class Suffix
        {
            public const string SyncOccurrencesWindow = "-occurrences";
        }

        /// <summary>
        /// A value name is built as prefix + name + suffix under RegistryPath. Example:
        /// "track-changes" becomes "revitplugin-track-changes" under Software\galtenix.
        /// </summary>
        public sealed class Key : IKey
        {
            /// <summary>
            /// The full form, including the root name, is what Registry.GetValue and SetValue
            /// require to locate the key.
            /// </summary>
            public const string REGPATH = @"HKEY_CURRENT_USER\Software\galtenix";
            private const string REGPATHODBC = @"HKEY_CURRENT_USER\Software\ODBC\ODBC.INI\prisatra";
#pragma warning disable SA1310 // Field names must not contain underscore
            /// <summary>
            /// This is the same location as REGPATH, but relative to HKEY_CURRENT_USER, for APIs
            /// that open subkeys from Registry.CurrentUser.
            /// </summary>
            public const string HKEY_CURRENT_USER_RELATIVE_REGISTRY_PATH = @"Software\galtenix";
#pragma warning restore SA1310 // Field names must not contain underscore

            /// <summary>
            /// The base name is kept apart from the prefix and suffix so that WithPrefix and
            /// WithSuffix can recombine it.
            /// </summary>
            private readonly string registryKey;
            /// <summary>
            /// The prefix and suffix fields are not readonly so that the object initializers in
            /// WithPrefix and WithSuffix can set them after construction.
            /// </summary>
            private string registryPrefix;
            private string registrySuffix;

            /// <summary>
            /// The default path is the shared galtenix key. Passing false drops the plugin prefix
            /// so the stored name is used exactly.
            /// </summary>
            public Key(string registryKey, bool prefixRevitKey = true, string path = REGPATH)
            {
                this.registryKey = registryKey;
                this.registryPrefix = prefixRevitKey ? Registry.Prefix.RevitPlugin : string.Empty;
                this.registrySuffix = string.Empty;
                this.RegistryPath = path;
            }

            /// <summary>
            /// The name is computed on each read, so one base name can appear under different
            /// prefixes. Example: base "addroom" with the default prefix reads as
            /// "revitplugin-addroom".
            /// </summary>
            public string RegistryKey => this.registryPrefix + this.registryKey + this.registrySuffix;

            public string RegistryPath { get; private set; }

            /// <summary>
            /// This field is shared by every key and stays null until RegistryProvider's
            /// constructor builds it from the current project; each later construction overwrites
            /// it.
            /// </summary>
            public static string ProjectRegistryKeyPrefix;

            /// <summary>
            /// Returns a new key whose prefix replaces the current one rather than adding to it,
            /// keeping the base name, suffix and path. Example: TrackChanges.WithPrefix(Prefix.Ifc)
            /// gives "ifc-track-changes". The false argument only skips the default prefix before
            /// the initializer sets the fields, which is possible because private fields are
            /// reachable inside Key.
            /// </summary>
            public Key WithPrefix(string prefix)
            {
                return new Key(registryKey, false, this.RegistryPath)
                           {
                               registryPrefix = prefix,
                               registrySuffix = registrySuffix
                           };
            }

            /// <summary>
            /// Follows the same pattern as WithPrefix but replaces the suffix. The key it is called
            /// on is not modified, so the shared static instances are never altered.
            /// </summary>
            public Key WithSuffix(string suffix)
            {
                return new Key(registryKey, false, this.RegistryPath)
                           {
                               registryPrefix = registryPrefix,
                               registrySuffix = suffix
                           };
            }

#pragma warning disable 1591
            /// <summary>
            /// Each of these settings is stored under REGPATH with the "revitplugin-" prefix,
            /// unless it is created with false or a different path.
            /// </summary>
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
            public static readonly Key FFEOptionsHideSubFFE = new Key("hide-sub-ffe");
            public static readonly Key FFEOptionsHideNotToBeModeled = new Key("hide-not-to-be-modeled");
            public static readonly Key FFEOptionsLookInLinkedModels = new Key("look-for-families-in-linked-models");

            public static readonly Key ModelEquipmentRevitFilter = new Key("modelequipment-revitfilter");
            public static readonly Key ModelEquipmentItemFilter = new Key("modelequipment-listfilter");
            public static readonly Key RoomEquipmentItemFilter = new Key("roomequipment-listfilter");
            public static readonly Key SkipInstallation = new Key("skip-installation");
            public static readonly Key ShowInModelOnSelection = new Key("show-on-selection");
            public static readonly Key ShowModelgroups = new Key("show-model-groups");
            public static readonly Key ExportImageSize = new Key("imagesize");
            public static readonly Key ExportImageResolution = new Key("imageresolution");
            public static readonly Key ImportSystem_TraverseConnectors = new Key("traverse-connectors");

            public static readonly Key MidafenDefaultLayout = new Key("tidadefaultlayout");

            /// <summary>
            /// This key is created without a prefix, so the value name is exactly
            /// "default-list-page-size".
            /// </summary>
            public static readonly Key DefaultListPageSize = new Key("default-list-page-size", false);

            public static readonly Key RoomBoudingBoxExport = new Key("room-boudingbox-export");

            public static readonly Key ItemSync_GenerateNew3DImages = new Key("itemsync-generate-new-3d-images");
            public static readonly Key ItemSync_DeleteExistingImages = new Key("itemsync-delete-existing-images");
            public static readonly Key ItemSync_UploadExisting3DViews = new Key("itemsync-upload-existing-3d-views");
            public static readonly Key ItemSync_UploadExisting2DViews = new Key("itemsync-upload-existing-2d-views");
            public static readonly Key ItemSync_UploadExistingElevationViews = new Key("itemsync-upload-existing-elevation-views");
            public static readonly Key ItemSync_AddImage = new Key("itemsync-add-image");
            public static readonly Key ItemSync_ImportOccurrences = new Key("itemsync-import-occurrences");
            public static readonly Key ItemSync_DeleteNotLinkedOccurrences = new Key("itemsync-delete-not-linked-occurrences");
            public static readonly Key ItemSync_UploadFamilyFiles = new Key("itemsync-upload-family-files");
            public static readonly Key ItemSync_DownloadFamilyFiles = new Key("itemsync-download-family-files");

            /// <summary>
            /// The connection settings are stored with their bare names under the ODBC data source
            /// key, not under the galtenix key.
            /// </summary>
            public static readonly Key Username = new Key("Username", false, REGPATHODBC);
            public static readonly Key Database = new Key("Database", false, REGPATHODBC);
            public static readonly Key ServerName = new Key("Servername", false, REGPATHODBC);

            /// <summary>
            /// These are unprefixed values under REGPATH.
            /// </summary>
            public static readonly Key DatabaseList = new Key("DatabaseList", false);
            public static readonly Key ServerList = new Key("ServerList", false);

#pragma warning restore 1591

            /// <summary>
            /// This stays null until RegistryProvider's constructor sets it to a value named
            /// LastUsedRfpViewFilter under the project path, so reading it earlier yields null.
            /// </summary>
            public static Key LastUsedRdsViewFilter;
        }

        /// <summary>
        /// RegistryPath must be a full path starting with a root name such as HKEY_CURRENT_USER,
        /// because Registry.GetValue and SetValue take the root from it.
        /// </summary>
        public interface IKey
        {
            string RegistryKey { get; }

            string RegistryPath { get; }
        }
    }
}
