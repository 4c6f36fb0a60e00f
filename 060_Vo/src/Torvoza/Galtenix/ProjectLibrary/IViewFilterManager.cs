/*
 * Callbacks a manager receives when view filters change, are renamed, are removed, or are set,
 * keyed by view type.
 */
using System;

namespace Torvoza.Galtenix.ProjectLibrary
{
    public interface IViewFilterManager
    {
        void NotifyViewFilterChanged(IDynamicCacheFilter oFilter);
        void NotifyViewFilterRenamed(string cOldViewType, String cNewViewType);
        void NotifyViewFilterRemoved(String cViewType);
        void NotifyViewFilterSet();
    }
}
