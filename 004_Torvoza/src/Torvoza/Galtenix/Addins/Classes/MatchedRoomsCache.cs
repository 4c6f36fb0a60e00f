/*
 * Caches the rooms from the model and the rooms from the database, together with the attribute
 * configuration used to match them. Derived classes turn this cache into per-room synchronization
 * content by implementing LoadContent. The constructor rejects null arguments and copies both room
 * sequences into lists. The Rebuild overloads always replace the configuration and can also reload
 * the model rooms from a provider or the database rooms from a RoomBuilder. Each overload returns
 * the same instance, so calls can be chained. MatchedRoomContent bundles one linked room with the
 * instances and occurrences found in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts.Model;
using Room = Torvoza.Galtenix.Classes.Item.Room;

namespace Torvoza.Galtenix.Addins.Classes {
    /// <summary>
    /// Rebuildable cache with a content matched to database rooms from Galtenix
    /// </summary>
    /// <example>
    /// Usage is a bit of <b>arcane</b> because of many generic types and many optional cache construction steps
    /// </example>
    public abstract class MatchedRoomsCache<TExternalInstance, TExternalRoom> where TExternalInstance : class, IExternalItem
                                                                              where TExternalRoom : class, IExternalItem {
        #region ctor
        protected MatchedRoomsCache(IEnumerable<TExternalRoom> roomsInModel,
                                          IEnumerable<Room> roomsInDb,
                                          AttributeConfiguration roomMatchConfig) {
            // All three arguments are required; a null one fails at construction instead of during
            // a later load.
            if (roomsInModel == null) {
                throw new ArgumentNullException("roomsInModel");
            }
            if (roomsInDb == null) {
                throw new ArgumentNullException("roomsInDb");
            }
            if (roomMatchConfig == null) {
                throw new ArgumentNullException("roomMatchConfig");
            }

            // Inputs that are already lists are kept as they are; any other sequence is
            // materialized once, so later reads never re-run the source query.
            this.roomsInDb = roomsInDb as IList<Room> ?? roomsInDb.ToList();
            this.roomsInModel = roomsInModel as IList<TExternalRoom> ?? roomsInModel.ToList();
            RoomsMatchingConfig = roomMatchConfig;
        }
        #endregion

        #region loading logic
        /// <summary>
        /// Extracts matched amounts of data that consumption functions would feed 
        /// to SyncManager.RunSynchronization() unless it wouldn't be too expensive to be loaded again every time.
        /// </summary>
        public abstract IEnumerable<MatchedRoomContent<TExternalInstance, TExternalRoom>> LoadContent(AttributeConfiguration instancesConfig,
            OccurrencesInRoomProvider occurrencesInRoomProvider, IDependentModelItemsProvider<TExternalInstance, TExternalRoom> instancesInRoomProvider);

        #endregion

        #region setting parameters
        /// <summary>
        /// This overload swaps only the matching configuration and keeps both cached room lists as
        /// they are.
        /// </summary>
        public MatchedRoomsCache<TExternalInstance, TExternalRoom> Rebuild(AttributeConfiguration roomConfig) {
            RoomsMatchingConfig = roomConfig;
            return this;
        }

        public MatchedRoomsCache<TExternalInstance, TExternalRoom> Rebuild(AttributeConfiguration roomConfig,
                                                                                 IModelItemsProvider<TExternalRoom> roomsInModelProvider) {
            // The provider is read immediately and copied into a list, so later changes in the
            // model are not seen until the next Rebuild.
            roomsInModel = roomsInModelProvider.GetModelItems().ToList();
           return Rebuild(roomConfig);
        }

        public MatchedRoomsCache<TExternalInstance, TExternalRoom> Rebuild(AttributeConfiguration roomConfig, RoomBuilder roomDbBuilder, DbFilter roomDbFilter) {
            RoomsMatchingConfig = roomConfig;

            // The columns loaded are the builder's default attribute definitions plus the
            // configuration's Galtenix key definition. This ensures that every loaded room carries
            // the key used for matching. Union drops the key if it is already among the defaults.
            var roomsInDbColumns = roomDbBuilder.GetDefaultAttributeDefinitions().Union(new[] { roomConfig.GaltenixAttributeKeyDefinition }).ToList();
            roomsInDb = roomDbBuilder.GetItems(roomsInDbColumns, roomDbFilter).ToList();

            // This delegates to the single-argument overload, which sets the same configuration
            // again and returns this instance.
            return Rebuild(roomConfig);
        }
        #endregion

        #region properties
        /// <summary>
        /// The private setter means the configuration changes only through the constructor or the
        /// Rebuild overloads.
        /// </summary>
        protected AttributeConfiguration RoomsMatchingConfig { get; private set; }

        /// <summary>
        /// The cached list is exposed as IEnumerable so that derived classes can read it but have
        /// no list methods to change it.
        /// </summary>
        protected IEnumerable<Room> RoomsInDatabase { get {
            return roomsInDb;
        } }

        protected IEnumerable<TExternalRoom> RoomsInModel {
            get {
                return roomsInModel;
            }
        }
        #endregion

        #region private
        private IList<Room> roomsInDb;
        private IList<TExternalRoom> roomsInModel;
        #endregion
    }

    /// <summary>
    /// Encapsulation of all the relevant information for the SyncManager to run the synchronization in one matched room. 
    /// </summary>
    public class MatchedRoomContent<TExternalInstance, TExternalRoom> where TExternalInstance : class, IExternalItem
                                                                      where TExternalRoom : class, IExternalItem {
        /// <summary>
        /// These are plain settable properties with no validation, so each one stays null until a
        /// caller assigns it.
        /// </summary>
        public LinkedItemBase<TExternalRoom, AbstractRoom> LinkedRoom { get; set; }
        public IEnumerable<TExternalInstance> InstancesInRoom { get; set; }
        public IEnumerable<RoomArticleOccurrence> OccurrencesInRoom { get; set; }
    }

}
