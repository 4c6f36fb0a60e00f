/*
 * Synchronises Revit spatial elements with database items that carry parameters and permission
 * checks. Revit SpatialElements are wrapped as RevitSpatialElement and handed to the base Match.
 * Save and CheckIfItemIsEditable are the hooks this class supplies to persist and guard items, and
 * Save picks a persister by the item's runtime type.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Galtenix.UnitConversion;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Desktop;
using Domain;
using Frontend.Infrastructure;
using Torvoza.Galtenix.Classes;
using RoomLevel = Domain.RoomLevel;
using Domain.Services;
using Infrastructure.ORM;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    public class RevitSpatialElementSyncManager<TSpatialDbItem> : RevitSyncManager<RevitSpatialElement, TSpatialDbItem>
        where TSpatialDbItem : IParametricItem, IPermissionCheck
    {
        public RevitSpatialElementSyncManager(IAttributeConfiguration config) : base(config)
        {
            // The room number is set up as the single preserved external attribute, and it is
            // marked as not read-only.
            PreservedExternalAttributes = new[] { new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NUMBER, BuiltInParameterGroup.PG_IDENTITY_DATA, false) };
        }

        public SyncMatchResult<RevitSpatialElement, TSpatialDbItem> SyncMatch(IEnumerable<TSpatialDbItem> galtenixItems, IEnumerable<SpatialElement> spatialElements, IRevitCommandData data, bool oneToMany = false)
        {
            // A null spatialElements argument is treated as no elements. The Select is lazy, so
            // the wrappers are only created when Match enumerates them.
            IEnumerable<RevitSpatialElement> elements = new List<RevitSpatialElement>();
            if (spatialElements != null)
            {
                elements = spatialElements.Select(elem => new RevitSpatialElement(elem));
            }
            return Match(galtenixItems, elements, oneToMany);
        }

        public override void ClearValues(TSpatialDbItem galtenixItem)
        {
            // Clears every configured attribute except those bound to a ModelNameAttribute;
            // ClearAllValues below clears those as well.
            base.ClearValues(galtenixItem, this.Configuration.Elements.Where(e => !(e.ExternalAttributeDefinition is ModelNameAttribute)));
        }

        protected override bool Save(TSpatialDbItem item)
        {
            // Items that are none of Room, RoomLevel or RoomTemplate are not saved, and the method
            // reports false.
            global::Domain.Room room = item as global::Domain.Room;
            if (room != null)
            {
                return new DbItemPersister<global::Domain.Room>().Save(room);
            }
            RoomLevel roomLevel = item as RoomLevel;
            if (roomLevel != null)
            {
                return new DbItemPersister<RoomLevel>().Save(roomLevel);
            }
            RoomTemplate roomTemplate = item as RoomTemplate;
            if (roomTemplate != null)
            {
                return new DbItemPersister<RoomTemplate>().Save(roomTemplate);
            }
            return false;
        }

        protected override void CheckIfItemIsEditable(TSpatialDbItem item, string errorMessageIfNot)
        {
            // Editability is judged against the user of the current project instance, and a
            // read-only item aborts with the given message.
            if (item.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser))
            {
                throw new GaltenixException(errorMessageIfNot);
            }
        }

        public void ClearAllValues(TSpatialDbItem galtenixItem)
        {
            base.ClearValues(galtenixItem, Configuration.Elements);
        }

    }
}
