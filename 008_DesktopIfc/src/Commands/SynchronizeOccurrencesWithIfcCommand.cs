/*
 * Runs the occurrence synchronisation dialog for the connected IFC model and announces changed
 * items afterwards. Each execution takes a new view model from the factory. If the view model has
 * no filters, the user is told the selection is missing or invalid and no dialog is shown. After a
 * confirmed dialog, edit events are fired for the linked project occurrences, the linked model
 * elements, or both, as the view model's update flags say.
 */
using Desktop.Common.Commands;
using Desktop.Ifc.Dialogs;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.Model;
using Integration.Ifc;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Ifc.Commands
{
    public class SynchronizeOccurrencesWithIfcCommand : DesktopCommand
    {
        private readonly IUserPermission permission;
        private readonly IExternalDataSourceRegistry externalDataSourceProvider;
        private readonly IDialogHelper dialogHelper;
        private readonly Func<SynchronizeOccurrencesWithIfcViewModel> getVm;
        private readonly IMessageBoxService messageBoxService;

        public SynchronizeOccurrencesWithIfcCommand(Mediator scope, IDialogHelper dialogHelper, Func<SynchronizeOccurrencesWithIfcViewModel> getVm,
                                                    IMessageBoxService messageBoxService, IUserPermission permission, IExternalDataSourceRegistry externalDataSourceProvider)
                                            : base(scope)
        {
            this.dialogHelper = dialogHelper;
            this.getVm = getVm;
            this.messageBoxService = messageBoxService;
            this.permission = permission;
            this.externalDataSourceProvider = externalDataSourceProvider;

            RefreshCanExecuteWhenSelectionChange<Occurrence>();
            RefreshCanExecuteWhenItemChange<Occurrence>();
        }

        public override string Title => Language.GetLang("LANG_IFC_SYNC");

        /// <summary>
        /// Only read rights on equipment or on the model store are checked here. The connection and
        /// the data source type are checked in ExecuteCore, so the command can be enabled with no
        /// IFC model open and then does nothing.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            return permission.EquipmentRights.HasReadPermission() ||
                   permission.ModelStoreRights.HasReadPermission();
        }

        protected override void ExecuteCore(object parameter)
        {
            if (!externalDataSourceProvider.IsConnected || !(externalDataSourceProvider.GetCurrent() is IIfcDataSource))
                return;

            var vm = getVm();

            if (!vm.Filters.Any())
            {
                messageBoxService.Inform(Language.GetLang("LANG_NO_OR_INVALID_SELECTION"), Language.GetLang("LANG_ERROR"));
                return;
            }

            // The null-coalescing keeps the caption non-null if the language lookup returns null.
            dialogHelper.ShowModal(vm.View, vm, Language.GetLang("LANG_IFC_SYNC") ?? "");
            if (vm.DialogResult)
            {
                // Both events use vm.Match.Linked: occurrences get the project-side items, and
                // IExternalItem listeners get the model elements.
                if (vm.UpdateGaltenix)
                    Scope.For<Occurrence>().Edit.FireAfter(vm.Match.Linked.Select(l => l.GaltenixItem));

                if (vm.UpdateModel)
                    Scope.For<IExternalItem>().Edit.FireAfter(vm.Match.Linked.Select(l => l.ExternalElement));
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => DesktopCommand.EmptyPermissionChecks;
    }
}
