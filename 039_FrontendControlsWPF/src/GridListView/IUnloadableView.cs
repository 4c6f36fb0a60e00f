/*
 * Lets a view announce through a plain event that it has been unloaded.
 */
using System;

namespace Frontend.Controls.WPF.GridListView
{
    public interface IUnloadableView
    {
        event EventHandler OnUnloaded;
    }
}
