/*
 * Runs an Excel export for the first selected export by handing it to a progress dialog view model
 * obtained from a factory. Enablement checks only that some export is selected, with no focus or
 * count condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.ExcelExport;
using Desktop.Reports.ExcelExport;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using DomainExcelExport = Domain.ExcelExport;

namespace Desktop.Reports.ExcelExport.Commands
{
    internal class ExportToExcelCommand : DesktopCommand
    {
        /// <summary>
        /// Invoked once per execution, so each run uses whatever instance the factory returns at
        /// that moment.
        /// </summary>
        private readonly Func<ExcelExportProgressDialogViewModel> getVM;
        public ExportToExcelCommand(Mediator scope, Func<ExcelExportProgressDialogViewModel> getVM) : base(scope)
        {
            this.getVM = getVM;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_EXPORT_TO_EXCEL"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return Scope.For<DomainExcelExport>().Selection.Any();
        }

        protected override void ExecuteCore(object parameter)
        {
            var export = Scope.For<DomainExcelExport>().Selection.Get().FirstOrDefault();
            // Nothing runs when the selection is empty at execution time.
            if (export != null)
                getVM().Run(export);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
            => EmptyPermissionChecks;
    }
}
