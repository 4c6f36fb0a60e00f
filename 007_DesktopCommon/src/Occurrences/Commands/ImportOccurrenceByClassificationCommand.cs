/*
 * Opens a modal Excel import dialog for occurrences matched by classification number. The command
 * is available only when the classification-numbering database preference holds a non-empty
 * string. That value is read once, in the constructor, so an existing instance never sees later
 * preference changes. Each run builds a fresh window and a fresh view model from the injection
 * factory.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Occurrences.Import;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Preferences;
using Integration.Office.Import;
using Languages;
using System.Collections.Generic;

namespace Desktop.Common.Occurrences.Commands
{
	public class ImportOccurrenceByClassificationCommand : DesktopCommand
	{
        private readonly IUserPermission userPermission;
        private readonly IDialogHelper dialogHelper;
        private readonly IInjectionFactory<ImportOccurrenceFromExcelByClassificationNumberViewModel> importOccurrenceFromExcelViewModel;

        public override string Title { get; } = Language.GetLang("LANG_IMPORT_OR_UPDATE_OCCURRENCES_BY_CLASSIFICATION");
        private readonly string classificationSystem;

        public ImportOccurrenceByClassificationCommand(Mediator scope, IUserPermission userPermission, IDbPreferenceService preferenceService, IDialogHelper dialogHelper, IInjectionFactory<ImportOccurrenceFromExcelByClassificationNumberViewModel> importOccurrenceFromExcelViewModel) : base(scope)
		{
            this.userPermission = userPermission;
            this.dialogHelper = dialogHelper;
            this.importOccurrenceFromExcelViewModel = importOccurrenceFromExcelViewModel;
            // The explicit cast throws InvalidCastException if the stored preference object is not
            // a string.
            classificationSystem = (string)preferenceService.GetDatabasePreference("classification-numbering", null);
		}

        protected override bool CanExecuteCore(object parameter)
        {
            if (string.IsNullOrEmpty(classificationSystem))
            {
                return false;
            }
            return true;
        }

        protected override void ExecuteCore(object parameter)
		{
            var importWindow = new ImportEntityFromExcelView
			                   {
				                   Title = Title
			                   };

			var viewModel = this.importOccurrenceFromExcelViewModel.Create();
			// Initialize runs before ShowModal, so the view model is prepared before the modal
			// dialog opens.
			viewModel.Initialize();

            dialogHelper.ShowModal(importWindow, viewModel);
		}

        /// <summary>
        /// Only limited equipment permission is required here; the preference check in
        /// CanExecuteCore applies on top of it.
        /// </summary>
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
