/*
 * Opens the IFC room synchronisation dialog and, after a confirmed run, announces edits so the
 * rest of the app can refresh. The command is enabled for users who can read rooms or the model
 * store, rechecked when room selection or a room changes. Running it does nothing unless an IFC
 * data source is connected. Otherwise a view model from getVm is shown modally, and its
 * UpdateGaltenix and UpdateModel flags decide which edit notices go out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Ifc.Dialogs;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.Model;
using Integration.Ifc;
using Languages;

namespace Desktop.Ifc.Commands
{
    public class SynchronizeRoomWithIfcCommand : DesktopCommand
    {
        private readonly IUserPermission permission;
        private readonly IExternalDataSourceRegistry externalDataSourceProvider;
        private readonly IDialogHelper dialogHelper;
        /// <summary>
        /// Called once per execution to get the dialog's view model and view.
        /// </summary>
        private readonly Func<SynchronizeRoomWithIfcViewModel> getVm;

        public SynchronizeRoomWithIfcCommand(Mediator scope, IDialogHelper dialogHelper, Func<SynchronizeRoomWithIfcViewModel> getVm, IUserPermission permission, IExternalDataSourceRegistry externalDataSourceProvider)
            : base(scope)
        {
            this.dialogHelper = dialogHelper;
            this.getVm = getVm;
            this.permission = permission;
            this.externalDataSourceProvider = externalDataSourceProvider;

            RefreshCanExecuteWhenSelectionChange<Room>();
            RefreshCanExecuteWhenItemChange<Room>();
        }

        public override string Title => Language.GetLang("LANG_IFC_SYNC");

        protected override bool CanExecuteCore(object parameter)
        {
            return permission.RoomRights.HasReadPermission() || permission.ModelStoreRights.HasReadPermission();
        }

        protected override void ExecuteCore(object parameter)
        {
            // The enabled state ignores the connection, so this check is what keeps the dialog
            // from opening without a connected IFC source.
            if (!externalDataSourceProvider.IsConnected || !(externalDataSourceProvider.GetCurrent() is IIfcDataSource))
            {
                return;
            }

            var wpfVm = getVm();
            // GetLang may give null; the empty-string fallback keeps the title argument non-null.
            dialogHelper.ShowModal(wpfVm.View, wpfVm, Language.GetLang("LANG_IFC_SYNC") ?? "");

            // A cancelled dialog leaves DialogResult false and no notice is fired.
            if (wpfVm.DialogResult)
            {
                if (wpfVm.UpdateGaltenix)
                {
                    // Only linked pairs in RoomMatch are reported: each pair gives its galtenix
                    // room here and its external element below.
                    Scope.For<Room>().Edit.FireAfter(wpfVm.RoomMatch.Linked.Select(l => l.GaltenixItem));
                }

                if (wpfVm.UpdateModel)
                {
                    Scope.For<IExternalItem>().Edit.FireAfter(wpfVm.RoomMatch.Linked.Select(l => l.ExternalElement));
                }
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No static minimum is set; CanExecuteCore alone decides access.
            return EmptyPermissionChecks;
        }
    }
}
