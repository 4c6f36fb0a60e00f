/*
 * Represents the open project, identified by its number, and passes connection, user and
 * preference access through to the shared BaseAppData. A static CurrentInstance holds the active
 * project, and assigning it clears the legacy item property mapper cache. The project image and
 * the room, room level and room template builders are created on first access and cached on the
 * instance. Per-user project preferences live in the registry under a key built from server,
 * database and project number.
 */
namespace Torvoza.Galtenix.Classes
{
    using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;
    using Desktop.Common;
    using Domain;
    using Domain.Services;
    using Frontend.Infrastructure;
    using Frontend.Infrastructure.Images;
    using global::Infrastructure.Preferences;
    using Frontend.WPF.Icons;
    using Infrastructure;
    using Infrastructure.Extensions;
    using Infrastructure.Notification;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.Syntax;
    using Library;
    using Microsoft.Win32;
    using Torvoza.Galtenix.Library;
    using Torvoza.Galtenix.SQL;
    using System;
    using System.Windows.Media;

    public class ProjectBase : Domain.IProject, IProjectImages, Integration.Concepts.IIfcConnectionStatus
    {
        /// <summary>
        /// Static, so one active project is shared by the whole process.
        /// </summary>
        private static ProjectBase currentProject;

        private RoomMapperBuilder roomBuilder;

        private DbItemBuilder<Domain.RoomLevel> roomlevelBuilder;

        private DbItemBuilder<RoomTemplate> standardroomBuilder;

        private ImageSource projectImage;

        public ProjectBase(string constructor, string number, string name, BaseAppData appData)
        {
            this.Number = number;
            this.Name = name;
            this.AppData = appData;
            this.Constructor = constructor;
            // The item cache's builder factory is bound to this project object.
            this.Cache = new ItemsCache(DbItemMapperFactory.Instance, new DbItemBuilderFactory(new SqlExecuter(), this, DbItemMapperFactory.Instance));
            // The lambda reads AppData.User each time it is invoked, not once at construction.
            this.ClassificationEntriesCache = new UserClassificationEntriesCache(new SqlExecuter(), new GetCurrentUserName(() => this.AppData.User.UserName));
            this.ConnectedToIfcChanged = new WeakEvent();
        }

        public static ProjectBase CurrentInstance
        {
            get
            {
                return currentProject;
            }

            set
            {
                currentProject = value;
                // Runs on every assignment, including null.
                Frontend.Infrastructure.LegacyItemPropertyMapperFactory.ResetCache();
            }
        }

        public BaseAppData AppData { get; private set; }

        public string Name { get; private set; }

        public string Number { get; private set; }

        public ImageSource ProjectImage
        {
            get
            {
                // Whichever image is loaded first, the stored one or the fallback logo, is kept
                // for the lifetime of this instance.
                if (this.projectImage != null)
                {
                    return this.projectImage;
                }

                var o = new SqlExecuter().ExecuteQueryParams("SELECT image_large FROM project WHERE id=?", this.Id).FieldGetObject(1);
                // The column yields DBNull when the project has no stored image, and the
                // application logo is used instead.
                if (!(o is DBNull))
                {
                    this.projectImage = ((byte[])o).ToImageSource();
                }
                else
                {
                    this.projectImage = IconManager.GetImage("common", "GaltenixApplicationLogo32", string.Empty);
                }

                return this.projectImage;
            }
        }

        public string Id
        {
            get
            {
                // The project number doubles as the database id used in queries such as the image
                // lookup.
                return this.Number;
            }
        }

        public cSQLConnection Connection
        {
            get
            {
                return this.AppData.Connection;
            }
        }

        public string DatabaseName
        {
            get
            {
                return this.AppData.DatabaseName;
            }
        }

        public string ServerName
        {
            get
            {
                return this.AppData.ServerName;
            }
        }

        public User CurrentUser
        {
            get
            {
                return this.AppData.User;
            }
        }

        public string RelativeProjectRegistryKey
        {
            get
            {
                // For example, server "srv", database "main" and number "42" give
                // "Projects\srv\main\42".
                return "Projects\\{0}\\{1}\\{2}".FormatWith(this.AppData.ServerName, this.AppData.DatabaseName, this.Number);
            }
        }

        /// <summary>
        /// Same path as RelativeProjectRegistryKey under Software\galteNix. It is used below the
        /// HKEY_CURRENT_USER hive.
        /// </summary>
        public string FullProjectRegistryKey
        {
            get
            {
                return "Software\\galteNix\\Projects\\{0}\\{1}\\{2}".FormatWith(this.AppData.ServerName, this.AppData.DatabaseName, this.Number);
            }
        }

        public string Constructor { get; private set; }

        public WeakEvent ConnectedToIfcChanged { get; set; }

        public bool ConnectedToIfc { get; set; }

        public ItemsCache Cache { get; }

        public UserClassificationEntriesCache ClassificationEntriesCache { get; }

        public RoomMapperBuilder RoomBuilder
        {
            get
            {
                // These builders are created against CurrentInstance, not against this object.
                return this.roomBuilder ?? (this.roomBuilder = new RoomMapperBuilder(DbItemMapperManager.GetInstance<Domain.Room>(), new SqlExecuter(), CurrentInstance));
            }
        }

        public DbItemBuilder<Domain.RoomLevel> RoomLevelBuilder
        {
            get
            {
                return this.roomlevelBuilder ?? (this.roomlevelBuilder = new DbItemBuilderFactory(new SqlExecuter(), project: CurrentInstance, mapperFactory: DbItemMapperFactory.Instance).Get<Domain.RoomLevel>());
            }
        }

        public DbItemBuilder<RoomTemplate> StandardRoomBuilder
        {
            get
            {
                return this.standardroomBuilder ?? (this.standardroomBuilder = new DbItemBuilderFactory(new SqlExecuter(), project: CurrentInstance, mapperFactory: DbItemMapperFactory.Instance).Get<RoomTemplate>());
            }
        }

        /// <summary>
        /// Only the room and room template builders are reset and rebuilt on next access. The room
        /// level builder keeps its cached value.
        /// </summary>
        public void ClearBuilders()
        {
            this.roomBuilder = null;
            this.standardroomBuilder = null;
        }

        public string GetPreferenceValue(string key)
        {
            return this.AppData.GetPreferenceValue(key);
        }

        public void WriteRegistryProjectPreference(string key, string value)
        {
            // Registry.SetValue creates the key if needed and stores the value as a string.
            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\" + this.FullProjectRegistryKey, key, value);
        }

        /// <summary>
        /// Microsoft.Win32.Registry.GetValue returns null when the key does not exist and the default when only the
        /// value is missing. Both cases give defaultValue here.
        /// </summary>
        public string ReadRegistryProjectPreference(string key, string defaultValue = "")
        {
            object value = Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\" + this.FullProjectRegistryKey, key, defaultValue);
            if (value == null)
            {
                return defaultValue;
            }

            // Non-string registry values are returned through ToString.
            return value.ToString();
        }

        public string GetDefaultPriority()
        {
            // The database preference wins. Failing that, the first row of article_room_priority
            // ordered by priority is used. If neither yields a value, the method throws.
            string prio = this.AppData.GetDatabasePreference("default-priority", string.Empty).ToString();
            if (string.IsNullOrEmpty(prio))
            {
                var query = CSQLQuery.ExecuteQuery("SELECT * FROM article_room_priority ORDER BY priority LIMIT 1");
                if (query.Success && query.RowCount > 0)
                {
                    prio = query.FieldGetStringByName("priority").Trim();
                }
            }

            if (string.IsNullOrEmpty(prio))
            {
                throw new Infrastructure.GaltenixException("No Item priorities defined. Please insert at least one priority in the administration.");
            }

            // Trimmed again because a value taken from the preference was not trimmed earlier.
            return prio.Trim();
        }

        public string GetDefaultOwner()
        {
            // Returns an empty string when the preference is unset.
            return this.AppData.GetDatabasePreference("default-owner", string.Empty).ToString();
        }
    }
}
