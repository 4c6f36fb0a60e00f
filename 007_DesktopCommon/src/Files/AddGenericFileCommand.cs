/*
 * Adds files from disk to the selected entities of whichever file-supporting entity type is in
 * focus, not to one fixed type. Both CanExecuteCore and ExecuteCore resolve that type from the
 * focus, falling back to the type remembered by the last successful check. Each picked path
 * becomes one File created by the generic file service for the matching entities. The files are
 * then applied through an edit of the selection. Generic helpers are reached with
 * MethodCalls.CallGeneric because the entity type is known only at run time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Domain;
using File = Domain.File;
using Domain.Services.Files;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Utils;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Languages;
using Microsoft.Win32;

namespace Desktop.Common.Files
{
    public class AddGenericFileCommand : AddFileCommandBase
	{
		private readonly IUserPermission userPermission;
		private readonly IGenericFileTypeService genericFileTypeService;
		private readonly Lazy<IGenericFileService> genericFileService;
	    /// <summary>
	    /// Written by CanExecuteCore whenever a type resolves. It stays null until then, so
	    /// ResolveRelatedFileType can return null before the first successful check.
	    /// </summary>
	    private Type lastSupportFileType;

		public AddGenericFileCommand(Mediator scope, IUserPermission userPermission, IGenericFileTypeService genericFileTypeService,
			Lazy<IGenericFileService> genericFileService, Lazy<IFileService> fileService)
			: base(scope, genericFileService, fileService, FileSelectionMode.Multi)
		{
			this.userPermission = userPermission;
			this.genericFileTypeService = genericFileTypeService;
			this.genericFileService = genericFileService;
		}

		public override string Title => Language.GetLang("LANG_ADD");

		/// <summary>
		/// The resolved type is kept as lastSupportFileType, so the command stays usable after
		/// focus moves away; every selected entity of it must accept files from this user.
		/// </summary>
		protected override bool CanExecuteCore(object parameter)
		{
			var entityType = ResolveRelatedFileType();
			if (entityType == null)
				return false;

			lastSupportFileType = entityType;
			// Selected items that do not implement ISupportFile are dropped, and an empty result
			// disables the command.
			var selection = Scope.For(entityType).Selection.Get().OfType<ISupportFile>().AsList();
			if (!selection.Any())
				return false;

			var accessCheckFunc = genericFileService.Value.CanEditFileFunc(entityType, userPermission);
			return selection.All(entity => accessCheckFunc(entity));
		}

		/// <summary>
		/// One file per picked path for the whole selection of the resolved type, added through an
		/// edit of those entities.
		/// </summary>
		protected override void ExecuteCore(object parameter)
		{
			var entityType = ResolveRelatedFileType();
			if (entityType == null)
				return;

			var selection = Scope.For(entityType).Selection.Get().OfType<ISupportFile>().AsList();
			if (!selection.Any())
				return;

			// CreateFor gives null when no selected entity matches entityType, so those entries
			// are filtered out, and an empty list ends the command without any edit.
			var files = OpenDialog(GetOpenFileTitle(entityType)).Files
				.Select(fileOnDisk => CreateFor(entityType, fileOnDisk.Name, fileOnDisk.PathAndFileName, selection))
				.Where(file => file != null).AsList();
			if (!files.Any())
				return;

			// NotifyEdit is reached through MethodCalls.CallGeneric with entityType, because
			// Scope.For<TEntity> needs a type argument that is known here only at run time.
			MethodCalls.CallGeneric(this, entityType, x => x.NotifyEdit<ISupportFile>(selection, files));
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

		private void NotifyEdit<TEntity>(IList<ISupportFile> selection, IList<File> files) where TEntity : class
		{
			var selectionForEdit = selection.OfType<TEntity>();
			// The edit callback ignores its argument and passes the already created files to
			// OnFilesCreated.
			Scope.For<TEntity>().Edit.ExecuteMany(selectionForEdit, _ => OnFilesCreated(files));
		}

		private File CreateFor(Type entityType, string fileName, string pathAndFile, IEnumerable<ISupportFile> entities)
		{
			return MethodCalls.CallGeneric(this, entityType, x => x.CreateFor<ISupportFile>(fileName, pathAndFile, entities));
		}

	    private File CreateFor<TEntity>(string fileName, string pathAndFile, IEnumerable<ISupportFile> entities)
	        where TEntity : ISupportFile
	    {
	        // If no entity is of TEntity, null is returned and ExecuteCore discards it.
	        var entityList = entities.OfType<TEntity>().AsList();
	        if (!entityList.Any())
                return null;
	        return genericFileService.Value.CreateFor(fileName, pathAndFile, entityList);
	    }

	    /// <summary>
	    /// Resolution order: the focused entity type if it supports files, then any focused view
	    /// model whose entity type is supported (for example Person), then the last type remembered
	    /// by CanExecuteCore.
	    /// </summary>
	    private Type ResolveRelatedFileType()
		{
			var focusedType = Scope.Focus.GetFocusedEntityType();
			if (genericFileTypeService.SupportFileTypes.Contains(focusedType))
				return focusedType; //Add file uppon know supported file types

			focusedType = Scope.Focus.FindFocusedEntityType((viewModelType, entityType) => genericFileTypeService.SupportFileTypes.Contains(entityType));
			if (focusedType != null)
				return focusedType; //Add file on known supported list i.e. Person

		    return this.lastSupportFileType;
		}

		private string GetOpenFileTitle(Type focusedType)
		{
			var translatedType = GenericFileHelpers.EntityTypeTranslated(focusedType);
			// With no translation, the null or empty value itself becomes the dialog title.
			// Otherwise a translated type name T yields "T: " followed by the add-documents text.
			return string.IsNullOrEmpty(translatedType) ? translatedType : $"{translatedType}: {Language.GetLang("LANG_ADD_DOCUMENTS")}";
		}
	}
}
