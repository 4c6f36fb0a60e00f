/*
 * Keeps a list of pane status listeners and passes pane-shown and pane-finished-loading
 * notifications on to them. Duplicate checks and removal identify a listener by three values: its
 * listener type, perspective type and pane view model type. Registration also asks the module
 * manager whether the pane is already displayed, so a listener added late still gets both
 * callbacks. Notifications match only on perspective and pane type, not on listener type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.PaneStatus;
using Desktop.Common.Perspective;
using Infrastructure;
using Infrastructure.Extensions;

namespace Galtenix.Client.Status
{
    internal class PaneStatusManager : IPaneStatusManager
    {
        private readonly IModuleManager moduleManager;
        private readonly IList<IPaneStatusListener> listeners;

        public PaneStatusManager(IModuleManager moduleManager)
        {
            this.moduleManager = moduleManager;
            this.listeners = new List<IPaneStatusListener>();
        }

        #region Adding/removing

        public void AddPaneStatusListener(IPaneStatusListener listener)
        {
            // The duplicate check runs only when GaltenixInfo.DebugBuild() is true; otherwise a
            // second listener with the same three values is appended and is notified as well.
            if (
                GaltenixInfo.DebugBuild()
                &&
                this.listeners.Any(
                    l =>
                    l.ListenerType == listener.ListenerType && l.PerspectiveTypeToListenTo == listener.PerspectiveTypeToListenTo &&
                    l.PaneViewModelTypeToListenTo == listener.PaneViewModelTypeToListenTo))
            {
                throw new ArgumentException(string.Format("Found already existing listener {0}-{1}-{2}", listener.ListenerType,
                    listener.PerspectiveTypeToListenTo, listener.PaneViewModelTypeToListenTo));
            }

            this.listeners.Add(listener);

            IPerspectiveModule foundModule = this.moduleManager.GetPerspectiveModule(listener.PerspectiveTypeToListenTo);

            // If the perspective's views return an object from GetIfShown for the pane type, the
            // new listener is caught up with both callbacks, shown first and then loaded.
            if (foundModule != null && foundModule.Views.GetIfShown(listener.PaneViewModelTypeToListenTo) != null)
            {
                listener.OnPaneIsShown(listener.PaneViewModelTypeToListenTo);
                listener.OnPaneFinishedLoading(listener.PaneViewModelTypeToListenTo);
            }
        }

        public void RemovePaneStatusListener(IPaneStatusListener listener)
        {
            // Removes every listener whose three values match, not just the passed instance;
            // ToList copies the matches first because removing from a list while enumerating it
            // throws.
            this.listeners.Where(
                l =>
                l.ListenerType == listener.ListenerType && l.PerspectiveTypeToListenTo == listener.PerspectiveTypeToListenTo &&
                l.PaneViewModelTypeToListenTo == listener.PaneViewModelTypeToListenTo)
                .ToList()
                .ForEach(l => this.listeners.Remove(l));
        }

        #endregion Adding/removing

        #region Notifying listeners

        public void NotifyPaneIsShown(ModuleType perspectiveType, Type paneViewModelType)
        {
            // The ToList snapshot lets a callback add or remove listeners without breaking the
            // enumeration.
            this.listeners.Where(listener => listener.PerspectiveTypeToListenTo == perspectiveType && listener.PaneViewModelTypeToListenTo == paneViewModelType)
                .ToList()
                .ForEach(listener => listener.OnPaneIsShown(paneViewModelType));
        }

        public void NotifyPaneFinishedLoading(ModuleType perspectiveType, Type paneViewModelType)
        {
            this.listeners.Where(listener => listener.PerspectiveTypeToListenTo == perspectiveType && listener.PaneViewModelTypeToListenTo == paneViewModelType)
                .ToList()
                .ForEach(listener => listener.OnPaneFinishedLoading(paneViewModelType));
        }

        #endregion Notifying listeners
    }
}
