/*
 * Filter tied to a view type that decides which dynamic data caches to include.
 */
using Domain.DynGui;


namespace Torvoza.Galtenix.ProjectLibrary
{
    public interface IDynamicCacheFilter
    {
        string ViewType { get; }
        bool Include(DynDataCache oWC);
    }
}
