/*
 * Supplies the model's zones by forwarding to the callback handler. It passes the zone selection
 * option and the attribute used as the zone key, both fixed at construction. Nothing is cached, so
 * each call asks the handler again.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class ModelRoomsProvider : IModelItemsProvider<AcZoneItem>
    {
        private readonly ACCallbackHandler callbackHandler;
        private readonly GetZoneOption zoneSelection;
        private readonly IExternalAttributeDefinition zoneKeyAttribute;

        public ModelRoomsProvider(
            ACCallbackHandler callbackHandler,
            GetZoneOption zoneSelection,
            IExternalAttributeDefinition zoneKeyAttribute)
        {
            this.callbackHandler = callbackHandler;
            this.zoneSelection = zoneSelection;
            this.zoneKeyAttribute = zoneKeyAttribute;
        }

        public IEnumerable<AcZoneItem> GetModelItems()
        {
            // The handler's result is passed through unchanged; any filtering by selection happens
            // there.
            return callbackHandler.GetZones(zoneSelection, zoneKeyAttribute);
        }
    }

}
