/*
 * Syncs Room items with IFC spaces read from the store. Create builds a SyncManager from the
 * configuration and turns each EDM attribute definition into an attribute to load (its string id
 * and EDMI select). Those attributes go to an IfcSpacesProvider. The constructor is protected, so
 * Create is the way in from outside. Loaded spaces are wrapped as IfcSpaceOrRoom and cached until
 * OnDataSourceChanged clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.IFC.EDM;
using Integration.IFC.Model;
using Infrastructure.Extensions;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Room
{
    public class EdmIfcRoomHandler : EdmIfcObjectHandler<Domain.Room, IExternalRoom>
    {
        private readonly ICanGetIfcObject<IfcSpace> externalRoomsStore;

        /// <summary>
        /// Null means not loaded yet or invalidated; any non-null list, even an empty one, is
        /// reused.
        /// </summary>
        private IList<IfcSpaceOrRoom> cachedResult;

        protected EdmIfcRoomHandler(IAttributeConfiguration configuration, Concepts.SyncManager<IExternalRoom, Domain.Room> syncManager,
            ICanGetIfcObject<IfcSpace> externalRoomsStore) : base(configuration, syncManager, false)
        {
            this.externalRoomsStore = externalRoomsStore;
        }

        public static EdmIfcRoomHandler Create(IAttributeConfiguration config, Func<IIfcObjectStore> getStore)
        {

            var manager = new Concepts.SyncManager<IExternalRoom, Domain.Room>(config);

            // OfType skips attribute definitions of other kinds, so only EDM ones are requested;
            // the sequence is lazy.
            var attributesToLoad =
                config.Elements.Select(x => x.ExternalAttributeDefinition)
                       .OfType<EdmExternalAttributeDefinition>()
                       .Select(att => new IFC.Configuration.IfcAttributeToLoad()
                                          {
                                              Key = att.StringId,
                                              Value = att.GetEdmiSelect()
                                          });

            var provider = new IfcSpacesProvider(
                () => getStore(), attributesToLoad);

            return new EdmIfcRoomHandler(config, manager, provider);
        }

        public override void OnDataSourceChanged()
        {
            // The next GetExternalItems call reloads from the store.
            cachedResult = null;
        }

        /// <summary>
        /// Loaded once per handler and then cached until the data source changes.
        /// </summary>
        public override IEnumerable<IExternalRoom> GetExternalItems()
        {
            // The ?? keeps an existing list; otherwise a new list is loaded and stored within the
            // same expression.
            return (cachedResult = 
                cachedResult ??
                this.externalRoomsStore.GetFromStore().Select(x => new IfcSpaceOrRoom(x)).ToList());
        }
    }
}
