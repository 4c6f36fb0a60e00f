namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Classes.Item;
    using Integration.Concepts.Model;
    using Infrastructure.ORM;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IExternalItem = Integration.Concepts.Model.IExternalItem;
    using DbFilter = Infrastructure.ORM.DbFilter;

    /// <summary>
    /// Represents rooms, which are matching based on configured criteria.
    /// </summary>
    /// <typeparam name="TExternalInstance">Type of element on the third part instance</typeparam>
    /// <typeparam name="TExternalRoom">Type of room used in matching on the third part instance model (all model if there are no categories defined)</typeparam>
    /// <remarks>It seems that we are able to load occurrences only within rooms, so that's why this cache is making sense</remarks>
    public abstract class MatchedRoomsCache<TExternalInstance, TExternalRoom>
        where TExternalInstance : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {
        /// <summary>
        /// Both lists are kept as IList so the subclasses can enumerate them repeatedly without
        /// re-running a lazy query; the Rebuild overloads replace them wholesale.
        /// </summary>
        private IList<Room> roomsInDb;
        private IList<TExternalRoom> roomsInModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="MatchedRoomsCache{TExternalInstance, TExternalRoom}"/> class and fills
        /// available rooms in other parameters
        /// </summary>
        /// <param name="roomsInModel">Rooms taken from external application (when there aren't any categories for rooms configured)</param>
        /// <param name="roomsInDb">Rooms that are taken from DB</param>
        protected MatchedRoomsCache(IEnumerable<TExternalRoom> roomsInModel, IEnumerable<Room> roomsInDb, IAttributeConfigurationPersisted roomMatchConfig)
        {
            // All three arguments are checked here, so the fields and RoomsMatchingConfig are
            // never null after construction. The Rebuild overloads do not repeat these checks.
            if (roomsInModel == null)
            {
                throw new ArgumentNullException("roomsInModel");
            }

            if (roomsInDb == null)
            {
                throw new ArgumentNullException("roomsInDb");
            }

            if (roomMatchConfig == null)
            {
                throw new ArgumentNullException("roomMatchConfig");
            }

            // An argument that is already an IList is stored as is, not copied, so later changes
            // the caller makes to it show up in this cache. Any other sequence is materialised
            // once, here.
            this.roomsInDb = roomsInDb as IList<Room> ?? roomsInDb.ToList();
            this.roomsInModel = roomsInModel as IList<TExternalRoom> ?? roomsInModel.ToList();
            this.RoomsMatchingConfig = roomMatchConfig;
        }

        /// <summary>
        /// Gets the room matching configuration
        /// </summary>
        /// <value>Configuration used to match rooms</value>
        protected IAttributeConfigurationPersisted RoomsMatchingConfig { get; private set; }

        /// <summary>
        /// Gets the Galtenix rooms that were gathered
        /// </summary>
        /// <returns>Galtenix rooms from audit db</returns>
        protected IEnumerable<Room> RoomsInDatabase
        {
            get
            {
                return this.roomsInDb;
            }
        }

        /// <summary>
        /// Gets the rooms in third part model that were gathered (maybe through pre-filtering based on configured room categories)
        /// </summary>
        /// <returns>Rooms from third part model</returns>
        protected IEnumerable<TExternalRoom> RoomsInModel
        {
            get
            {
                return this.roomsInModel;
            }
        }

        /// <summary>
        /// Load the content of the matching rooms, with occurrences and all matching instances within it
        /// </summary>
        /// <param name="instancesConfig">Instance matching config</param>
        /// <param name="occurrencesInRoomProvider">Provider for occurrence in rooms</param>
        /// <param name="instancesInRoomProvider">Instances in room provider</param>
        /// <returns>Loaded rooms within <see cref="MatchedRoomContent{T, R}"/> structure</returns>
        public abstract IEnumerable<MatchedRoomContent<TExternalInstance, TExternalRoom>> LoadContent(
            IAttributeConfigurationPersisted instancesConfig,
            OccurrencesInRoomProvider occurrencesInRoomProvider,
            IDependentModelItemsProvider<TExternalInstance, TExternalRoom> instancesInRoomProvider);

        /// <summary>
        /// Reinitialize the room cache with a new room configuration
        /// </summary>
        /// <param name="roomConfig">New room configuration</param>
        /// <returns>Itself, but reprepopulated</returns>
        public MatchedRoomsCache<TExternalInstance, TExternalRoom> Rebuild(AttributeConfiguration roomConfig)
        {
            // Only the configuration is swapped; the cached room lists stay as they are. A null
            // roomConfig is accepted here, unlike in the constructor.
            this.RoomsMatchingConfig = roomConfig;

            return this;
        }

        /// <summary>
        /// Reinitialize the room cache with a new room configuration
        /// </summary>
        /// <param name="roomConfig">New room configuration</param>
        /// <param name="roomsInModelProvider">New rooms in model provider</param>
        /// <returns>Itself, but reprepopulated</returns>
        public MatchedRoomsCache<TExternalInstance, TExternalRoom> Rebuild(AttributeConfiguration roomConfig, IModelItemsProvider<TExternalRoom> roomsInModelProvider)
        {
            // The model rooms are re-read from the provider and materialised before the
            // configuration changes. If GetModelItems throws, the old rooms and the old
            // configuration are both kept.
            this.roomsInModel = roomsInModelProvider.GetModelItems().ToList();

            return Rebuild(roomConfig);
        }

        /// <summary>
        /// Reinitialize the room cache with a new room configuration
        /// </summary>
        /// <param name="roomConfig">New room configuration</param>
        /// <param name="roomDbBuilder">Room DB builder based on selected building</param>
        /// <param name="roomDbFilter">Room filters</param>
        /// <returns>Itself, but reprepopulated</returns>
        /// <requires exp="roomDbBuilder != null"></requires>
        public MatchedRoomsCache<TExternalInstance, TExternalRoom> Rebuild(AttributeConfiguration roomConfig, RoomBuilder roomDbBuilder, DbFilter roomDbFilter)
        {
            // The configuration is assigned before the database query, so if GetItems throws, the
            // new configuration is left paired with the old database rooms.
            this.RoomsMatchingConfig = roomConfig;

            // The key attribute named by roomConfig is added to the builder's defaults so that
            // matching can read it on every loaded room. Union drops it when it is already among
            // the defaults.
            var dbAttributesToLoad = roomDbBuilder.GetDefaultAttributeDefinitions()
                .Union(new[] { roomConfig.GaltenixAttributeKeyDefinition }).ToList();

            this.roomsInDb = roomDbBuilder.GetItems(dbAttributesToLoad, roomDbFilter).ToList();

            // RoomsMatchingConfig is already set above, so this call only returns the same
            // instance for chaining.
            return Rebuild(roomConfig);
        }
    }
}
