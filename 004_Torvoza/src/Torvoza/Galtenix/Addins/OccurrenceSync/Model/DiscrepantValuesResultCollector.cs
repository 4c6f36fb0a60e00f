/*
 * Records one sync result for an attribute whose values differed, with direction ToGaltenix, and
 * carries both the database attribute and the external attribute involved. The note builder picks
 * these collectors out by their DifferentValues type and uses ExternalConfigurationAttribute as a
 * note column.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class DiscrepantValuesResultCollector : SyncResultCollectorBase
    {
        private readonly IExternalAttributeDefinition externalAttribute;
        private readonly DbAttributeDefinition dbAttribute;

        public DiscrepantValuesResultCollector(DbAttributeDefinition dbAttribute,
            IExternalAttributeDefinition externalAttribute)
        {
            this.dbAttribute = dbAttribute;
            this.externalAttribute = externalAttribute;
        }
        public override SyncResultType Type
        {
            get { return SyncResultType.DifferentValues; }
        }

        public override AttributeConfigurationElementDirection DirectionOfSyncOperation
        {
            get { return AttributeConfigurationElementDirection.ToGaltenix; }
        }

        /// <summary>
        /// The note builder deduplicates collectors by this attribute's StringId.
        /// </summary>
        public override IExternalAttributeDefinition ExternalConfigurationAttribute {
            get { return externalAttribute; }
        }

        public override DbAttributeDefinition DbConfigurationAttribute
        {
            get { return dbAttribute; }
        }
    }
}
