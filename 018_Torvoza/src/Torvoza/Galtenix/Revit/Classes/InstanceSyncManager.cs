/*
 * Specialises the generic occurrence sync manager for Revit instances: it reports the linked
 * application name as "Revit", returns null for the instance wrapper factory, and reads key values
 * through RevitUtils using the document of the instance's own element.
 */
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class InstanceSyncManager<TOccurrence> : Addins.OccurrenceSync.Model.InstanceSyncManager<TOccurrence, RevitInstance> 
        where TOccurrence : class, IArticleOccurrence
    {
        public InstanceSyncManager(IAttributeConfiguration config, System.Func<IHaveCategory, IAttributeConfiguration> getMergedConfig) : base(config, getMergedConfig)
        {
        }

        public override string ExternalLinkedApplicationName
        {
            get { return "Revit"; }
        }

        public override IItemWrapperFactory<RevitInstance> InstanceWrapperFactory
        {
            get { return null; }
        }

        public override string GetElementKeyValueAsString(IExternalItem externalItem,
            IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            // The direct cast throws InvalidCastException if an external item other than a
            // RevitInstance is passed in.
            RevitInstance instance = (RevitInstance) externalItem;
            return RevitUtils.GetElementKeyValueAsString(instance.RevitElement.Document, instance.RevitElement,
                externalAttributeKeyDefinition);
        }
    }
}
