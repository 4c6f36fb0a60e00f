/*
 * Connects a perspective module's pane view models to the docking view and keeps the module's
 * current layout in step. The constructor reads the default layout and the user's preferred one
 * and loads the preferred one, falling back to the default when it is null. The module's Shown and
 * Hidden events add panes to the view and remove them, while handlePanes keeps Shown from adding
 * panes during a layout load, since the docking control places them itself. Unload saves the
 * layout, hides and closes every pane and drops this object's handlers.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.MainViews;
using Desktop.Common.ModuleRegistration;
using Desktop.Common.Panes;
using Desktop.Common.Perspective.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;

namespace Galtenix.Client.Shell.Perspectives
{
    internal class PanePerspectiveViewModel : ViewModelBase<IPanePerspectiveView>
    {
        private readonly LayoutHandler layoutHandler;
        private readonly IPerspectiveModule module;
        private Layout currentLayout;
        /// <summary>
        /// Pane view models currently shown, used to map a removed view back to its view model and
        /// to close all panes on unload.
        /// </summary>
        private readonly IList<PaneContainerViewModel> viewModels = new List<PaneContainerViewModel>();
        /// <summary>
        /// False only while LoadLayout runs, when the docking control places restored panes itself.
        /// </summary>
        private bool handlePanes = true;

        public PanePerspectiveViewModel(
            IPanePerspectiveView view,
            Mediator scope,
            LayoutHandler layoutHandler,
            IPerspectiveModule module)
            : base(view)
        {
            Scope = scope;
            this.layoutHandler = layoutHandler;
            this.module = module;

            View.PaneRemoved += ViewPaneRemoved;

            this.module.Views.Shown += pane => OnPaneOpened(pane);
            this.module.Views.Hidden += pane => OnPaneClosed(pane);
            DefaultLayout = this.layoutHandler.ReadLayoutFile(module);
            RegistryLayout = this.layoutHandler.ReadUserPreferredLayout(module, DefaultLayout);
            LoadLayout(RegistryLayout ?? DefaultLayout);
        }

        public Layout RegistryLayout { get; set; }
        public Layout DefaultLayout { get; set; }
        public Layout CurrentLayout
        {
            get { return currentLayout; }
            set
            {
                currentLayout = value;
                // Each set also writes the layout into the module.
                module.CurrentLayout = value;
            }
        }

        protected Mediator Scope { get; }

        public void Unload()
        {
            SaveCurrentLayout();
            // Iterates a copy so the loop is unaffected if hiding a pane removes entries from
            // viewModels through OnPaneClosed.
            foreach (var vm in viewModels.ToList())
            {
                module.Views.Hide(vm);
                vm.ViewModel.TryClose(CanAbort.No);
            }

            Scope.RemoveAllHandlersFor(this);
            ((IHandlerHolder) module.Views).RemoveHandlersFor(this);
            View.Unload();
        }

        /// <summary>
        /// Returns the pane view models the layout asked for, which PaneFactory collects while the
        /// view restores it; tags without an available pane add nothing. handlePanes is off during
        /// the call, so showing those panes does not also call AddPane.
        /// </summary>
        public IList<IPaneContainerViewModel<IView>> LoadLayout(Layout newLayout)
        {
            List<IPaneContainerViewModel<IView>> panesInLayout = new List<IPaneContainerViewModel<IView>>();
            CurrentLayout = newLayout;
            handlePanes = false;
            View.LoadLayout(newLayout.Xml, tag =>
            {
                return PaneFactory(tag, panesInLayout);
            });
            handlePanes = true;
            return panesInLayout;
        }

        private PaneContainerView PaneFactory(string tag, List<IPaneContainerViewModel<IView>> panesInLayout)
        {
            var result = ShowViewFor(tag);
            if (result != null)
            {
                panesInLayout.Add(result);
                return (PaneContainerView) result.View;
            }
            return null;
        }

        private void SaveCurrentLayout()
        {
            // The stored layout keeps its other properties, takes the view's current XML and is
            // then saved as the user's layout.
            CurrentLayout = CurrentLayout.CreateLayoutCopyWithNewXml(View.SaveLayout());
            layoutHandler.SaveUserLayout(CurrentLayout);
        }

        /// <summary>
        /// Maps a saved tag to a pane configuration; an unknown tag or an unavailable pane gives
        /// null, which the view replaces with a placeholder pane. Otherwise the pane type is shown
        /// and its view model is fetched.
        /// </summary>
        private IPaneContainerViewModel<IView> ShowViewFor(string tag)
        {
            PaneConfiguration pc;
            if (GuidToPaneConfigurationMap.GuidToPaneConfigurationMapping.TryGetValue(tag, out pc))
            {
                if (pc.IsAvailable)
                {
                    var type = pc.PaneType;
                    module.Views.Show(type);
                    return module.Views.GetIfShown(type);
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Called when a pane is closed in the dock; the matching view model is hidden in the
        /// module, and a view with no match is ignored.
        /// </summary>
        private void ViewPaneRemoved(PaneContainerView view)
        {
            var vm = viewModels.FirstOrDefault(x => Equals(x.View, view));
            if (vm != null)
                module.Views.Hide(vm);
        }

        /// <summary>
        /// The view model is always recorded, but its view is added to the dock only outside a
        /// layout load.
        /// </summary>
        private void OnPaneOpened(IPaneContainerViewModel<IView> pane)
        {
            if (handlePanes)
                View.AddPane((PaneContainerView) pane.View);
            viewModels.Add((PaneContainerViewModel) pane);
        }

        /// <summary>
        /// Removes the view from the dock, forgets the view model and closes it without letting the
        /// close be aborted.
        /// </summary>
        private void OnPaneClosed(IPaneContainerViewModel<IView> pane)
        {
            View.RemovePane((PaneContainerView) pane.View);
            viewModels.Remove((PaneContainerViewModel) pane);
            pane.ViewModel.TryClose(CanAbort.No);
        }
    }
}
