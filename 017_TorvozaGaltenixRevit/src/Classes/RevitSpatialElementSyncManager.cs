using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Classes.Item;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Revit spatial element synchoronization manger. Used to sync extrenal storage for classes
    /// derived from Abstract Spatial Element
    /// </summary>
    public class RevitSpatialElementSyncManager : RevitSyncManager<RevitSpatialElement>
    {
        public RevitSpatialElementSyncManager(AttributeConfiguration config, bool reloadZones)
            : base(config)
        {
            // When requested, zone values are reloaded for every configured zone attribute before
            // syncing, so later matches see current zones.
            if (reloadZones)
            {
                var zonedDefs = config.Elements.Where(e => (e.GaltenixAttributeDefinition is RoomZoneAttributeDefinition)).Select(e => e.GaltenixAttributeDefinition);
                // The cast assumes every zone attribute definition holds a
                // ZoneValueAttributeDefinition; any other kind throws here.
                zonedDefs.Cast<RoomZoneAttributeDefinition>().ForEach(def => ((ZoneValueAttributeDefinition)def.ValueAttributeDefinition).ReloadZones());
            }
        }

        public RevitSyncMatchResult<RevitSpatialElement> SyncMatch(IEnumerable<DbItem> galtenixItems, IEnumerable<SpatialElement> spatialElements, IRevitCommandData data, bool oneToMany = false)
        {
            IEnumerable<RevitSpatialElement> elems = new List<RevitSpatialElement>();
            // A null element list is treated as empty, so all galteNix items end up unmatched
            // instead of throwing.
            if(spatialElements != null)
                elems = spatialElements.Select(elem => new RevitSpatialElement(elem,data));

            return base.SyncMatch(galtenixItems, elems, oneToMany);
        }

        public override void ClearValues(DbItem galtenixItem)
        {
            // The model name attribute is skipped here so clearing values keeps the link to the
            // model; ClearAllValues clears it too.
            base.ClearValues(galtenixItem, Configuration.Elements.Where(e => !(e.ExternalAttributeDefinition is RevitModelNameAttribute)));
        }

        public void ClearAllValues(DbItem galtenixItem)
        {
            base.ClearValues(galtenixItem, Configuration.Elements);
        }
    }
}
