using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Frontend.Controls.WPF;
using Frontend.Infrastructure.FileServices;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Common.Files
{
	public class DeleteFileCommand : DesktopCommand
	{
		private readonly IUserPermission userPermission;
		private readonly IErrorPresenter errorPresenter;
		private readonly IDbItemMapperFactory mapperFactory;
		private readonly IMessageBoxService messageBoxService;
		private readonly Lazy<FileDeleteManager> fileDeleter;

		public DeleteFileCommand(Mediator scope, IUserPermission userPermission, IErrorPresenter errorPresenter, IDbItemMapperFactory mapperFactory, IMessageBoxService messageBoxService, Lazy<FileDeleteManager> fileDeleter) : base(scope)
		{
			this.fileDeleter = fileDeleter;
			this.userPermission = userPermission;
			this.errorPresenter = errorPresenter;
			this.mapperFactory = mapperFactory;
			this.messageBoxService = messageBoxService;
			this.RefreshCanExecuteWhenSelectionChange<File>();
			this.RefreshCanExecuteWhenItemChange<File>();
		}

		public override string Title => Language.GetLang("LANG_DELETE");

		protected override bool CanExecuteCore(object parameter)
		{
			var selection = this.Scope.For<File>().Selection.Get();
			// New, unsaved files cannot be deleted, and an empty selection disables the command.
			if (!selection.Any() || selection.Any(f => f.IsNew))
			{
				return false;
			}

			// A single read-only file disables deletion for the whole selection.
			return selection.All(f => !f.IsReadOnly(this.userPermission));
		}

		protected override void ExecuteCore(object parameter)
		{
			// The selection is copied once so that the confirmation text and the loop see the same
			// files; the After event gets only the files that were deleted.
			var selection = this.Scope.For<File>().Selection.Get().ToList();
			var message = this.GetMessage(selection);

			if (!this.messageBoxService.Confirm(message, Language.GetLang("LANG_DELETE")))
			{
				return;
			}

			var fileDeleter = this.fileDeleter.Value;
			var deletedFiles = new List<File>();

			foreach (var file in selection)
			{
				// A base File has no table name; the loop stops at that file, and files deleted
				// before it are still reported through the After event.
				var tableName = this.GetFileTableName(file);
				if (string.IsNullOrEmpty(tableName))
				{
					this.messageBoxService.Stop(string.Format(Language.GetLang("LANG_ERROR_DELETING_FILE"), file.Name), Language.GetLang("LANG_DELETE"));
					break;
				}

				try
				{
					// A false result stops the loop; earlier deletions in the same run are still
					// announced through the After event.
					var deleted = fileDeleter.Delete(file.Id, tableName);
					if (!deleted)
					{
						this.messageBoxService.Stop(string.Format(Language.GetLang("LANG_ERROR_DELETING_FILE"), file.Name), Language.GetLang("LANG_DELETE"));
						break;
					}
					deletedFiles.Add(file);
				}
				catch (Exception e)
				{
					// An exception is shown and the loop goes on; the failed file is not passed to
					// the After event below.
					errorPresenter.PresentError(Language.GetLang("LANG_DELETE"), string.Format(Language.GetLang("LANG_ERROR_DELETING_FILE"), file.Name), e.Message);
				}
			}

			this.Scope.For<File>().Delete.After.Fire(deletedFiles);
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			// Any one of write-system, limited-room or limited-equipment permission is enough to
			// show the command.
			return new IStaticPermissionCheck[]
			{
				new Desktop.Common.Commands.StaticRules.HasOneOfPermission(
					new Desktop.Common.Commands.StaticRules.HasAtLeastWriteSystemPermission(this.userPermission),
					new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedRoomPermission(this.userPermission),
					new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(this.userPermission))
			};
		}

		private string GetFileTableName(File file)
		{
			// Only subclasses of File map to a table; an exact File instance has no relation name.
			if (file.GetType() == typeof(File))
			{
				return null;
			}
			return mapperFactory.Get(file.GetType()).RelationName;
		}

		private string GetMessage(IReadOnlyCollection<File> files)
		{
			string message;

			// Article and product files get their own confirmation text, used when at least one of
			// them is selected.
			var hasOccurrenceFileCategory = files.Where(f => f is ArticleFile || f is ProductFile).Any();

			if (hasOccurrenceFileCategory)
			{
				message = files.Count == 1 ? string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FILE_OCCURRENCE"), files.First().Name)
					: string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FILES_OCCURRENCE"), files.Count);
			}
			else
			{
				message = files.Count == 1 ? string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FILE"), files.First().Name)
					: string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FILES"), files.Count);
			}
			return message;
		}
	}
}
