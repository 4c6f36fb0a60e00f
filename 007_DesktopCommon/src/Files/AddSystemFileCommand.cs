/*
 * Adds one or more documents to the currently selected systems, with the base set to
 * multi-selection mode and AddFilesToSelection doing the adding. The command is enabled when the
 * system selection is editable for the user, is re-evaluated on each selection change, and
 * requires write permission on systems.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.Notification;
using Languages;
using File = Domain.File;

namespace Desktop.Common.Files
{
	using System = Domain.System;

	public class AddSystemFileCommand : AddFileCommandBase
	{
		private readonly IUserPermission userPermission;

		public AddSystemFileCommand(Mediator scope, IUserPermission userPermission, Lazy<IGenericFileService> genericFileService, Lazy<IFileService> fileService)
			: base(scope, genericFileService, fileService, FileSelectionMode.Multi)
		{
			this.userPermission = userPermission;
			RefreshCanExecuteWhenSelectionChange<System>();
		}

		public override string Title => Language.GetLang("LANG_ADD_DOCUMENTS");

		protected override bool CanExecuteCore(object parameter)
		{
			return HaveEditableSelection<System>(userPermission);
		}

		protected override void ExecuteCore(object parameter)
		{
			var systems = Scope.For<System>().Selection.Get();
			// The selection is passed on without an emptiness check here, unlike the
			// classification-based add command.
			AddFilesToSelection(systems);
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<IStaticPermissionCheck> { new HasAtLeastWriteSystemPermission(userPermission) };
		}
	}
}
