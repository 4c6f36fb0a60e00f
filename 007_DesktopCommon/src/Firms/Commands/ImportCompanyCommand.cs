/*
 * Opens a modal dialog for importing or updating companies from an Excel workbook, titled with
 * this command's own localized title. Each run builds a fresh view model through the injection
 * factory and initializes it before the dialog helper shows it, so no import state is carried from
 * one run to the next. The command declares write-firm permission as its minimum requirement.
 */
using Desktop.Common.Commands;
using Desktop.Common.Firms.Import;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Integration.Office.Import;
using Languages;
using System.Collections.Generic;

namespace Desktop.Common.Firms.Commands
{
  
    public class ImportCompanyCommand : DesktopCommand
    {
       public override string Title { get; } = Language.GetLang("LANG_IMPORT_OR_UPDATE_COMPANIES_FROM_EXCEL");

        public ImportCompanyCommand(Mediator scope, IUserPermission userPermission, IDialogHelper dialogHelper
            ,IInjectionFactory<ImportCompanyFromExcelViewModel> importCompanyFromExcelViewModel)
            : base(scope)
        {
          
            this.userPermission = userPermission;
            this.dialogHelper = dialogHelper;
            this.importCompanyFromExcelViewModel = importCompanyFromExcelViewModel;
        }

        protected override void ExecuteCore(object parameter)
        {
            // A new view is created on every run, and its title is copied from the command so the
            // dialog and the command share one text.
            var dialogView = new ImportEntityFromExcelView()
            {
                Title = this.Title
            };
            var viewModel = this.importCompanyFromExcelViewModel.Create();
            // Initialize runs before ShowModal, so the view model's setup is done before the
            // dialog is shown.
            viewModel.Initialize();
            dialogHelper.ShowModal(dialogView, viewModel);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>()
            {
                new Desktop.Common.Commands.StaticRules.HasAtLeastWriteFirmPermission(userPermission)
            };
        }

        private readonly IUserPermission userPermission;
        private readonly IDialogHelper dialogHelper;
        private readonly IInjectionFactory<ImportCompanyFromExcelViewModel> importCompanyFromExcelViewModel;
    }
}
