/*
 * Declares only a ViewUpdated EventHandler event for view models to expose.
 */
using System;

namespace Frontend.WPF.ViewModel
{
    public interface INeedManualRefreshViewModel
    {
        event EventHandler ViewUpdated;
    }
}
