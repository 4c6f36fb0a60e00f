/*
 * Carries one search string, stored exactly as given, null or empty included.
 */
namespace Desktop.Reports.Events
{
    public class SearchEvent
    {
        public string SearchValue { get; }

        public SearchEvent(string searchValue)
        {
            SearchValue = searchValue;
        }
    }
}
