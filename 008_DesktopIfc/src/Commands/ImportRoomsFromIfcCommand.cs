/*
 * Holds two IFC commands. ImportRoomsFromIfcCommand opens the room import window with a view model
 * from the injected factory. It acts only when the registry is connected and its current data
 * source is an IFC source, and it requires at least write permission on rooms. IsolateCommand
 * toggles isolation in the shown IFC viewer. It keeps a local pressed flag that is flipped on each
 * execution and notified to bindings.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.MainViews;
using Desktop.Ifc.Dialogs;
using Desktop.Rooms.Commands;
using Desktop.Rooms.ImportRooms.View;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Integration.Concepts.ConnectionStatus;

using Languages;

namespace Desktop.Ifc.Commands
{
    public class ImportRoomsFromIfcCommand : RoomImportExportCommandBase
    {
        private readonly IUserPermission userPermission;
        private readonly IExternalDataSourceRegistry externalDataSourceProvider;
        private readonly GetMainWindow getMainWindow;
        private readonly Func<ImportRoomsFromIfcViewModel> getVm;

        public ImportRoomsFromIfcCommand(Mediator scope, 
                                         GetMainWindow getMainWindow, 
                                         Func<ImportRoomsFromIfcViewModel> getVm,
                                         IUserPermission userPermission,
                                         IExternalDataSourceRegistry externalDataSourceProvider) : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.getVm = getVm;
            this.userPermission = userPermission;
            this.externalDataSourceProvider = externalDataSourceProvider;
        }

        public override string Title => Language.GetLang("LANG_IMPORT_ROOMS");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Running the command requires at least write permission on rooms.
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteRoomPermission(userPermission)
            };
        }

        protected override void ExecuteCore(object parameter)
        {
            // This guard makes execution a silent no-op when there is no connection or the current
            // source is not an IFC data source.
            if (!externalDataSourceProvider.IsConnected || externalDataSourceProvider.GetCurrent() as Integration.Ifc.IIfcDataSource == null)
            {
                return;
            }

            // The factory is invoked on each run to obtain the view model for this window.
            var vm = getVm.Invoke();

            var win = new ImportRoomsWindow(OwnerType.MainWindow)
            {
                DataContext = vm
            };

            // Lets the view model close the window by invoking RequestCloseAction.
            vm.RequestCloseAction += win.Close;

            // The window is shown modally, owned by the main window returned from getMainWindow.
            DialogHelper.ShowModal(win, getMainWindow(), true);
        }
    }

    public class IsolateCommand : ViewCommandBase, ITwoStateCommand
    {
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private bool isPressed;

        public IsolateCommand(Mediator scope, IExternalDataSourceRegistry dataSourceRegistry, IPerspectiveModule module) : base(scope, module)
        {
            this.dataSourceRegistry = dataSourceRegistry;
            // Title is set once from the language table and is never recomputed.
            this.Title = Language.GetLang("LANG_ISOLATE");
            this.RefreshCanExecuteWhen(this.dataSourceRegistry.ConnectionChanged);
            this.RefreshCanExecuteWhenViewsChange();
        }

        public override string Title { get;}

        /// <summary>
        /// isPressed is changed only by ExecuteCore and is never read back from the viewer.
        /// </summary>
        public bool IsPressed
        {
            get { return isPressed; }
            set
            {
                isPressed = value;
                OnPropertyChanged(nameof(IsPressed));
            }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return dataSourceRegistry.IsConnected && CurrentModule.Views.IsVisible<IfcViewerViewModel>();
        }

        protected override void ExecuteCore(object parameter)
        {
            // If no viewer is shown, the toggle call is skipped, but IsPressed below still flips.
            CurrentModule.Views.GetIfShown<IfcViewerViewModel>()?.NavigationHandler.ToggleIsolate();
            IsPressed = !IsPressed;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
