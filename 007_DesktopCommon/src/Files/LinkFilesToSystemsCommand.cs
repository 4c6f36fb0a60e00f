/*
 * Links files chosen by the user to the selected systems and requires write permission on systems.
 * ExecuteCore passes the system selection to the base LinkFilesToEntities, which calls
 * OnLinkFilesToEntities with the chosen files. For each non-null file, systems absent from its
 * FileData are added before it is saved without progress reporting. Then one after-edit event is
 * fired for the systems. The constructor registers no selection or focus refresh of its own.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Files;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.FileServices;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using File = Domain.File;

namespace Desktop.Common.Files
{
	using System = Domain.System;

	public class LinkFilesToSystemsCommand : LinkFilesCommandBase<System, SystemFile>
	{
		private readonly IFilePersisterServiceFactory filePersisterFactory;
		private readonly IUserPermission userPermission;

		public LinkFilesToSystemsCommand(Mediator scope, IFilePersisterServiceFactory filePersisterFactory, Lazy<IGenericFileService> genericFileService, Lazy<IFileClassificationService> classificationService, IUserPermission userPermission, IItemPropertyMapperFactory itemPropertyMapperFactory, IDbItemBuilderFactory itemMapperBuilderFactory, IInjectionFactory<IColumnBuilder<SystemFile>> columnBuilderFactory, Lazy<ILegacyDialog> legacyDialog)
			: base(scope, genericFileService, classificationService, legacyDialog, itemPropertyMapperFactory, columnBuilderFactory, itemMapperBuilderFactory)
		{
			this.filePersisterFactory = filePersisterFactory;
			this.userPermission = userPermission;
		}

		public override string Title => Language.GetLang("LANG_LINK_TO_FILES");

		protected override bool CanExecuteCore(object parameter)
		{
			// This uses the non-generic HaveEditableSelection, with the user's permission as the
			// only input.
			return HaveEditableSelection(userPermission);
		}

		protected override void ExecuteCore(object parameter)
		{
			var systems = Scope.For<System>().Selection.Get();
			LinkFilesToEntities(systems);
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<IStaticPermissionCheck> { new HasAtLeastWriteSystemPermission(userPermission) };
		}

		protected override void OnLinkFilesToEntities(IEnumerable<System> systems, IEnumerable<File> selectedFiles)
		{
			foreach (var file in selectedFiles)
				if (file != null)
				{
					var fileData = new FileData(file);
					// The systems sequence is enumerated again for every file, and once more by
					// AsList after the loop.
					foreach (var system in systems)
						if (!fileData.Systems.Contains(system))
							fileData.Systems.Add(system);

					// Saves happen one file at a time; if one throws, earlier files keep their new
					// links and no event is fired.
					filePersisterFactory.GetFor(file, fileData).Save(new NoFileProgress());
				}

			// The event lists every selected system, whether or not any new link was actually
			// added.
			Scope.For<System>().Edit.After.Fire(systems.AsList());
		}
	}
}
