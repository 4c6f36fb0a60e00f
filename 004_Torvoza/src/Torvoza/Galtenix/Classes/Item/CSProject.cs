/*
 * Holds one project's identity, current user and application data, and hands out per-project
 * builders that are created lazily and then reused. Connection, server, database and preference
 * lookups all go through CsAppData. Family symbol categories are cached after being read from the
 * registry, with a database preference as the fallback. The static CurrentInstance is read
 * directly by other classes, such as the user and unit-conversion code, so it must be assigned
 * before they run.
 */
using System.Data.Common;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Library;
using Npgsql;
using Registry = Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Classes.Item
{
    public sealed class CSProject : IProject
    {
        private readonly string name;
        private ArticleBuilder articleBuilder;
        private RoomArticleOccurrenceBuilder roomArticleOccurrenceBuilder;
        private StandardRoomArticleOccurrenceBuilder standardRoomArticleOccurrenceBuilder;
        private string currentFamilySymbolCategories;
        private RoomBuilder roomBuilder;
        private RoomLevelBuilder roomlevelBuilder;
        private StandardRoomBuilder standardroomBuilder;

        public CSProject(CSUser user, string constructor, string number, string name, CsAppData appdata)
        {
            CurrentUser = user;
            Constructor = constructor;
            Number = number;
            this.name = name;
            CsAppData = appdata;
        }

        /// <summary>
        /// CSUser loads responsibilities through this instance's RawConnection and
        /// ProjectUnitConversions reads its preferences, so both throw NullReferenceException while
        /// it is unset.
        /// </summary>
        public static CSProject CurrentInstance { get; set; }

        /// <summary>
        /// Each builder is created on first access for this project and then returned unchanged
        /// until ClearBuilders drops it.
        /// </summary>
        public ArticleBuilder ArticleBuilder
        {
            get { return articleBuilder ?? (articleBuilder = new ArticleBuilder(this)); }
        }

        public RoomArticleOccurrenceBuilder RoomArticleOccurrenceBuilder
        {
            get { return roomArticleOccurrenceBuilder ?? (roomArticleOccurrenceBuilder = new RoomArticleOccurrenceBuilder(this)); }
        }

        public StandardRoomArticleOccurrenceBuilder StandardRoomArticleOccurrenceBuilder
        {
            get { return standardRoomArticleOccurrenceBuilder ?? (standardRoomArticleOccurrenceBuilder = new StandardRoomArticleOccurrenceBuilder(this)); }
        }

        public cSQLConnection Connection
        {
            get { return CsAppData.Connection; }
        }

        public string Constructor { get; private set; }
        public CsAppData CsAppData { get; private set; }

        public string CurrentFamilySymbolCategories
        {
            get
            {
                // An empty cached value counts as unset, so when neither source yields categories
                // the lookup repeats on every read.
                if (string.IsNullOrEmpty(currentFamilySymbolCategories))
                {
                    // The registry value wins; the revitplugin-family-categories preference is
                    // consulted only when the registry string is empty or missing.
                    var registry = Registry.ReadString(Registry.Key.ArticleCategories);
                    if (string.IsNullOrEmpty(registry))
                    {
                        currentFamilySymbolCategories = CsAppData.GetPreferenceValue("revitplugin-family-categories");
                    }
                    else
                    {
                        currentFamilySymbolCategories = registry;
                    }
                }

                return currentFamilySymbolCategories;
            }
            set { currentFamilySymbolCategories = value; }
        }

        /// <summary>
        /// Per-project registry path, e.g. server srv, database db1 and number P7 give
        /// Software\galteNix\Projects\srv\db1\P7.
        /// </summary>
        public string FullProjectRegistryKey
        {
            get { return string.Format(@"Software\galteNix\Projects\{0}\{1}\{2}", CsAppData.ServerName, CsAppData.DatabaseName, Number); }
        }

        public string DatabaseName
        {
            get { return CsAppData.DatabaseName; }
        }

        public string ServerName
        {
            get { return CsAppData.ServerName; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Number { get; private set; }

        public NpgsqlConnection RawConnection
        {
            // The underlying Npgsql connection on which CSUser and GetDefaultPriority run their
            // commands.
            get { return CsAppData.Connection.Connection; }
        }

        public RoomBuilder RoomBuilder
        {
            get { return roomBuilder ?? (roomBuilder = RoomBuilder.NewInstance(this)); }
        }

        public RoomLevelBuilder RoomLevelBuilder
        {
            get { return roomlevelBuilder ?? (roomlevelBuilder = new RoomLevelBuilder(this)); }
        }

        public StandardRoomBuilder StandardRoomBuilder
        {
            get
            {
                return standardroomBuilder ?? (standardroomBuilder = StandardRoomBuilder.NewInstance(this));
            }
        }

        public IUser CurrentUser { get; set; }
        /// <summary>
        /// Casts CurrentUser, so an IUser that is not a CSUser throws InvalidCastException here.
        /// </summary>
        public CSUser User { get { return (CSUser) CurrentUser; } }


        /// <summary>
        /// Only these three builders are dropped and rebuilt on next access; the room article
        /// occurrence, standard room article occurrence and room level builders keep their
        /// instances.
        /// </summary>
        public void ClearBuilders()
        {
            articleBuilder = null;
            roomBuilder = null;
            standardroomBuilder = null;
        }

        /// <summary>
        /// Resolution order: the default-priority preference, then the priority of the first
        /// article_room_priority row ordered by priority, then a GaltenixException when both give
        /// nothing.
        /// </summary>
        public string GetDefaultPriority()
        {
            var priority = CsAppData.GetPreferenceValue("default-priority");
            if (string.IsNullOrEmpty(priority))
            {
                var command = new NpgsqlCommand("SELECT * FROM article_room_priority ORDER BY priority LIMIT 1", RawConnection);
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        priority = reader["priority"].ToString();
                    }
                }
            }

            if (string.IsNullOrEmpty(priority))
            {
                throw new GaltenixException("No FF&E priorities defined. Please insert at least one priority in the administration.");
            }
            return priority;
        }

        /// <summary>
        /// Makes the next CurrentFamilySymbolCategories read go back to the registry and
        /// preferences, discarding any value set through the setter.
        /// </summary>
        public void ResetCurrentFamilySymbolCategories()
        {
            currentFamilySymbolCategories = null;
        }

        public string GetPreferenceValue(string key)
        {
            return CsAppData.GetPreferenceValue(key);
        }
    }
}
