/*
 * Downloads the selected files through the file service. The command is enabled only when at least
 * one file is selected, none of them is unsaved and each one can be read by the current user.
 * Availability is checked again when the file selection or a file item changes.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Common.Files
{
	public class DownloadFileCommand : DesktopCommand
	{
		private readonly IUserPermission user;
		private readonly IFileService fileService;

		public DownloadFileCommand(Mediator scope, IUserPermission user, IFileService fileService) : base(scope)
		{
			this.user = user;
			this.fileService = fileService;
			this.RefreshCanExecuteWhenSelectionChange<File>();
			this.RefreshCanExecuteWhenItemChange<File>();
		}

		public override string Title => Language.GetLang("LANG_DOWNLOAD");

		protected override bool CanExecuteCore(object parameter)
		{
			var selection = this.Scope.For<File>().Selection.Get();
			if (!selection.Any() || selection.Any(f => f.IsNew))
			{
				return false;
			}

			return selection.All(f => f.CanBeRead(this.user));
		}

		protected override void ExecuteCore(object parameter)
		{
			var selection = this.Scope.For<File>().Selection.Get();
			this.fileService.DownloadFiles(selection, this.Scope);
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			// No static permission is required, because access is decided per file in
			// CanExecuteCore.
			return DesktopCommand.EmptyPermissionChecks;
		}
	}
}
