using Domain.Services.Filter;

namespace Desktop.Common.Events
{
    /// <summary>
    /// Asks a perspective's search pane, from outside (a galtenix:// link), to search for a text or
    /// to run a ready search (e.g. for one item by id).
    /// </summary>
    public class ExternalSearchEvent
    {
        public string SearchString { get; set; }

        public ISearch Search { get; set; }
    }
}
