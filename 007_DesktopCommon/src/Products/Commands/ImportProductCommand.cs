/*
 * Opens a modal dialog for importing or updating products from an Excel file. ExecuteCore builds a
 * fresh view titled with the command's Title, obtains a new view model from the injected factory,
 * initializes it and only then hands both to the dialog helper. GetMinimumPermissions limits the
 * command to users with at least write permission on equipment.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Integration.Office.Import;
using Languages;

namespace Desktop.Common.Products.Commands
{
	public class ImportProductCommand : DesktopCommand
	{
		private readonly IUserPermission userPermission;
		private readonly IDialogHelper dialogHelper;
		private readonly IInjectionFactory<ImportProductFromExcelViewModel> importProductFromExcelViewModel;

		public override string Title { get; } = Language.GetLang("LANG_IMPORT_OR_UPDATE_PRODUCTS_FROM_EXCEL");

		public ImportProductCommand(
			Mediator scope,
			IUserPermission userPermission,
			IDialogHelper dialogHelper,
			IInjectionFactory<ImportProductFromExcelViewModel> importProductFromExcelViewModel)
			: base(scope)
		{
			this.userPermission = userPermission;
			this.dialogHelper = dialogHelper;
			this.importProductFromExcelViewModel = importProductFromExcelViewModel;
		}

		protected override void ExecuteCore(object parameter)
		{
			var importEntityFromExcelView = new ImportEntityFromExcelView { Title = Title };
			// A new view model is created on every execution, and it must be initialized before
			// ShowModal binds it to the view.
			var vm = importProductFromExcelViewModel.Create();
			vm.Initialize();

			dialogHelper.ShowModal(importEntityFromExcelView, vm);
		}

		/// <summary>
		/// This is the single static check for this command, so write-equipment permission alone
		/// decides whether it is available.
		/// </summary>
		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<IStaticPermissionCheck>
			{
				new HasAtLeastWriteEquipmentPermission(userPermission)
			};
		}
	}
}
