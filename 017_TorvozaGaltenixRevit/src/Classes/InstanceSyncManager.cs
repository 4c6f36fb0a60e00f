/*
 * Specialises the generic instance sync manager for Revit. It names the linked application "Revit"
 * and reads an instance's key value by passing its base element and that element's document to
 * RevitUtils.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class InstanceSyncManager : InstanceSyncManager<RevitInstance>
    {
        public override string ExternalLinkedApplicationName
        {
            get { return "Revit"; }
        }

        public override IItemWrapperFactory<RevitInstance> InstanceWrapperFactory
        {
            // No wrapper factory is provided here, so callers of this property receive null.
            get { return null; }
        }

        public InstanceSyncManager(AttributeConfiguration config) : base(config)
        {}

        public override string GetElementKeyValueAsString(RevitInstance revitItem, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            // The document comes from the base element itself, so callers need only the instance
            // and the key definition.
            return RevitUtils.GetElementKeyValueAsString(revitItem.RevitBaseElement.Document, revitItem.RevitBaseElement, externalAttributeKeyDefinition);
        }

        public override object GetElementKeyValue(RevitInstance revitItem, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            // Same lookup as the string variant above, but it returns the raw key value.
            return RevitUtils.GetElementKeyValue(revitItem.RevitBaseElement.Document, revitItem.RevitBaseElement, externalAttributeKeyDefinition);
        }
    }
}
