/*
 * Event payload holding the selected system's ModelledSystemId, set once at construction.
 */
using Integration.Components.Concepts;

namespace Torvoza.Galtenix.Revit
{
    public class SystemSelected
    {
        public ModelledSystemId UniqueId { get; private set; }

        public SystemSelected(ModelledSystemId uniqueId)
        {
            UniqueId = uniqueId;
        }
    }
}
