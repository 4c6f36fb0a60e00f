/*
 * Wraps a RevitInstance and copies its element's UniqueId at construction, so the id stays
 * readable from the wrapper afterwards.
 */
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalInstanceWrapper : ExternalItemWrapper
    {
        public RevitExternalInstanceWrapper(RevitInstance externalItem)
            : base(externalItem)
        {
            this.UniqueId = externalItem.RevitElement.UniqueId;
        }

        public string UniqueId
        {
            get; private set;
        }
    }
}
