/*
 * Opens one file through the file service, which is created lazily on the first execution.
 * Availability is checked again when the file selection or a file item changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Common.Files
{
	public class OpenFileCommand : DesktopCommand
	{
		private readonly IUserPermission user;
		private readonly Lazy<IFileService> fileService;

		public OpenFileCommand(Mediator scope, IUserPermission user, Lazy<IFileService> fileService) : base(scope)
		{
			this.user = user;
			this.fileService = fileService;
			this.RefreshCanExecuteWhenSelectionChange<File>();
			this.RefreshCanExecuteWhenItemChange<File>();
		}

		public override string Title => Language.GetLang("LANG_OPEN");

		protected override bool CanExecuteCore(object parameter)
		{
			var selection = this.Scope.For<File>().Selection.Get();
			// Enabled only for exactly one saved file, and only when the file to open (the parameter,
			// else the selected one) is readable.
			if (selection.Count != 1 || selection.First().IsNew)
			{
				return false;
			}

			return (parameter as File ?? selection.First()).CanBeRead(this.user);
		}

		protected override void ExecuteCore(object parameter)
		{
			// A File passed as the parameter takes precedence over the selection, but
			// CanExecuteCore still demands exactly one saved selected file in either case. With no
			// parameter, the single selected file is opened.
			var file = parameter as File;
			if (file == null)
			{
				file = this.Scope.For<File>().Selection.Get().First();
			}

			this.fileService.Value.OpenFile(file, this.Scope);
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			// No static permission is needed, because readability is checked in CanExecuteCore.
			return DesktopCommand.EmptyPermissionChecks;
		}
	}
}
