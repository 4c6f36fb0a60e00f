/*
 * Lets the user pick a single file from disk, creates a file record linked to every selected file
 * classification, and then opens that record. ExecuteCore reads the classification selection and
 * stops if it is empty. AddFileForClassifications then shows the dialog, which the base is set to
 * single-selection mode for, and hands the created file to a new OpenFileDialogCommand.
 */
using System;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.Notification;
using Languages;
using File = System.IO.File;

namespace Desktop.Common.Files
{
	public class AddFileAndLinkToCommand : AddFileCommandBase
	{
		private readonly IUserPermission userPermission;
		private readonly Lazy<IGenericFileService> genericFileService;
		private readonly Func<OpenFileDialogCommand> openFileDialogCommandFactory;

		public AddFileAndLinkToCommand(Mediator scope, IUserPermission userPermission, Lazy<IGenericFileService> genericFileService, Lazy<IFileService> fileService,
			Func<OpenFileDialogCommand> openFileDialogCommandFactory)
			: base(scope, genericFileService, fileService, FileSelectionMode.Single)
		{
			this.userPermission = userPermission;
			this.genericFileService = genericFileService;
			this.openFileDialogCommandFactory = openFileDialogCommandFactory;

			// CanExecuteCore depends on the classification selection, so this re-evaluates it
			// whenever that selection changes; without it the command's enabled state would go
			// stale.
			RefreshCanExecuteWhenSelectionChange<FileClassification>();
		}

		public override string Title => Language.GetLang("LANG_ADD");

		protected override bool CanExecuteCore(object parameter)
		{
			return HaveEditableSelection<FileClassification>(userPermission);
		}

		protected override void ExecuteCore(object parameter)
		{
			var fileClassifications = Scope.For<FileClassification>().Selection.Get();
			// An empty selection returns here, before any dialog is shown.
			if (!fileClassifications.Any())
				return;

			AddFileForClassifications(fileClassifications);
		}

		protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			// A single check that passes if the user holds any one of the three permissions.
			yield return new HasOneOfPermission(new HasAtLeastWriteSystemPermission(userPermission),
				new HasAtLeastLimitedRoomPermission(userPermission),
				new HasAtLeastLimitedEquipmentPermission(userPermission));
		}

		private void AddFileForClassifications(System.Collections.Generic.IEnumerable<FileClassification> fileClassifications)
		{
			// FirstOrDefault yields null when the dialog returns no files, and in that case
			// nothing is created.
			var chosenFile = OpenDialog().Files.FirstOrDefault();
			if (chosenFile != null)
			{
				var file = genericFileService.Value.CreateFor(chosenFile.Name, chosenFile.PathAndFileName, fileClassifications);
				// The factory is called once per execution, so each created file is opened by a
				// fresh command instance.
				openFileDialogCommandFactory().Execute(file);
			}
		}
	}
}
