/*
 * Links files chosen by the user to the selected occurrences, but only while an occurrence view
 * holds focus. ExecuteCore hands the selection to the base LinkFilesToEntities, which calls
 * OnLinkFilesToEntities with the chosen files. For each non-null file, the file's FileData gains
 * the missing occurrences and is saved. After that, a single after-edit event carries all the
 * occurrences. The minimum permission is an injected check object rather than one built from
 * userPermission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Files;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.FileServices;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using File = Domain.File;

namespace Desktop.Common.Files
{
	public class LinkFilesToOccurrencesCommand : LinkFilesCommandBase<Occurrence, OccurrenceFile>
	{
		private readonly IUserPermission userPermission;
		private readonly IFilePersisterServiceFactory filePersisterFactory;
		/// <summary>
		/// This injected check is returned as the only minimum permission, so userPermission is
		/// used only for the selection-editability test.
		/// </summary>
		private readonly HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission;

		public LinkFilesToOccurrencesCommand(Mediator scope, IUserPermission userPermission, IFilePersisterServiceFactory filePersisterFactory,
			Lazy<IGenericFileService> genericFileService, Lazy<IFileClassificationService> classificationService, IItemPropertyMapperFactory itemPropertyMapperFactory, IDbItemBuilderFactory itemMapperBuilderFactory, Lazy<ILegacyDialog> legacyDialog,
			IInjectionFactory<IColumnBuilder<OccurrenceFile>> columnBuilderFactory,
			HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission)
			: base(scope, genericFileService, classificationService, legacyDialog, itemPropertyMapperFactory, columnBuilderFactory, itemMapperBuilderFactory)
		{
			this.userPermission = userPermission;
			this.filePersisterFactory = filePersisterFactory;
			this.atLeastLimitedEquipmentPermission = atLeastLimitedEquipmentPermission;

			// CanExecuteCore depends on which entity type has focus, so focus changes must trigger
			// a re-evaluation.
			RefreshCanExecuteWhenFocusChange();
		}

		public override string Title => Language.GetLang("LANG_LINK_TO_FILES");

		protected override bool CanExecuteCore(object parameter)
		{
			// An editable occurrence selection is not enough on its own; if another entity type is
			// focused, the command stays disabled.
			if (Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
				return false;

			return HaveEditableSelection<Occurrence>(userPermission);
		}

		protected override void ExecuteCore(object parameter)
		{
			var occurrences = Scope.For<Occurrence>().Selection.Get();
			LinkFilesToEntities(occurrences);
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<IStaticPermissionCheck>
			{
				atLeastLimitedEquipmentPermission,
			};
		}

		protected override void OnLinkFilesToEntities(IEnumerable<Occurrence> occurrences, IEnumerable<File> selectedFiles)
		{
			foreach (var file in selectedFiles)
				if (file != null)
				{
					var fileData = new FileData(file);
					// The occurrences sequence is not materialised, so it is enumerated once per
					// file and once more for ToList below.
					foreach (var occurrence in occurrences)
						if (!fileData.Occurrences.Contains(occurrence))
							fileData.Occurrences.Add(occurrence);

					// Each save is separate; an exception on one file leaves the previous files
					// saved and skips the event.
					filePersisterFactory.GetFor(file, fileData).Save(new NoFileProgress());
				}

			// ToList hands the listeners a concrete list of every selected occurrence, including
			// ones that were already linked.
			Scope.For<Occurrence>().Edit.After.Fire(occurrences.ToList());
		}
	}
}
