/*
 * Exposes IFC spaces as external rooms for syncing with domain rooms, and computes space counts
 * and areas for room levels and room groups. The space list is loaded once from the object store
 * and cached. OnDataSourceChanged clears it, so the next GetExternalItems call reloads. The area
 * queries look up the configuration element whose domain attribute is actual_sqm and pass its
 * external attribute, together with the rooms, to SpaceDataCounter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.Rooms;
using Infrastructure.Preferences;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Desktop;
using Ifc.Base;

namespace Integration.Ifc.Room
{
	public class IfcRoomHandler : IfcObjectHandler<Domain.Room, IExternalRoom>, IExternalRoomHandler
	{
		readonly Func<IIfcObjectStore> store;
		readonly IfcExternalRoomAttributeManager externalAttributeManager;
		readonly object loadLock = new object();
		readonly SpaceDataCounter spaceDataCounter;
		/// <summary>
		/// Cached rooms; null means they are not yet loaded or the cache has been cleared.
		/// </summary>
		List<IfcRoom> externalItems;

		public IfcRoomHandler(IExternalDataSourceExceptionHandler exceptionHandler, IIfcConfigurationProvider configurationProvider, Func<IIfcObjectStore> store, IUserPreferenceService preferenceService, IUnitPreferences unitPreferences,
			IUserPermission userPermission, ISqlExecuter executer, IfcExternalRoomAttributeManager externalAttributeManager, IMessageBoxService messageBoxService, IRoomLevelService roomLevelService)
			: base(exceptionHandler, configurationProvider.GetRoomConfiguration(), new Desktop.SyncManager<IExternalRoom, Domain.Room>(configurationProvider.GetRoomConfiguration(), userPermission, executer, messageBoxService), false)
		{
			this.store = store;
			this.externalAttributeManager = externalAttributeManager;
			spaceDataCounter = new SpaceDataCounter(preferenceService, unitPreferences, roomLevelService);
		}

		public override IExternalAttributeManager ExternalAttributeManager
		{
			get { return externalAttributeManager; }
		}

		public override IEnumerable<IExternalRoom> GetExternalItems()
		{
			try
			{
				// Double-checked locking: the outer check skips the lock once the list is loaded.
				// The inner check stops two threads that both saw null from loading twice.
				if (externalItems == null)
				{
					lock (loadLock)
					{
						if (externalItems == null)
						{
							externalItems = store().GetAll<global::Ifc.Base.IfcClasses.IfcSpace>().Select(x => new IfcRoom(x)).ToList();
						}
					}
				}

				return externalItems;
			}
			catch (Exception e)
			{
				// Load failures go to the exception handler and an empty list is returned. The
				// cache stays null, so the next call tries again.
				ExceptionHandler.HandleException(e);

				return new List<IExternalRoom>();
			}
		}

		public IEnumerable<IExternalSpatialStructure> GetSpatialStructure()
		{
			// Each IfcProject becomes its own spatial structure root. This call reads the store
			// directly and does not use the room cache.
			return store().GetAll<global::Ifc.Base.IfcClasses.IfcProject>().Select(x => new IfcSpatialStructure(new[] { x }));
		}

        public IEnumerable<RoomLevelQueryResult> GetSpaceCountAndAreaForRoomsInRoomLevels(IEnumerable<RoomLevel> roomLevels)
        {
            // Although named areaAttribute, this is the external definition of the key element. If
            // none is configured, the method returns no results.
            var areaAttribute = AttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition;
            if (areaAttribute == null)
            {
                return new List<RoomLevelQueryResult>();    
            }

            var designedAreaStringId = "actual_sqm";
            // The lookup matches actual_sqm ignoring case. It gives null when no element maps that
            // attribute, and that null is passed on to the counter.
            var externalAreaAttribute = AttributeConfiguration.Elements.Where(x => x.GaltenixAttributeDefinition != null && x.GaltenixAttributeDefinition.StringId.Equals(designedAreaStringId, StringComparison.OrdinalIgnoreCase)).Select(x => x.ExternalAttributeDefinition).FirstOrDefault();

            IList <IExternalRoom> rooms = GetExternalItems().ToList();

            return spaceDataCounter.GetSpaceCountAndAreaForRoomsInRoomLevels(roomLevels, areaAttribute, externalAreaAttribute, rooms);
		}

	    public Integration.Concepts.ExternalDataSources.Rooms.RoomGroupQueryResult GetSpaceCountAndAreaForRoomsInRoomGroup(RoomGroup roomGroup, IEnumerable<Domain.Room> roomsInGroup)
	    {
            var designedAreaStringId = "actual_sqm";
            var externalAreaAttribute = AttributeConfiguration.Elements.Where(x => x.GaltenixAttributeDefinition != null && x.GaltenixAttributeDefinition.StringId.Equals(designedAreaStringId, StringComparison.OrdinalIgnoreCase)).Select(x => x.ExternalAttributeDefinition).FirstOrDefault();
            // Only rooms that the match result links count here, each through its single
            // ExternalElement.
            IEnumerable<IExternalRoom> spaces = GetMatchResult(roomsInGroup).Linked.Select(linked => linked.ExternalElement).ToList();

	        return spaceDataCounter.GetSpaceCountAndAreaForRoomsInRoomGroup(roomGroup, externalAreaAttribute, spaces);
	    }

	    public override void OnDataSourceChanged()
		{
			externalItems = null;
		}
	}
}
