/*
 * Opens a modal Excel import dialog for creating or updating occurrences. It does not override
 * CanExecuteCore and registers no refresh triggers, so its availability rests on the base command
 * and its single minimum permission, at least limited equipment permission. Each run creates a new
 * window and a new view model from the injection factory.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Integration.Office.Import;
using Frontend.WPF.Dialogs;
using Languages;
using Frontend.WPF.Services;
using Desktop.Common.Occurrences.Import;

namespace Desktop.Common.Occurrences.Commands
{
	public class ImportOccurrenceCommand : DesktopCommand
	{
        private readonly IUserPermission userPermission;
        private readonly IDialogHelper dialogHelper;
        private readonly IInjectionFactory<ImportOccurrenceFromExcelViewModel> importOccurrenceFromExcelViewModel;

        public override string Title { get; } = Language.GetLang("LANG_IMPORT_OR_UPDATE_OCCURRENCES");

		public ImportOccurrenceCommand(Mediator scope, IUserPermission userPermission, IDialogHelper dialogHelper, IInjectionFactory<ImportOccurrenceFromExcelViewModel> importOccurrenceFromExcelViewModel) : base(scope)
		{
            this.userPermission = userPermission;
            this.dialogHelper = dialogHelper;
            this.importOccurrenceFromExcelViewModel = importOccurrenceFromExcelViewModel;
		}

		protected override void ExecuteCore(object parameter)
		{
            var importWindow = new ImportEntityFromExcelView
			                   {
				                   Title = Title
			                   };

			var viewModel = importOccurrenceFromExcelViewModel.Create();
			// Initialize runs before ShowModal, so the view model is prepared before the modal
			// dialog opens. A new instance per run means no state carries over between imports.
			viewModel.Initialize();

            dialogHelper.ShowModal(importWindow, viewModel);
		}

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() 
        {
            var permissions = new List<IStaticPermissionCheck>
                              {
                                  new HasAtLeastLimitedEquipmentPermission(userPermission)
                              };
       
            return permissions;
        }
    }
}
