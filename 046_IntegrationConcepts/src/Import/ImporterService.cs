/*
 * Turns the rows of a DataTable into entities and saves them in one batch. Import creates a new
 * entity per row. Update finds an existing entity per row through the key element's converter,
 * optionally resolving all keys in one batch first. SetValues then trims or defaults each cell,
 * checks permission, converts and validates it, and hands it to the session or sets it on the
 * entity. Rows with any logged error are left out. SaveEntities persists the rest, or replaces
 * everything with a single saving error.
 */
using Domain;
using Integration.Concepts.Import.Data;
using Integration.Concepts.Import.Errors;
using Integration.Concepts.Import.Validators;
using Integration.Concepts.Import.ValueConverters;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;

using Infrastructure.ORM;

namespace Integration.Concepts.Import
{
	public sealed class ImporterService<TEntity> : IImporterService<TEntity>
		where TEntity : DbParametricItem
	{
		private readonly IPermissionRightsValidator<TEntity> permissionValidator;
		private readonly IImportPersister<TEntity> dbItemPersister;
		private readonly IUserPermission forUser;

		public ImporterService(IPermissionRightsValidator<TEntity> permissionValidator, IImportPersister<TEntity> dbItemPersister, IUserPermission forUser)
		{
			this.permissionValidator = permissionValidator;
			this.dbItemPersister = dbItemPersister;
			this.forUser = forUser;
		}

		public ImportResult<TEntity> Import(DataTable dataTable, ImportConfiguration config, IImportSession<TEntity> session, ImportLogger logger, Func<TEntity> createNewItemFunc)
		{
			return Import(dataTable, config, session, logger, createNewItemFunc, null);
		}

		/// <summary>
		/// A row is kept only if all its elements convert and validate, the session accepts it, and
		/// the optional itemToSaveValidator returns true. A failing row never stops the loop, so
		/// errors from all rows are gathered before saving.
		/// </summary>
		public ImportResult<TEntity> Import(DataTable dataTable, ImportConfiguration config, IImportSession<TEntity> session, ImportLogger logger, Func<TEntity> createNewItemFunc, IItemToSaveValidator<TEntity> itemToSaveValidator)
		{
			List<TEntity> itemsToSave = new List<TEntity>();

			foreach (DataRow dataRow in dataTable.Rows)
			{
				TEntity entity = createNewItemFunc();
				var valid = SetValues(entity, config.Elements, dataRow, session, logger);
				if (valid)
				{
					if (itemToSaveValidator == null || itemToSaveValidator.ValidateItemToSave(entity, new ImportDataContext(dataRow), logger))
						itemsToSave.Add(entity);
				}
			}
			DebugResult(itemsToSave, logger);
			return SaveEntities(dataTable, logger, itemsToSave);
		}

		public ImportResult<TEntity> Update(DataTable dataTable, UpdateConfiguration config, IImportSession<TEntity> session, ImportLogger logger)
		{
			return Update(dataTable, config, session, logger, null);
		}

		public ImportResult<TEntity> Update(DataTable dataTable, UpdateConfiguration config, IImportSession<TEntity> session, ImportLogger logger, IItemToSaveValidator<TEntity> itemToSaveValidator)
		{
			List<TEntity> itemsToSave = new List<TEntity>();
			var keyAttribute = config.KeyElement.ImportAttribute;
			// With a batch-capable key converter, every key cell and the attribute definitions to
			// load are handed over in one call before the per-row Convert calls below.
			if (keyAttribute.Converter is IImportBatchValueEvaluator batchValueEvaluator)
			{
				var attributeDefinition = config.GetIncludedAttributeDefinitions();
				batchValueEvaluator.LoadWithAttributeDefinitions = attributeDefinition;
				var data = dataTable.Rows.Select(row => row.GetValue(config.KeyElement.Definition));
				batchValueEvaluator.BatchConvertEvaluate(data);
			}
			foreach (DataRow dataRow in dataTable.Rows)
			{
				var keyValue = dataRow.GetValue(config.KeyElement.Definition);
				var validationResult = keyAttribute.Converter.Convert(keyValue);
				if (!validationResult.IsValid)
				{
					logger.LogError(validationResult.Error, new ImportDataContext(dataRow, config.KeyElement.Definition));
					continue;
				}
				// A valid key conversion yields the existing entity itself, so the row's other
				// values are written onto that loaded item.
				var entity = (TEntity)validationResult.Value;
				// The key validator gets the converted entity both as the value and as the item.
				var keyValidationResult = keyAttribute.Validator.Validate(validationResult.Value, entity);
				if (!keyValidationResult.IsValid)
				{
					logger.LogError(keyValidationResult.Error, new ImportDataContext(dataRow, config.KeyElement.Definition));
					continue;
				}

				// If the user may change no attribute of the entity, the whole row is rejected
				// with one permission error naming the entity type.
				if (permissionValidator.IsAllAttributesReadOnly(entity, forUser))
				{
					NameToTypeMapping.TryGetTranslatedSingularNameForType(typeof(TEntity), out var entityTypeName);
					logger.LogError(new ValueValidationError(keyValue, Language.GetLang("LANG_PERMISSION_DENIED"), entityTypeName), new ImportDataContext(dataRow));
					continue;
				}

				var keyElementStringId = config.KeyElement.ImportAttribute.AttributeDefinition.StringId;
				// The key column only identifies the entity, so it is matched by StringId and
				// never written back.
				var configurationElements = config.Elements.Where(element => element.ImportAttribute.AttributeDefinition.StringId != keyElementStringId);
				var valid = SetValues(entity, configurationElements, dataRow, session, logger);
				if (valid)
				{
					if (itemToSaveValidator == null || itemToSaveValidator.ValidateItemToSave(entity, new ImportDataContext(dataRow), logger))
						itemsToSave.Add(entity);
				}
			}
			DebugResult(itemsToSave, logger);
			// Only entities reporting IsModified are saved. A row that changed nothing counts
			// neither as affected nor as an error.
			return SaveEntities(dataTable, logger, itemsToSave.Where(p => p.IsModified).ToList());
		}

		/// <summary>
		/// Applies the given elements to one entity and returns false if any element or the
		/// session's row processing failed. A failing element is logged and skipped, but later
		/// elements are still tried, so one row can report several errors.
		/// </summary>
		private bool SetValues(TEntity onItem, IEnumerable<ImportConfigurationElement> configurationElements, DataRow dataRow, IImportSession<TEntity> session, ImportLogger logger)
		{
			bool hasError = false;
			foreach (ImportConfigurationElement createAttribute in configurationElements)
			{
				var importAttribute = createAttribute.ImportAttribute;
				var columnDefinition = createAttribute.Definition;
				// Read-only attributes are skipped without an error.
				if (importAttribute.AttributeDefinition.IsReadOnly) continue;
				object value = dataRow.GetValue(columnDefinition);
				// Only strings are trimmed. A cell of three spaces becomes empty here and then
				// takes the default below.
				if (value is string)
					value = value.ToString().Trim();

				// The default value still passes permission, conversion and validation like any
				// imported value.
				if (string.IsNullOrEmpty(value?.ToString()))
					value = importAttribute.AttributeDefinition.GetDefaultValue();

				// Permission comes before conversion, so a denied attribute reports permission
				// denied even when the value would not convert.
				ValidationResult permissionValidationResult = ValidatePermission(value, importAttribute, onItem);
				if (!permissionValidationResult.IsValid)
				{
					logger.LogError(permissionValidationResult.Error, new ImportDataContext(dataRow, columnDefinition));
					hasError = true;
					continue;
				}

				ValidationResult validationResult = ValidateData(value, importAttribute, onItem);
				if (!validationResult.IsValid)
				{
					logger.LogError(validationResult.Error, new ImportDataContext(dataRow, columnDefinition));
					hasError = true;
					continue;
				}

				// Attributes the session claims go to the session, with the converted value and
				// the row context, instead of being set directly on the entity.
				if (session.ShouldSetItemAttributeValueOnSession(importAttribute))
				{
					session.SetItemAttributeValue(onItem, createAttribute, validationResult.Value, new ImportDataContext(dataRow, columnDefinition), logger);
				}
				else
				{
					onItem.SetValue(importAttribute.AttributeDefinition, validationResult.Value);
				}
			}

			// Row processing runs even after element errors. The session's values are cleared
			// after every row because the same session object serves each row.
			if (!session.ProcessItemAttributeValues(onItem, new ImportDataContext(dataRow), logger))
			{
				hasError = true;
			}
			session.ClearItemAttributeValues();
			return !hasError;
		}

		private ValidationResult ValidatePermission(object value, IImportAttribute importAttribute, TEntity onItem)
		{
			if (permissionValidator.IsAttributeReadOnly(importAttribute.AttributeDefinition, onItem, forUser))
				return new ValidationResult(value, new ValueValidationError(value, Language.GetLang("LANG_PERMISSION_DENIED"), importAttribute.AttributeDefinition.Label));
			return new ValidationResult(value);
		}

		/// <summary>
		/// A failed conversion is returned as is, so the validator only ever sees converted values.
		/// </summary>
		private ValidationResult ValidateData(object attemptedValue, IImportAttribute importAttribute, DbParametricItem onItem)
		{
			ValidationResult conversionResult = importAttribute.Converter.Convert(attemptedValue);
			if (!conversionResult.IsValid)
				return conversionResult;
			var convertedValue = conversionResult.Value;
			return importAttribute.Validator.Validate(convertedValue, onItem);
		}

		private void DebugResult(List<TEntity> itemsToSave, ImportLogger logger)
		{
			foreach (IImportErrorWithContext importErrorWitDataContext in logger.Errors)
			{
				var context = importErrorWitDataContext.Context;
			}
		}

		/// <summary>
		/// Saves all collected entities in one call. A false return or an exception drops the
		/// logged row errors and returns only a saving error with no affected items. Otherwise it
		/// returns the saved list with every logged error.
		/// </summary>
		private ImportResult<TEntity> SaveEntities(DataTable dataTable, ImportLogger logger, List<TEntity> itemsToSave)
		{
			try
			{
				if (!dbItemPersister.Save(itemsToSave))
					return new ImportResult<TEntity>(Enumerable.Empty<TEntity>(), new List<IImportErrorWithContext> { new ImportErrorWithContext(new SavingFailedError()) });
			}
			catch (Exception ex)
			{
				ImportDataContext context = null;
				// The failing row is known only when the table has exactly one row; otherwise the
				// saving error has a null context.
				if (dataTable.Rows.Count() == 1)
				{
					context = new ImportDataContext(dataTable.Rows.First());
				}
				return new ImportResult<TEntity>(Enumerable.Empty<TEntity>(), new List<IImportErrorWithContext> { new ImportErrorWithContext(context, new SavingFailedError(ex)) });
			}
			return new ImportResult<TEntity>(itemsToSave, logger.Errors);
		}
	}
}
