/*
 * Holds the pane perspective and the views menu for one perspective module and reacts to layout
 * messages. Load records the module type and builds both parts; the layout handlers then work
 * through Panes. Each message names a perspective type, and only the instance whose Load recorded
 * that type changes its layout. Closing the view unsubscribes the messages and unloads the
 * perspective, which saves its layout and closes its panes.
 */
using System;
using System.Windows;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using Galtenix.Client.MainViews;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;

namespace Galtenix.Client.Shell.Perspectives
{
    internal class PanesViewModel : ViewModelBase<IPaneAndToolbarView>
    {
        private readonly Mediator scope;
        private readonly LayoutHandler layoutHandler;
        private readonly IViewsMenuProvider viewsProvider;
        private readonly IMessenger messenger;
        private readonly IModuleManager moduleManager;
        private PanePerspectiveViewModel panes;
        private ViewsMenuViewModel viewsMenu;
        /// <summary>
        /// Module type recorded by Load; layout messages for any other type are ignored.
        /// </summary>
        private ModuleType myPerspectiveType;

        public PanesViewModel(
            IPaneAndToolbarView view,
            Mediator scope,
            LayoutHandler layoutHandler,
            Func<IMessenger> getMessenger,
            IViewsMenuProvider viewsProvider,
            IModuleManager moduleManager)
            : base(view)
        {
            this.scope = scope;
            this.layoutHandler = layoutHandler;
            this.viewsProvider = viewsProvider;
            messenger = getMessenger();
            this.moduleManager = moduleManager;

            ((IClosableView)view).Closing += () => Close();
            messenger.SubscribeTo<RestoreDefaultLayoutEvent>(SetDefaultLayoutIfActive);
            messenger.SubscribeTo<SetLayoutEvent>(SetLayout);
            messenger.SubscribeTo<SaveCurrentLayoutEvent>(SaveCurrentLayout);
        }

        public PanePerspectiveViewModel Panes
        {
            get { return panes; }
            private set
            {
                panes = value;
                Notify("Panes");
            }
        }

        public ViewsMenuViewModel ViewsMenu
        {
            get { return viewsMenu; }
            set
            {
                viewsMenu = value;
                Notify("ViewsMenu");
            }
        }

        /// <summary>
        /// Resets focus tracking, then builds a new perspective and views menu for the module; the
        /// perspective's constructor loads the module's layout at once.
        /// </summary>
        public void Load(IPerspectiveModule module)
        {
            scope.Focus.Reset();
            myPerspectiveType = module.ModuleType;
            Panes = new PanePerspectiveViewModel(new PanePerspectiveView(), scope, layoutHandler, module);
            ViewsMenu = new ViewsMenuViewModel(new ViewsMenuView(), module, viewsProvider, scope);
        }

        protected override void HandleWindowClosing()
        {
            base.HandleWindowClosing();
            OnUnsubscribeFromEvents();
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            messenger.UnsubscribeFrom<SetLayoutEvent>(this);
            messenger.UnsubscribeFrom<SaveCurrentLayoutEvent>(this);
            messenger.UnsubscribeFrom<RestoreDefaultLayoutEvent>(this);
            base.HandleWindowClosing();
            // Unloading the perspective saves its layout and closes its panes, and Panes is
            // cleared afterwards.
            Panes?.Unload();
            Panes = null;
        }

        /// <summary>
        /// Shows the layout's XML in a text dialog titled with the layout name; the XML is read
        /// fresh from the view, not from the stored layout.
        /// </summary>
        private void SaveCurrentLayout(SaveCurrentLayoutEvent e)
        {
            new Desktop.Common.Dialogs.MultiLineTextBoxDialog("Layout", Panes.CurrentLayout.Name, Panes.View.SaveLayout())
                .ShowDialog();
        }

        /// <summary>
        /// Restores the file default through the same path as an explicit layout change, so it is
        /// also stored as the user's layout.
        /// </summary>
        private void SetDefaultLayoutIfActive(RestoreDefaultLayoutEvent args)
        {
            SetLayout(Panes.DefaultLayout, args.PerspectiveType);
        }

        private void SetLayout(SetLayoutEvent layoutEvent)
        {
            SetLayout(layoutEvent.Layout, layoutEvent.PerspectiveType);
        }

        /// <summary>
        /// Loads the layout, stores it as the user's layout, then asks the current module, when it
        /// is a perspective module, to close every pane the layout did not restore. Example: with
        /// panes A and B open and a layout naming only A, B is closed.
        /// </summary>
        private void SetLayout(Layout layout, ModuleType layoutType)
        {
            if (layoutType != myPerspectiveType)
                return;

            Panes.ThrowIfNull("Panes");
            messenger.ThrowIfNull("messenger");
            var panesInLayout = Panes.LoadLayout(layout);
            layoutHandler.SaveUserLayout(layout);
            (moduleManager.CurrentModule as IPerspectiveModule)?.Views.CloseAllButThesePanes(panesInLayout);
        }
    }
}
