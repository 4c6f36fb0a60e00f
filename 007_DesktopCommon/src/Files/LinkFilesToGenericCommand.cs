/*
 * Links existing files to the selected entities of whichever file-supporting entity type is in
 * focus. The type is resolved from the focus as for adding files, with the last type seen by
 * CanExecuteCore as fallback. Execution looks up the file type for that entity type and opens the
 * multi-select file dialog of the legacy dialog service for it. The dialog gets classification,
 * search, count and reload functions from the base class. On confirmation, each chosen file is
 * linked to every selected entity inside an edit of those entities, then saved through a file
 * persister. Generic steps run through MethodCalls.CallGeneric because both types are known only
 * at run time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain;
using Domain.Services.Files;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.FileServices;
using Frontend.Infrastructure.Notification;
using MethodCalls = Infrastructure.MethodCalls;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Desktop.Common.Files
{
	public class LinkFilesToGenericCommand : LinkFilesCommandBase
	{
		private readonly IUserPermission userPermission;
		private readonly IGenericFileTypeService genericFileTypeService;
		private readonly Lazy<IGenericFileService> genericFileService;
		private readonly IFilePersisterServiceFactory filePersisterFactory;
		private readonly Lazy<ILegacyDialog> legacyDialog;
		/// <summary>
		/// Set by CanExecuteCore whenever a type resolves, and null until then.
		/// </summary>
		private Type lastSupportFileType;

		public LinkFilesToGenericCommand(Mediator scope, IUserPermission userPermission, IGenericFileTypeService genericFileTypeService,
			Lazy<IGenericFileService> genericFileService, IItemPropertyMapperFactory itemPropertyMapperFactory,
			IDbItemBuilderFactory itemMapperBuilderFactory, Lazy<IFileClassificationService> classificationService,
			IFilePersisterServiceFactory filePersisterFactory, Lazy<ILegacyDialog> legacyDialog)
			: base(scope, genericFileService, itemPropertyMapperFactory, itemMapperBuilderFactory, classificationService)
		{
			this.userPermission = userPermission;
			this.genericFileTypeService = genericFileTypeService;
			this.genericFileService = genericFileService;
			this.filePersisterFactory = filePersisterFactory;
			this.legacyDialog = legacyDialog;
		}

		public override string Title => Language.GetLang("LANG_LINK_TO_TYPE");

		/// <summary>
		/// Opens the file picker for the document type of the resolved entity type; the files
		/// picked are linked to every selected entity of it.
		/// </summary>
		protected override void ExecuteCore(object parameter)
		{
			var entityType = ResolveRelatedFileType();
			// Nothing happens if no entity type resolves or if the generic file type service has
			// no file type for it.
			if (entityType == null || genericFileTypeService.GetFileTypeFor(entityType) == null)
				return;

			MethodCalls.CallGeneric(this, entityType, x => x.LinkSelectionToFiles<ISupportFile>());
		}

	    protected override bool CanExecuteCore(object parameter)
	    {
	        var firstFileType = ResolveRelatedFileType();
	        if (firstFileType == null)
	            return false;

	        lastSupportFileType = firstFileType;
	        // Items that do not implement ISupportFile are dropped; an empty result disables the
	        // command.
	        var selection = this.Scope.For(firstFileType).Selection.Get().OfType<ISupportFile>().AsList();

	        if (!selection.Any())
				return false;

			var accessCheckFunc = genericFileService.Value.CanEditFileFunc(firstFileType, userPermission);
			return selection.All(a => accessCheckFunc(a));
		}

		protected override IEnumerable<Commands.IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<Commands.IStaticPermissionCheck>
			{
				new Desktop.Common.Commands.StaticRules.HasOneOfPermission(
					new Desktop.Common.Commands.StaticRules.HasAtLeastWriteSystemPermission(userPermission),
					new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedRoomPermission(userPermission),
					new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(userPermission))
			};
		}

		/// <summary>
		/// Same resolution order as in the add command: the focused type, then any focused view
		/// model with a supported entity type, then lastSupportFileType.
		/// </summary>
		private Type ResolveRelatedFileType()
		{
			var focusedType = Scope.Focus.GetFocusedEntityType();
			if (genericFileTypeService.SupportFileTypes.Contains(focusedType))
				return focusedType; //Link uppon know supported file types

			focusedType = Scope.Focus.FindFocusedEntityType((viewModelType, entityType) => genericFileTypeService.SupportFileTypes.Contains(entityType));
			if (focusedType != null)
				return focusedType;//Link on known supported list i.e. Person

		    return lastSupportFileType;
		}

		private void LinkEntitiesToFile<TFile>(
			string title,
			Action<IEnumerable<File>> callback,
            Func<FileClassification, IList<File>> leavesFunc
            )
            where TFile : File, new()
		{
            // The column builder factory for TFile is taken from the global DI container, because
            // TFile is only fixed at run time and cannot be injected into the constructor.
            var columnBuilder = Frontend.Infrastructure.DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<TFile>>>();
            legacyDialog.Value.FileMultiple(
				title, 
				callback, 
				(FileClassification fc) => leavesFunc(fc).Cast<TFile>().AsList(),
				(string searchText, SortDescriptionCollection sortList, ICollection<AttributeDefinition> searchAttributes) => SearchFiles<TFile>(searchText, sortList, searchAttributes),
				GetFileCountAttribute<TFile>(),
                ReloadFiles,
                columnBuilder,
				true);
		}

		private void LinkSelectionToFiles<TEntity>() where TEntity : class, ISupportFile
		{
			// The selection is read once, before the dialog opens, and the callback links the
			// chosen files to these entities.
			var entities = Scope.For<TEntity>().Selection.Get().AsList();
			var fileType = genericFileTypeService.GetFileTypeFor(typeof(TEntity));
			Action<IEnumerable<File>> callback = files => OnLinkFilesToEntities(entities, files);
			Func<FileClassification, IList<File>> leavesFunc = GetFilesForClassification<TEntity>;
			// fileType picks the File subtype that the dialog lists for this entity type.
			MethodCalls.CallGeneric(this, fileType, x => x.LinkEntitiesToFile<File>(GetLinkFileTitle(typeof(TEntity)), callback, leavesFunc));
		}

		private void OnLinkFilesToEntities<TEntity>(IEnumerable<TEntity> entities, IEnumerable<File> selectedFiles) where TEntity : class
		{
			// DoLinkFilesToEntities gets the entity collection that ExecuteMany passes to the
			// callback.
			Scope.For<TEntity>().Edit.ExecuteMany(entities.AsList(), _ => DoLinkFilesToEntities(_, selectedFiles));
		}

        /// <summary>
        /// Null entries among the chosen files are skipped. Each file is linked to all entities and
        /// saved by itself before the next file, so an exception from Save leaves the earlier files
        /// saved. The result is true whenever no exception escapes.
        /// </summary>
        private bool DoLinkFilesToEntities<TEntity>(IEnumerable<TEntity> entities, IEnumerable<File> selectedFiles)
        {
            foreach (var file in selectedFiles)
            {
                if (file == null)
                    continue;
                var fileData = new FileData(file);
                foreach (var e in entities)
                    fileData.LinkTo(e);
                // NoFileProgress is passed because this save reports no progress.
                filePersisterFactory.GetFor(file, fileData).Save(new NoFileProgress());
            }

            return true;
        }

        private string GetLinkFileTitle(Type focusedType)
		{
			var translatedType = GenericFileHelpers.EntityTypeTranslated(focusedType);
			// As in the add command: a missing translation becomes the dialog title unchanged;
			// otherwise the type name is followed by the link text.
			return string.IsNullOrEmpty(translatedType) ? translatedType : $"{translatedType}: {Language.GetLang("LANG_LINK_TO_TYPE")}";
		}
	}
}
