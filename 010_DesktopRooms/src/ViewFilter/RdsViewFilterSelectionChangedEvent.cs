/*
 * Immutable message object carrying only the name of a selected view filter.
 */
namespace Desktop.Rooms.ViewFilter
{
    public class RdsViewFilterSelectionChangedEvent
    {
        public RdsViewFilterSelectionChangedEvent(string viewFilterName)
        {
            this.ViewFilterName = viewFilterName;
        }

        public string ViewFilterName { get; }
    }
}
