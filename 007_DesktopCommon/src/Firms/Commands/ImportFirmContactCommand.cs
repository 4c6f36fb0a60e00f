/*
 * Opens a modal Excel import window for firm contacts. Each execution creates a new
 * ImportEntityFromExcelView titled like the command, and a fresh view model from the injection
 * factory. It initializes the view model, then shows both through the dialog helper.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Integration.Office.Import;
using Languages;

namespace Desktop.Common.Firms.Commands
{
    public class ImportFirmContactCommand : DesktopCommand
    {
        /// <summary>
        /// The auto-property initializer fetches the translated title once, when the command is
        /// constructed, not on every read.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_IMPORT_OR_UPDATE_CONTACTS_FROM_EXCEL");
        private readonly IUserPermission userPermission;
        private readonly IDialogHelper dialogHelper;
        private readonly IInjectionFactory<Import.ImportContactFromExcelViewModel> importContactFromExcelViewModel;

        public ImportFirmContactCommand(Mediator scope, IUserPermission userPermission, IDialogHelper dialogHelper,
            IInjectionFactory<Import.ImportContactFromExcelViewModel> importContactFromExcelViewModel) : base(scope)
        {
            this.userPermission = userPermission;
            this.dialogHelper = dialogHelper;
            this.importContactFromExcelViewModel = importContactFromExcelViewModel;
        }

        protected override void ExecuteCore(object parameter)
        {
            var view = new ImportEntityFromExcelView()
            {
                Title = this.Title,
            };

            var importViewModel = importContactFromExcelViewModel.Create();
            // Initialize runs before ShowModal, so the view model is set up before the window
            // appears.
            importViewModel.Initialize();

            dialogHelper.ShowModal(view, importViewModel);
        }

        /// <summary>
        /// The write-firm check is the only permission rule this class defines; it does not
        /// override CanExecuteCore.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new System.Collections.Generic.List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteFirmPermission(this.userPermission),
            };
        }
    }
}
