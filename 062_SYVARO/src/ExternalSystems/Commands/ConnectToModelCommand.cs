/*
 * Shows a modal window for connecting the current project to a model. Execute builds the
 * connection view and its view model over the current Project, hosts the view in a plain WPF
 * Window and shows it modally over the mediator's dialog owner. The window closes when the view
 * model raises RequestCloseAction or when Escape is pressed. The command is always enabled and
 * adds no permission checks of its own.
 */
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;

namespace SYVARO.ExternalSystems.Commands
{
    public class ConnectToModelCommand : MidafenCommand
    {
        public ConnectToModelCommand(Mediator scope) : base(scope)
        {
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_CONNECT"); }
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            var connectToModelView = new EDMConnectionView();
            // ProjectBase.CurrentInstance is hard-cast, so if the current instance is not a
            // Project this throws InvalidCastException before any window exists.
            var connectToModelViewModel = new EDMConnectionViewModel(connectToModelView, (Project)ProjectBase.CurrentInstance);
            var connectToModelWindowHolderView = new Window
            {
                Content = connectToModelView,
                Title = Language.GetLang("LANG_CONNECT_IFC"),
                Width = 650,
                Height = 485,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            AddEscToCloseCommand(connectToModelWindowHolderView);
            // Wired before the window is shown, so the view model's close request reaches this
            // window.
            connectToModelViewModel.RequestCloseAction += connectToModelWindowHolderView.Close;
            DialogHelper.ShowModal(connectToModelWindowHolderView, Scope.Views.DialogOwner, true);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        private static void AddEscToCloseCommand(Window w)
        {
            // The lambda captures w, so the Escape binding closes exactly the window it is
            // attached to.
            w.InputBindings.Add(new InputBinding(new DelegateCommand(o => w.Close()), new KeyGesture(Key.Escape)));
        }
    }
}
