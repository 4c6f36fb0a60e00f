/*
 * Declares an abstract ISyncResult base whose subclasses must supply the result type, the sync
 * direction, and the external and database attribute definitions the result concerns.
 */
using System;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public abstract class SyncResultCollectorBase : ISyncResult
    {
        public abstract SyncResultType Type { get; }
        public abstract AttributeConfigurationElementDirection DirectionOfSyncOperation { get; }
        public abstract IExternalAttributeDefinition ExternalConfigurationAttribute { get; }
        public abstract DbAttributeDefinition DbConfigurationAttribute { get; }
    }
}
