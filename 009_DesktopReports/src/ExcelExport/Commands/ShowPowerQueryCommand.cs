/*
 * Opens the PowerQuery dialog modally, but only when the current Excel content view model yields
 * an updated data source with a non-null column list. Because of the null-conditional chain, a
 * null result from the current instance delegate, a missing edit view model or a null schema ends
 * the command silently.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Reports.ExcelExport.Views;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal class ShowPowerQueryCommand : DesktopCommand
    {
        readonly IDialogHelper dialogService;

        public ShowPowerQueryCommand(Mediator scope, IDialogHelper dialogService) : base(scope)
        {
            this.dialogService = dialogService;
        }

        /// <summary>
        /// The title is a fixed string, not looked up through Language like the other commands.
        /// </summary>
        public override string Title => "PowerQuery";

        protected override void ExecuteCore(object parameter)
        {
            var schema = CurrentExcelContentViewModelDelegateManager.CurrentInstance.Invoke()
                ?.EditDataSourceVm
                ?.GetUpdatedDataSource();
            if (schema == null || schema.Columns == null)
            {
                return;
            }

            this.dialogService.ShowModal(new PowerQuery());
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;
    }
}
