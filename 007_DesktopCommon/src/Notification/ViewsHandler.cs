using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Panes;
using Desktop.Common.Perspective;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Ninject;
using Ninject.Parameters;

namespace Desktop.Common.Notification
{
    /// <summary>
    /// The panes shown in one main view (perspective): Show creates a pane view model of the asked
    /// type through the container and wraps it with the pane factory; Shown, Hidden and
    /// ChangeFocus tell the docking view. A handler made without a pane factory shows no panes.
    /// With a Module given (the Midafen window: the perspective of its toolbar) the panes are made
    /// in that perspective, as PerspectiveCommandFactory makes its commands; without one, in the
    /// perspective the container reads from the context (the client's current module).
    /// </summary>
    public class ViewsHandler : IViewsHandler, IHandlerHolder
    {
        private readonly IPaneFactory paneFactory;
        private readonly List<IPaneContainerViewModel<IView>> shown = new List<IPaneContainerViewModel<IView>>();

        public ViewsHandler(IPaneFactory paneFactory)
        {
            this.paneFactory = paneFactory;
            Shown = new WeakEvent<IPaneContainerViewModel<IView>>();
            Hidden = new WeakEvent<IPaneContainerViewModel<IView>>();
            ChangeFocus = new WeakEvent<IPaneContainerViewModel<IView>>();
        }

        public WeakEvent<IPaneContainerViewModel<IView>> Shown { get; set; }

        public WeakEvent<IPaneContainerViewModel<IView>> Hidden { get; set; }

        public WeakEvent<IPaneContainerViewModel<IView>> ChangeFocus { get; set; }

        /// <summary>
        /// The window that owns the dialogs opened from this main view.
        /// </summary>
        public System.Windows.Window DialogOwner { get; set; }

        public ModuleType Module { get; set; }

        public void Show<T>()
            where T : IPaneViewModel
        {
            Show(typeof(T));
        }

        /// <summary>
        /// A pane already shown is activated and focused instead of being created again.
        /// </summary>
        public void Show(Type viewModelType)
        {
            var existing = GetIfShown(viewModelType);
            if (existing != null)
            {
                existing.Activate();
                ChangeFocus.Fire(existing);
                return;
            }

            Add((IPaneViewModel)(Module == ModuleType.Undefined
                ? Frontend.Infrastructure.DI.Container.Instance.Get(viewModelType)
                : Frontend.Infrastructure.DI.Container.NinjectInstance.Kernel.Get(viewModelType, new Parameter("module", Module, true))));
        }

        public void Add(IPaneViewModel viewModel)
        {
            if (paneFactory == null)
            {
                return;
            }

            var container = paneFactory.CreatePane(viewModel);
            shown.Add(container);
            Shown.Fire(container);
        }

        public void Hide(IPaneContainerViewModel<IView> viewModel)
        {
            if (shown.Remove(viewModel))
            {
                Hidden.Fire(viewModel);
            }
        }

        public IPaneContainerViewModel<IView> GetIfShown(Type viewModelType)
        {
            return shown.FirstOrDefault(c => viewModelType.IsInstanceOfType(c.ViewModel));
        }

        public T GetIfShown<T>()
            where T : class, IPaneViewModel
        {
            return shown.Select(c => c.ViewModel).OfType<T>().FirstOrDefault();
        }

        public bool IsVisible<T>()
        {
            return IsVisible(typeof(T));
        }

        public bool IsVisible(Type viewModelType)
        {
            return GetIfShown(viewModelType) != null;
        }

        /// <summary>
        /// Hides every pane; the panes themselves stay open for their owner to close.
        /// </summary>
        public void Clear()
        {
            foreach (var container in shown.ToList())
            {
                Hide(container);
            }
        }

        /// <summary>
        /// Closes the panes that are not in the list (e.g. those a newly loaded layout has no
        /// place for).
        /// </summary>
        public void CloseAllButThesePanes(IList<IPaneContainerViewModel<IView>> panesToKeep)
        {
            foreach (var container in shown.Where(c => !panesToKeep.Contains(c)).ToList())
            {
                Hide(container);
                container.ViewModel.TryClose(CanAbort.No);
            }
        }

        public void RemoveHandlersFor(object obj)
        {
            Shown.RemoveHandlerFor(obj);
            Hidden.RemoveHandlerFor(obj);
            ChangeFocus.RemoveHandlerFor(obj);
        }
    }
}
