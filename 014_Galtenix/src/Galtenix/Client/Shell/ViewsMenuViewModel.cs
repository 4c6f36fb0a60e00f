/*
 * View model for a perspective's views menu. It sets itself as the view's DataContext, copies the
 * provider's buttons and custom button groups, and adds a layout dropdown. Its save-layout and
 * set-layout commands close the dropdown before publishing their event. Those commands and
 * restore-default all use the same messenger instance.
 */
using System.Collections.ObjectModel;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using Desktop.Common.Toolbar.Controls;
using Galtenix.Client.Shell.Perspectives;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.PropertyChanged;
using Frontend.WPF.View;
using Infrastructure.Extensions;
using Languages;

namespace Galtenix.Client.Shell
{
    public class ViewsMenuViewModel : PropertyChangedImpl
    {
        public ViewsMenuViewModel(IView view,
            IPerspectiveModule perspectiveModule,
            MainViews.IViewsMenuProvider viewsMenuProvider,
            Mediator scope)
        {
            View = view;
            // Setting DataContext here makes the view's bindings resolve against this instance as
            // soon as it is constructed.
            View.DataContext = this;
            // These collections are copies taken at construction, so later changes to the
            // provider's lists do not appear in them.
            Buttons = new ObservableCollection<IToolbarButtonViewModel>(viewsMenuProvider.Buttons);
            CustomButtonGroups = new ObservableCollection<ICustomButtonGroup>(viewsMenuProvider.CustomButtonGroups);
            // The dropdown's entries come from a LayoutChoicesMenuProvider for this perspective
            // module, and the button uses a large icon.
            ChangeLayoutButton = new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_LAYOUT_CHANGE"), "LayoutIconBw", string.Empty, scope, new LayoutChoicesMenuProvider(perspectiveModule)) {UseLargeIcon = true, ToolTipConstant = "LANG_TOOLTIP_CHANGE_LAYOUT"};

            // The messenger is resolved once here for the current perspective, so the layout
            // commands publish to the perspective that was active at construction.
            IMessenger messenger = MessengerList.Instance.GetOrAddForCurrentPerspective();
            ShowCurrentLayout = new DelegateCommand(args =>
            {
                // The dropdown is closed before publishing so it does not stay open after a
                // choice.
                ChangeLayoutButton.IsOpen = false;
                messenger.Publish(new SaveCurrentLayoutEvent());
            });
            ChangeLayoutCommand = new DelegateCommand(args =>
            {
                ChangeLayoutButton.IsOpen = false;
                // args is cast with "as", so an argument that is not a Layout publishes the event
                // with a null layout.
                messenger.Publish(new SetLayoutEvent(args as Layout, perspectiveModule.ModuleType));
            });
            // The lambda returns the same captured messenger on every call.
            RestoreDefaultLayout = new RestoreDefaultLayoutCommand(scope, perspectiveModule, () => messenger);
        }

        /// <summary>
        /// Unlike the other commands, this one has a public setter, so it can be replaced after
        /// construction.
        /// </summary>
        public DelegateCommand ShowCurrentLayout { get; set; }

        public DelegateCommand ChangeLayoutCommand { get; }

        public RestoreDefaultLayoutCommand RestoreDefaultLayout { get; }

        public ToolbarDropdownButtonViewModel ChangeLayoutButton { get; }

        public ObservableCollection<IToolbarButtonViewModel> Buttons { get; }

        public ObservableCollection<ICustomButtonGroup> CustomButtonGroups { get; }

        public IView View { get; }
    }
}
