/*
 * A do-nothing implementation of IViewsHandler and IHandlerHolder. Every method either has an
 * empty body or returns a fixed answer, so callers get a views handler that never shows, hides,
 * tracks or closes any pane.
 */
using System.Collections.Generic;
using Desktop.Common.Panes;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Common.Notification
{
    public class EmptyViewsHandler : IViewsHandler, IHandlerHolder
    {
        public EmptyViewsHandler()
        {
            // The events are created here so that code subscribing to Shown, Hidden or ChangeFocus
            // finds non-null events. Nothing in this class raises them.
            Shown = new WeakEvent<IPaneContainerViewModel<IView>>();
            Hidden = new WeakEvent<IPaneContainerViewModel<IView>>();
            ChangeFocus = new WeakEvent<IPaneContainerViewModel<IView>>();
        }

        public WeakEvent<IPaneContainerViewModel<IView>> Shown { get; set; }

        public WeakEvent<IPaneContainerViewModel<IView>> Hidden { get; set; }

        public WeakEvent<IPaneContainerViewModel<IView>> ChangeFocus { get; set; }

        public void RemoveHandlersFor(object obj)
        {
        }

        public void Hide(IPaneContainerViewModel<IView> viewModel)
        {
        }

        /// <summary>
        /// Always returns null, because no pane is ever recorded as shown.
        /// </summary>
        public IPaneContainerViewModel<IView> GetIfShown(System.Type viewModelType)
        {
            return null;
        }

        public T GetIfShown<T>()
            where T : class, IPaneViewModel
        {
            return null;
        }

        public void Clear()
        {
        }

        public void Show<T>()
            where T : IPaneViewModel
        {
        }

        public void Show(System.Type viewModelType)
        {
        }

        /// <summary>
        /// Returns true for any type even though Show displays nothing, so callers see every pane
        /// as already visible.
        /// </summary>
        public bool IsVisible<T>()
        {
            return true;
        }

        public bool IsVisible(System.Type viewModelType)
        {
            return true;
        }

        public void Add(IPaneViewModel viewModel)
        {
        }

        public void CloseAllButThesePanes(IList<IPaneContainerViewModel<IView>> panesToKeep)
        {
        }
    }
}
