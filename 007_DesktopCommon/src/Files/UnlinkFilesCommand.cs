/*
 * Implements the command that unlinks the selected files from their contexts after the user
 * confirms. It is available only when the selected files are all the same type and none is read
 * only for the user. Every file-with-context selection must also carry a context, and the file
 * service must agree to the unlink. The actual unlink is left to the file service.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Common.Files {
	public class UnlinkFilesCommand : DesktopCommand
	{
		private readonly IUserPermission userPermission;
		private readonly IMessageBoxService messageBoxService;
		private readonly IDesktopGenericFileService desktopGenericFileService;

		public UnlinkFilesCommand(Mediator scope, IUserPermission userPermission, IMessageBoxService messageBoxService,
			IDesktopGenericFileService desktopGenericFileService) : base(scope)
		{
			this.userPermission = userPermission;
			this.messageBoxService = messageBoxService;
			this.desktopGenericFileService = desktopGenericFileService;
			// Both selections feed CanExecuteCore, so a change in either must re-evaluate whether
			// the command is enabled.
			RefreshCanExecuteWhenSelectionChange<Domain.File>();
			RefreshCanExecuteWhenSelectionChange<FileWithContext>();
		}

		public override string Title => Language.GetLang("LANG_UNLINK_FROM_FILES");

		protected override bool CanExecuteCore(object parameter)
		{
			var selectedFiles = Scope.For<Domain.File>().Selection.Get();

			// The first file's type is the reference, so a mixed selection, for example a File
			// plus a subclass instance, disables the command.
			var firstEntityType = selectedFiles.FirstOrDefault()?.GetType();
			if (!selectedFiles.Any() ||
			    selectedFiles.Any(f => f.GetType() != firstEntityType || f.IsReadOnly(userPermission)))
			{
				return false;
			}

			var selectedFilesWithContext = Scope.For<FileWithContext>().Selection.Get();
			// Every selected file must carry a context, since unlinking means removing it from
			// that context.
			if (!selectedFilesWithContext.Any() || selectedFilesWithContext.Any(f => f.FileContext == null))
			{
				return false;
			}
			return desktopGenericFileService.CanUnlinkFiles(selectedFilesWithContext);

		}

		protected override void ExecuteCore(object parameter)
		{
			var filesWithContext = Scope.For<FileWithContext>().Selection.Get().ToList();
			UnlinkFiles(filesWithContext);
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			// Any single one of the three permissions is enough.
			return new[]
			{
				new HasOneOfPermission(new HasAtLeastWriteSystemPermission(userPermission),
					new HasAtLeastLimitedRoomPermission(userPermission),
					new HasAtLeastLimitedEquipmentPermission(userPermission))
			};
		}

		private bool AskUnlinkFiles(IList<FileWithContext> filesWithContext)
		{
			// One file is named in the question; two or more are reported only by count.
			var question = filesWithContext.Count == 1
				? Language.GetLang("LANG_CONFIRM_UNLINK_FILE").FormatWith(filesWithContext.First().File.Name)
				: Language.GetLang("LANG_CONFIRM_UNLINK_FILES").FormatWith(filesWithContext.Count);

			return messageBoxService.Confirm(question, string.Empty);
		}

		private void UnlinkFiles(IList<FileWithContext> filesWithContext)
		{
			// Declining the confirmation leaves everything linked.
			if (!AskUnlinkFiles(filesWithContext))
			{
				return;
			}
			desktopGenericFileService.UnlinkFiles(filesWithContext);
		}
	}
}
