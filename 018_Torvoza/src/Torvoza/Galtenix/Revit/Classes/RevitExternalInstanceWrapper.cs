/*
 * Wraps a Revit instance as an external item, copying the element's UniqueId once at construction
 * so it can be read without going back to the element.
 */
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalInstanceWrapper : ExternalItemWrapper
    {
        public RevitExternalInstanceWrapper(RevitInstance externalItem) : base(externalItem)
        {
            UniqueId = externalItem.RevitElement.UniqueId;
        }

        public string UniqueId { get; private set; }
    }
}
