/*
 * Shows the properties dialog for one file. The dialog is a FileDialogViewModel over a new
 * FileDialogView, built with the lazily created view-model factory and the perspective module.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Languages;

namespace Desktop.Common.Files
{
	public class OpenFileDialogCommand : DesktopCommand
	{
		private readonly GetMainWindow getMainWindow;
		private readonly IUserPermission user;
		private readonly IPerspectiveModule module;
		private readonly System.Lazy<FileViewModelFactory> fileViewModelFactory;

		public OpenFileDialogCommand(Mediator scope, GetMainWindow getMainWindow, IUserPermission user, System.Lazy<FileViewModelFactory> fileViewModelFactory, IPerspectiveModule module) : base(scope)
		{
			this.getMainWindow = getMainWindow;
			this.user = user;
			this.fileViewModelFactory = fileViewModelFactory;
			this.module = module;
			this.RefreshCanExecuteWhenSelectionChange<File>();
			this.RefreshCanExecuteWhenItemChange<File>();
		}

		public override string Title => Language.GetLang("LANG_PROPERTIES");

		protected override bool CanExecuteCore(object parameter)
		{
			// A File passed as the parameter skips the selection checks, so only its readability
			// matters. Without one, exactly one saved file must be selected.
			var file = parameter as File;
			if (file == null)
			{
				var selection = this.Scope.For<File>().Selection.Get();
				if (selection.Count != 1 || selection.First().IsNew)
				{
					return false;
				}

				file = selection.First();
			}

			return file.CanBeRead(this.user);
		}

		protected override void ExecuteCore(object parameter)
		{
			var file = parameter as File;
			if (file == null)
			{
				file = this.Scope.For<File>().Selection.Get().First();
			}

			// getMainWindow is called twice: once for the view and once for the owner below.
			var viewModel = new FileDialogViewModel(new FileDialogView(this.getMainWindow()), file, this.fileViewModelFactory.Value, this.module);
			var owner = this.getMainWindow();
			// Without a main window the dialog is shown non-modally; otherwise it is shown modal
			// to that window.
			if (owner == null)
			{
				DialogHelper.Show(viewModel.View, viewModel, false);
			}
			else
			{
				DialogHelper.ShowModal(viewModel.View, owner, true);
			}
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			// No static permission is required, because readability is checked in CanExecuteCore.
			return DesktopCommand.EmptyPermissionChecks;
		}
	}
}
