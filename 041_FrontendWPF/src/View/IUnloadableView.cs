using System;

namespace Frontend.WPF.View
{
    /// <summary>
    /// Unloadable View just can Unload.
    /// Needed because IView does not have this command.
    /// </summary>
    public interface IUnloadableView
    {
        /// <summary>
        /// Raised after Unload, letting owners release handlers that would otherwise keep the view
        /// alive.
        /// </summary>
        event EventHandler OnUnloaded;

        /// <summary>
        /// Method to Unload the View. It will remove all control in it
        /// </summary>
        void Unload();
    }
}
