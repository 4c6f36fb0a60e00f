/*
 * Drives a multi-file picker that links existing files to entities. The non-generic base supplies
 * the picker's callbacks: listing the files of a classification, searching by name, giving the
 * file-count attribute and reloading attributes of the shown files. The generic subclass passes
 * these callbacks to the legacy FileMultiple dialog for TFile. When the user confirms, it hands
 * the chosen files and the entities given at opening to the abstract OnLinkFilesToEntities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Files
{
	public abstract class LinkFilesCommandBase : FileCommandBase
	{
		private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
		private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
		private readonly Lazy<IFileClassificationService> classificationService;

		protected LinkFilesCommandBase(Mediator scope, Lazy<IGenericFileService> genericFileService, IItemPropertyMapperFactory itemPropertyMapperFactory, IDbItemBuilderFactory itemMapperBuilderFactory,
			Lazy<IFileClassificationService> classificationService) : base(scope, genericFileService)
		{
			this.itemPropertyMapperFactory = itemPropertyMapperFactory;
			this.itemMapperBuilderFactory = itemMapperBuilderFactory;
			this.classificationService = classificationService;
		}

		protected virtual IList<File> GetFilesForClassification<TEntityType>(FileClassification fc) where TEntityType : ISupportFile
		{
			return this.classificationService.Value.GetFilesFor<TEntityType>(fc).OrderBy(y => y.Name).AsList();
		}

		protected virtual IList<TFile> SearchFiles<TFile>(string searchTerm, SortDescriptionCollection sort, ICollection<AttributeDefinition> attributes) where TFile : File, new()
		{
			// Builds a query for TFile whose Name contains the term, then sorts the loaded results
			// by name in memory.
			return this.itemMapperBuilderFactory.Get<TFile>().Filter(w => w.Where(f => f.Name).Contains(searchTerm)).Get().OrderBy(file => file.Name).ToList();
		}

		protected DbSelectAttributeDefinition GetFileCountAttribute<TFile>() where TFile : File, new()
		{
			return this.classificationService.Value.GetFileCountAttribute<TFile>();
		}

		protected void ReloadFiles<TFile>(IList<TFile> files, IEnumerable<AttributeDefinition> attributesToReload) where TFile : File, new()
		{
			// Both inputs are materialised once, because they are enumerated more than once below.
			attributesToReload = attributesToReload.AsList();
			var values = files.AsList();
			if (!values.Any())
			{
				return;
			}
			var builder = this.itemMapperBuilderFactory.Get<TFile>();
			// If no attributes are requested, the builder's default set is reloaded. Otherwise
			// each requested definition is replaced by the mapper's definition with the same
			// StringId, searched recursively.
			if (!attributesToReload.Any())
			{
				attributesToReload = builder.GetDefaultAttributeDefinitions();
			}
			else
			{
				var propertyMapper = this.itemPropertyMapperFactory.Get<TFile>();
				attributesToReload = attributesToReload.Select(def => propertyMapper.GetPropertyRecursiveById(def.StringId)).AsList();
			}

			builder.Reload(values, attributesToReload.ToList());
		}
	}

	public abstract class LinkFilesCommandBase<TEntityType, TFile> : LinkFilesCommandBase where TEntityType : class, ISupportFile where TFile : File, new()
	{
		private readonly Lazy<IFileClassificationService> classificationService;
		private readonly Lazy<ILegacyDialog> legacyDialog;
		private readonly IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<TFile>> columnBuilderFactory;

		protected LinkFilesCommandBase(Mediator scope, Lazy<IGenericFileService> genericFileService, Lazy<IFileClassificationService> classificationService, Lazy<ILegacyDialog> legacyDialog,
			IItemPropertyMapperFactory itemPropertyMapperFactory, IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<TFile>> columnBuilderFactory, IDbItemBuilderFactory itemMapperBuilderFactory)
			: base(scope, genericFileService, itemPropertyMapperFactory, itemMapperBuilderFactory, classificationService)
		{
			this.classificationService = classificationService;
			this.legacyDialog = legacyDialog;
			this.columnBuilderFactory = columnBuilderFactory;
			// Availability follows the TEntityType selection, not the file selection.
			this.RefreshCanExecuteWhenSelectionChange<TEntityType>();
		}

		protected abstract void OnLinkFilesToEntities(IEnumerable<TEntityType> entities, IEnumerable<File> selectedFiles);

		protected virtual IList<TFile> GetFilesForClassification(FileClassification fc)
		{
			// If a returned file is not a TFile, Cast throws InvalidCastException when the result
			// is enumerated.
			return this.classificationService.Value.GetFilesFor<TEntityType>(fc).OrderBy(y => y.Name).Cast<TFile>().ToList();
		}

		protected void LinkFilesToEntities(IList<TEntityType> entities)
		{
			// The closure captures the list passed in, so the link targets the entities chosen
			// when the dialog opened, not the selection at confirmation.
			Action<IEnumerable<File>> onFilesSelected = selectedFiles => this.OnLinkFilesToEntities(entities, selectedFiles);

			// The Func conversion picks the non-generic GetFilesForClassification overload,
			// because the generic overload's type argument cannot be inferred from a
			// FileClassification alone.
			this.legacyDialog.Value.FileMultiple<TFile>(
				this.Title,
				onFilesSelected,
				new Func<FileClassification, IList<TFile>>(this.GetFilesForClassification),
				new Func<string, SortDescriptionCollection, ICollection<AttributeDefinition>, IList<TFile>>(this.SearchFiles<TFile>),
				this.GetFileCountAttribute<TFile>(),
				new Action<IList<TFile>, ICollection<AttributeDefinition>>(this.ReloadFiles<TFile>),
				this.columnBuilderFactory,
				true);
		}

		protected bool HaveEditableSelection(IUserPermission userPermission)
		{
			// Delegates to the base check with TEntityType as the entity type.
			return this.HaveEditableSelection<TEntityType>(userPermission);
		}
	}
}
