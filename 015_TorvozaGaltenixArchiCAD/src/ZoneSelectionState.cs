/*
 * Tracks which ArchiCAD zones are selected and publishes them to the mediator's ExternalSelection.
 * When exactly one new zone is selected, it looks up the room linked to it through the current
 * room configuration and sets a Linked or NotLinked entry. When the selection changes to any other
 * count, it removes zone entries. selectedZoneGuids caches the last set seen, so a repeated
 * notification with the same guids does nothing. Reset and UpdateZoneSelectionOnLogin clear the
 * cache to force reprocessing.
 */
using Torvoza.Galtenix.Addins;
using Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using AddIns;
using Torvoza.Galtenix.Classes;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.Infrastructure.DI;
using Ninject;
using AddIns.Frontend.WPF;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Torvoza.Galtenix.ArchiCAD.Classes;
using LinkedItemStates = Integration.Concepts.LinkedItemStates;
using Room = Domain.Room;

namespace Torvoza.Galtenix.ArchiCAD
{
	public class ZoneSelectionState : IAmZoneSelectionState
	{
		private readonly Mediator scope;
		private readonly IRoomConfigProvider roomConfigProvider;
		private readonly ICanGetZoneLinkInfo zoneLinkInfoProvider;

		private readonly ICanGetSelectedZones getSelectedZonesMethod;

		//cached values for performance
		private readonly IList<string> selectedZoneGuids;

		public ZoneSelectionState(Mediator scope, IRoomConfigProvider roomConfigProvider, ICanGetZoneLinkInfo zoneLinkInfoProvider, ICanGetSelectedZones getSelectedZonesMethod)
		{
			this.scope = scope;
			this.roomConfigProvider = roomConfigProvider;
			this.zoneLinkInfoProvider = zoneLinkInfoProvider;
			this.getSelectedZonesMethod = getSelectedZonesMethod;
			selectedZoneGuids = new List<string>();
		}

		public void Reset()
		{
			selectedZoneGuids.Clear();
		}

		public void UpdateZoneSelection(IEnumerable<string> zoneGuids)
		{
			// Materialized once because it is counted and enumerated several times below.
			zoneGuids = zoneGuids.AsList();
			
			// An equal count with every guid already cached means unchanged: a cache of {a} with
			// input {a} returns here, but input {a, b} does not.
			if (selectedZoneGuids.Count == zoneGuids.Count()
				&& zoneGuids.All(guid => selectedZoneGuids.Contains(guid)))
			{
				return; //guid has not changed
			}
			// For zero or several zones, the cache is replaced and zone entries are cleared only
			// when the cache held something. With an empty cache, nothing is stored or cleared.
			if (zoneGuids.Count() != 1) //only one zone in the list processed currently
			{
				if (selectedZoneGuids.Any())
				{
					selectedZoneGuids.Clear();
					selectedZoneGuids.AddRangeUnique(zoneGuids);
					ClearZoneSelection();
				}
				return;
			}
			var zoneGuid = zoneGuids.Single(); //there can be only one!

			// The cache is updated before the configuration checks, so an incomplete configuration
			// still marks this zone as handled and leaves ExternalSelection unchanged.
			selectedZoneGuids.Clear();
			selectedZoneGuids.Add(zoneGuid);

			var config = roomConfigProvider.GetCurrentConfig();
			if (config.KeyAttributeDefinition?.GaltenixAttributeDefinition == null || config.KeyAttributeDefinition.ExternalAttributeDefinition == null || config.GaltenixAttributeKeyDefinition == null)
			{
				return;
			}

			var parameterIdOnZone = config.KeyAttributeDefinition.ExternalAttributeDefinition.StringId; //the Key attribute on the Room as defined by the currently selected config

			var zoneLinkInfo = zoneLinkInfoProvider.GetZoneLinkInfo(zoneGuid, parameterIdOnZone); //get Name and value of key parameter
			var parameterOnZone = Container.NinjectInstance.Kernel.Get<ReadZoneParameterValues>().GetParameterValues(zoneGuid, new[] { parameterIdOnZone }).FirstOrDefault(); //Have to request parameter every time since user can change config after opening this
			// Rebuilt so that name and editability come from the link info while the key flag and
			// value come from the fresh parameter read.
			zoneLinkInfo = new ACElementInfo { Guid = zoneGuid, IsEditable = zoneLinkInfo.IsEditable, IsKeyParamDefined = parameterOnZone.IsDefined, Name = zoneLinkInfo.Name, KeyParamValue = parameterOnZone.Value };

			var linker = new Integration.Concepts.GetLinkedDbItem<AcZoneItem, Room>(config, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.RoomBuilder);

			AcZoneItem zone = new AcZoneItem(zoneLinkInfo);
			var linkRoom = zoneLinkInfo.IsKeyParamDefined && !string.IsNullOrEmpty(zoneLinkInfo.KeyParamValue) ? linker.GetLinkedItem(zone) : null; //only attempt linking if the element is linkable at all

			// If a linked room is found, the entry is Linked and carries that room; otherwise it
			// is NotLinked with no database item. Either way the zone is the external element.
			var selection = new ExternalSelection(linkRoom != null
				? new LinkedItemBase<AcZoneItem, Room> { State = LinkedItemStates.Linked, GaltenixItem = linkRoom, ExternalElement = zone }
				: new LinkedItemBase<AcZoneItem, Room> { State = LinkedItemStates.NotLinked, GaltenixItem = null, ExternalElement = zone });

			scope.For<ExternalSelection>().Selection.Set(selection);
		}

		public void UpdateZoneSelectionOnLogin()
		{
			// The cache is cleared first so that the current selection is processed even if it
			// matches the stale cache.
			var zoneInfos = getSelectedZonesMethod.GetSelectedZones(); //can be more then one
			selectedZoneGuids.Clear();
			this.UpdateZoneSelection(zoneInfos.Select(x => x.Guid));
		}

		private void ClearZoneSelection()
		{
			// Only entries whose ExternalElement is an AcZoneItem are removed; other selected
			// items stay.
			var selection = scope.For<ExternalSelection>().Selection.Get();
			var zoneSelection = selection.Where(x => x.Item.ExternalElement is AcZoneItem);
			scope.For<ExternalSelection>().Selection.Set(selection.Except(zoneSelection));
		}
	}
}
