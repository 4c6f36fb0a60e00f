/*
 * Applies the values from one imported spreadsheet row to an occurrence and saves it.
 * GetOccurrence and GetOccurrences load the target (the occurrence itself, or every occurrence
 * that shares its article). They load the default attributes, plus the dynamic and classification
 * attributes when the import data carries them. UpdateOccurrence walks the column mappings and
 * picks a handler for each column by its name. Its first failure returns a result tied to that
 * cell, and the occurrence is saved only if something changed. The owner and priority lists are
 * loaded lazily on first use and then reused by every later call on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Infrastructure;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Infrastructure.Syntax;
using Integration.Concepts.Import;
using Integration.Concepts.Import.ArticleImporter;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using IProject = Domain.IProject;
using Occurrence = Domain.Occurrence;

namespace Torvoza.Galtenix.Services.Domain {
	public class UpdateOccurrenceFromExcelService
	{
        private readonly OccurrencePermissionService permissionService;
		private readonly Infrastructure.Data.ISqlExecuter executer;
		private readonly OccurrenceMapperBuilder builder;
		private readonly OccurrenceImportAttributesFactory occurrenceImportAttributesFactory;
		private readonly IItemPropertyMapper<Occurrence> mapper;
		/// <summary>
		/// Filled on first use by UpdateOccurrence and never refreshed, so owners or priorities
		/// added later are unseen by this instance.
		/// </summary>
		private IList<OccurrenceOwner> owners;
		private IList<OccurrencePriority> priorities;

		/// <summary>
		/// Dereferences ProjectBase.CurrentInstance twice, so a current project must exist before
		/// this service is built.
		/// </summary>
		public UpdateOccurrenceFromExcelService(OccurrencePermissionService permissionService) : this(permissionService, new SqlExecuter(ErrorHandling.UI), Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Instance, ProjectBase.CurrentInstance, ProjectBase.CurrentInstance.Cache) { }
        public UpdateOccurrenceFromExcelService(OccurrencePermissionService permissionService, Infrastructure.Data.ISqlExecuter executer, IItemPropertyMapperFactory mapperFactory, IProject project, IItemCache itemCache)
		{
			this.permissionService = permissionService;
			this.executer = executer;
			// The builder and the import attribute factory share the same executer as the later
			// save in UpdateOccurrence.
			this.builder = new OccurrenceMapperBuilder(new OccurrenceMapper(), this.executer, project);
            this.mapper = mapperFactory.Get<Occurrence>();
			this.occurrenceImportAttributesFactory = new OccurrenceImportAttributesFactory(mapper, itemCache, this.executer);
		}

		/// <summary>
		/// Throws ArgumentException when the data is null or has no mappings. Returns null when no
		/// occurrence has the given id, because only FirstOrDefault of the query is taken.
		/// </summary>
		public Occurrence GetOccurrence(int occurrenceId, OccurrenceDataToImport occurrenceData)
		{
			if (occurrenceData == null || !occurrenceData.Mappings.Any())
			{
				throw new ArgumentException("No occurrence data provided");
			}

			IList<AttributeDefinition> columns = new List<AttributeDefinition>();

			// Dynamic attributes join the loaded columns only when the import data says it holds
			// dynamic values; otherwise only the default attributes are fetched.
			if (occurrenceData.ContainsDynamicAttributeData)
			{
				IList<AttributeDefinition> dynamicProperties = mapper.GetAllProperties().Where(a => a.IsDynGui()).ToList();

				columns.AddRangeUnique(dynamicProperties);
			}

			if (occurrenceData.ContainsClassifications)
			{

				// Selection is by substring, so any property whose id contains this text anywhere
				// is loaded, not only ids that start with it.
				IList<AttributeDefinition> classificationProperties = mapper.GetAllProperties().Where(a => a.StringId.Contains("occurrence_classification")).ToList();

				columns.AddRangeUnique(classificationProperties);
			}

			// LINQ Union drops definitions already present among the defaults, so each attribute
			// is requested once.
			IEnumerable<AttributeDefinition> definitions = builder.GetDefaultAttributeDefinitions().Union(columns);

			Occurrence occurrence = builder.Filter(f => f.Where(o => o.Id).IsEqualTo(occurrenceId)).Including(x => x.Priority).Including(x => x.Owner).WithAttributes(definitions).Get().FirstOrDefault();

			return occurrence;
		}

		/// <summary>
		/// Same attribute selection as GetOccurrence. The id is used only in the subquery, so the
		/// result is every occurrence on the same article as that occurrence, including itself. It
		/// is empty when the id matches nothing.
		/// </summary>
		public IEnumerable<Occurrence> GetOccurrences(int occurrenceId, OccurrenceDataToImport occurrenceData)
        {
			if (occurrenceData == null || !occurrenceData.Mappings.Any())
			{
				throw new ArgumentException("No occurrence data provided");
			}

            IList<AttributeDefinition> columns = new List<AttributeDefinition>();

			if (occurrenceData.ContainsDynamicAttributeData)
			{
				IList<AttributeDefinition> dynamicProperties = mapper.GetAllProperties().Where(a => a.IsDynGui()).ToList();

				columns.AddRangeUnique(dynamicProperties);
			}

			if (occurrenceData.ContainsClassifications)
			{

				IList<AttributeDefinition> classificationProperties = mapper.GetAllProperties().Where(a => a.StringId.Contains("occurrence_classification")).ToList();

				columns.AddRangeUnique(classificationProperties);
			}

			IEnumerable<AttributeDefinition> definitions = builder.GetDefaultAttributeDefinitions().Union(columns);

			// The id is passed as the bound parameter :id rather than being spliced into the SQL
			// text.
			return builder.Filter(f => f.Where(o => o.Article).In("SELECT article_id FROM occurrence WHERE occurrence_id=:id", new Dictionary<string, object> { { "id", occurrenceId } })).Including(x => x.Priority).Including(x => x.Owner).WithAttributes(definitions).Get();

        }

		/// <summary>
		/// Only occurrence is checked for null; occurrenceData must be non-null with usable
		/// Mappings. A failing cell returns at once, so the properties set by earlier cells stay on
		/// the in-memory object but are not saved.
		/// </summary>
		public OccurrenceServiceResult UpdateOccurrence(Occurrence occurrence, OccurrenceDataToImport occurrenceData)
        {
			if (occurrence == null)
			{
				throw new ArgumentException("No occurrence data provided");
			}

			// Each mapping value carries the column name (Key), the raw cell value (Value) and the
			// CellId used in error results. Fixed column names are compared case-sensitively.
			foreach (var kvp in occurrenceData.Mappings.Values)
			{
				string columnName = kvp.Key;
				object value = kvp.Value;

				if (columnName.Equals("QUANTITY"))
				{
					var quantityDef = mapper.GetPropertyRecursiveById("quantity");

					if (permissionService.IsPropertyReadOnly(occurrence, quantityDef, ProjectBase.CurrentInstance.CurrentUser))
					{
						return new OccurrenceServiceResult(kvp.CellId, "'" + quantityDef.Label + "' " + Language.Language.GetLang("LANG_CAN_NOT_UPDATE_PROPERTY"));
					}

					try
					{
						// Convert.ToInt32 turns a null cell into 0 and rounds doubles to even, so
						// 12.6 becomes 13 and 12.5 becomes 12. Text such as "abc" throws and
						// becomes an error result.
						occurrence.Quantity = Convert.ToInt32(value);
					}
					catch (Exception)
					{
						string message = string.Format("'{0}' {1} '{2}' {3}", Language.Language.GetLang("LANG_QUANTITY"), Language.Language.GetLang("LANG_VALUE"), value, Language.Language.GetLang("LANG_VALUE_IS_INVALID"));
						return new OccurrenceServiceResult(kvp.CellId, message);
					}
				}
				else if (columnName.Equals("EXISTINGQUANTITY"))
				{

					var excistingQuantityDef = mapper.GetPropertyRecursiveById("existing_quantity");

					if (permissionService.IsPropertyReadOnly(occurrence, excistingQuantityDef, ProjectBase.CurrentInstance.CurrentUser))
					{
						return new OccurrenceServiceResult(kvp.CellId, "'" + excistingQuantityDef.Label + "' " + Language.Language.GetLang("LANG_CAN_NOT_UPDATE_PROPERTY"));
					}

					try
					{
						occurrence.ExistingQuantity = Convert.ToInt32(value);
					}
					catch (Exception)
					{
						string message = string.Format("'{0}' {1} '{2}' {3}", Language.Language.GetLang("LANG_EXSITING_QUANTITY_LONG"), Language.Language.GetLang("LANG_VALUE"), value, Language.Language.GetLang("LANG_VALUE_IS_INVALID"));
						return new OccurrenceServiceResult(kvp.CellId, message);
					}
				}
				else if (columnName.Equals("PRIORITY"))
				{
					var priorityDef = mapper.GetPropertyRecursiveById("priority");

					if (permissionService.IsPropertyReadOnly(occurrence, priorityDef, ProjectBase.CurrentInstance.CurrentUser))
					{
						return new OccurrenceServiceResult(kvp.CellId, "'" + priorityDef.Label + "' " + Language.Language.GetLang("LANG_CAN_NOT_UPDATE_PROPERTY"));
					}
					// Loaded once per instance and reused for every later row.
					if (priorities == null)
					{
						priorities = LoadPriorities();
					}

					OccurrencePriority newPriority = null;
					string priorityName = Convert.ToString(value);

				    // An empty or null cell leaves newPriority null, which clears the priority.
				    // Otherwise both sides are trimmed and compared case-insensitively, so " high
				    // " matches a stored "High ".
				    if (!string.IsNullOrEmpty(priorityName))
				    {
				        priorityName = priorityName.Trim();
						newPriority = priorities.FirstOrDefault(p => p.Priority.Trim().Equals(Convert.ToString(priorityName), StringComparison.CurrentCultureIgnoreCase));

				        if (newPriority == null)
				        {
				            string message = string.Format("'{0}' {1} '{2}' {3}", Language.Language.GetLang("LANG_PRIORITY"), Language.Language.GetLang("LANG_VALUE"), value, Language.Language.GetLang("LANG_VALUE_IS_INVALID"));
				            return new OccurrenceServiceResult(kvp.CellId, message);
				        }
				    }
				    occurrence.Priority = newPriority;
				}
				else if (columnName.Equals("OWNER"))
				{
					var ownerDef = mapper.GetPropertyRecursiveById("owner");

					if (permissionService.IsPropertyReadOnly(occurrence, ownerDef, ProjectBase.CurrentInstance.CurrentUser))
					{
						return new OccurrenceServiceResult(kvp.CellId, "'" + ownerDef.Label + "' " + Language.Language.GetLang("LANG_CAN_NOT_UPDATE_PROPERTY"));
					}

					// Loaded once per instance and reused for every later row.
					if (owners == null)
					{
						owners = LoadOwners();
					}

					OccurrenceOwner newOwner = null;
					string ownerName = Convert.ToString(value);

				    if (!string.IsNullOrEmpty(ownerName))
				    {
				        ownerName = ownerName.Trim();

						// Only the cell text is trimmed here; the stored owner name is compared as
						// it is, ignoring case in the current culture.
						newOwner = owners.FirstOrDefault(o => o.Name.Equals(Convert.ToString(ownerName), StringComparison.CurrentCultureIgnoreCase));

				        if (newOwner == null)
				        {
				            string message = string.Format("'{0}' {1} '{2}' {3}", Language.Language.GetLang("LANG_OWNER"), Language.Language.GetLang("LANG_VALUE"), value, Language.Language.GetLang("LANG_VALUE_IS_INVALID"));
				            return new OccurrenceServiceResult(kvp.CellId, message);
				        }
				    }
				    occurrence.Owner = newOwner;
                }
				else if (columnName.Equals("COMMENT"))
				{

					var commentDef = mapper.GetPropertyRecursiveById("comment");

					if (permissionService.IsPropertyReadOnly(occurrence, commentDef, ProjectBase.CurrentInstance.CurrentUser))
					{
						return new OccurrenceServiceResult(kvp.CellId, "'" + commentDef.Label + "' " + Language.Language.GetLang("LANG_CAN_NOT_UPDATE_PROPERTY"));
					}

					try
					{
						// An empty or null cell stores a null comment. Convert.ToString on a null
						// object gives an empty string, which the check below leaves as null.
						string commentValue = null;
						string comment = Convert.ToString(value);

					    if (!string.IsNullOrEmpty(comment))
					    {
							commentValue = comment;
					    }
					    occurrence.Comment = Convert.ToString(commentValue);
                    }
					catch (Exception)
					{
						string message = string.Format("'{0}' {1} '{2}' {3}", Language.Language.GetLang("LANG_COMMENT"), Language.Language.GetLang("LANG_VALUE"), value, Language.Language.GetLang("LANG_VALUE_IS_INVALID"));
						return new OccurrenceServiceResult(kvp.CellId, message);
					}
				}
				else if (columnName.StartsWith("occurrence_data_"))
				{
					var propDef = mapper.GetPropertyRecursiveById(columnName);
					if (propDef == null)
					{
						var errorMessage = "'" + columnName + "' " + Language.Language.GetLang("LANG_COULD_NOT_FIND_PROPERTY");
						return new OccurrenceServiceResult(kvp.CellId, errorMessage);
					}

					var errorResult = UpdateDynamicProperty(occurrence, propDef, kvp);
					if (errorResult.ErrorMessage != null)
					{
						return errorResult;
					}
				}
				else if (columnName.StartsWith("dyn_"))
				{
                    // Replace rewrites every occurrence of the prefix, so "dyn_7" becomes
                    // "occurrence_data_7" before the lookup.
                    var newColumnName = columnName.Replace("dyn_", "occurrence_data_");
					var propDef = mapper.GetPropertyRecursiveById(newColumnName);
					if (propDef == null)
					{
						var errorMessage = "'" + newColumnName + "' " + Language.Language.GetLang("LANG_COULD_NOT_FIND_PROPERTY");
						return new OccurrenceServiceResult(kvp.CellId, errorMessage);
					}

					var errorResult = UpdateDynamicProperty(occurrence, propDef, kvp);
					if (errorResult.ErrorMessage != null)
					{
						return errorResult;
					}
				}
				else if (columnName.StartsWith("OCCURRENCE_CLASSIFICATION_"))
				{
					// Headers arrive upper-case, but property ids are looked up lower-case. For
					// example, "OCCURRENCE_CLASSIFICATION_X" becomes
					// "occurrence_classification_x".
					columnName = columnName.ToLower();
					var propDef = mapper.GetPropertyRecursiveById(columnName);
					if (propDef == null)
					{
						var errorMessage = "'" + columnName + "' " + Language.Language.GetLang("LANG_COULD_NOT_FIND_PROPERTY");
						return new OccurrenceServiceResult(kvp.CellId, errorMessage);
					}
					if (permissionService.IsPropertyReadOnly(occurrence, propDef, ProjectBase.CurrentInstance.CurrentUser))
					{
						return new OccurrenceServiceResult(kvp.CellId, "'" + propDef.Label + "' " + Language.Language.GetLang("LANG_CAN_NOT_UPDATE_PROPERTY"));
					}
					// A property with no import attribute is reported the same way as a property
					// that does not exist.
					Maybe<IImportAttribute> maybeImportAttribute = occurrenceImportAttributesFactory.Get(propDef);
					if (!maybeImportAttribute.HasValue)
					{
						var errorMessage = "'" + columnName + "' " + Language.Language.GetLang("LANG_COULD_NOT_FIND_PROPERTY");
						return new OccurrenceServiceResult(kvp.CellId, errorMessage);
					}
					IImportAttribute importAttribute = maybeImportAttribute.Value;

					// The raw cell is first converted and then validated against the occurrence.
					// The validator's output value, not the converter's, is what gets stored.
					ValidationResult converterResult = importAttribute.Converter.Convert(kvp.Value);
					if (!converterResult.IsValid)
					{
						return new OccurrenceServiceResult(kvp.CellId, converterResult.Error.ErrorMessage);
					}
					object convertedValue = converterResult.Value;

					ValidationResult validatorResult = importAttribute.Validator.Validate(convertedValue, occurrence);
					if (!validatorResult.IsValid)
					{
						return new OccurrenceServiceResult(kvp.CellId, validatorResult.Error.ErrorMessage);
					}

					occurrence.SetValue(importAttribute.AttributeDefinition, validatorResult.Value);
				}
			}

			// With nothing changed, the method returns false without touching the database.
			if (!occurrence.IsModified)
			{
				return new OccurrenceServiceResult(false);
			}

			// A new persister is created for each save, using the shared executer.
			bool saved = new DbItemPersister<Occurrence>(executer).Save(occurrence);

			if (!saved)
			{
				return new OccurrenceServiceResult(Language.Language.GetLang("LANG_ERROR_SAVING_OCCURRENCE"));
			}

			return new OccurrenceServiceResult(true);
		}

		/// <summary>
		/// Loads the full owner table through the generic mapper for OccurrenceOwner.
		/// </summary>
		private IList<OccurrenceOwner> LoadOwners()
		{
			return new DbItemMapperBuilderBase<OccurrenceOwner>(DbItemMapperManager.GetInstance<OccurrenceOwner>(), executer).GetAllItems().ToList();
		}

		private IList<OccurrencePriority> LoadPriorities()
		{
			return new DbItemMapperBuilderBase<OccurrencePriority>(DbItemMapperManager.GetInstance<OccurrencePriority>(), executer).GetAllItems().ToList();
		}

		/// <summary>
		/// Requires a related-attribute proxy whose related definition is a DynGUI field. Otherwise
		/// it throws instead of returning an error result, so the exception leaves
		/// UpdateOccurrence. A read-only property returns an error result before any value is
		/// converted.
		/// </summary>
		private OccurrenceServiceResult UpdateDynamicProperty(Occurrence occurrence, AttributeDefinition property, AttributeData data)
		{
			if (!(property is RelatedDbAttributeDefinitionProxy))
			{
				throw new ArgumentException("Cell: " + data.CellId + " Property is not a dynamic property");
			}

			if (!(((RelatedDbAttributeDefinitionProxy) property).RelatedObjectDefinition is IDynGuiAttributeDefinition))
			{
				throw new ArgumentException("Cell: " + data.CellId + " Property is not a dynamic property");
			}

			if (permissionService.IsPropertyReadOnly(occurrence, property, ProjectBase.CurrentInstance.CurrentUser))
			{
				return new OccurrenceServiceResult(data.CellId, "'" + property.Label + "' " + Language.Language.GetLang("LANG_CAN_NOT_UPDATE_PROPERTY"));
			}

			IDynGuiAttributeDefinition dynGuiAttributeDefinition = (IDynGuiAttributeDefinition)((RelatedDbAttributeDefinitionProxy) property).RelatedObjectDefinition;

			// Label and group fields (one stored type) are layout only and never take a value.
			switch (dynGuiAttributeDefinition.Field.Type)
			{
				case FieldDataType.CdLabel:
					return new OccurrenceServiceResult(data.CellId, "'" + property.Label + "' " + Language.Language.GetLang("LANG_CAN_NOT_UPDATE_PROPERTY"));
				case FieldDataType.CdDropDown:
					// For this GuiNumber the value is stored as text without checking it against
					// the value list.
					if (dynGuiAttributeDefinition.Field.GuiNumber == 6)
					{
						occurrence.SetValue(property, Convert.ToString(data.Value));
						return new OccurrenceServiceResult(true);
					}
					var enumColl = dynGuiAttributeDefinition.Field.DataEnumCollection;
					// A dropdown with no value list accepts nothing, so every cell for it is
					// reported as not updatable.
					if (enumColl.IsNullOrEmpty())
					{
						return new OccurrenceServiceResult(data.CellId, "'" + property.Label + "' " + Language.Language.GetLang("LANG_CAN_NOT_UPDATE_PROPERTY"));
					}
					var stringVal = Convert.ToString(data.Value);
					// Matching trims both sides but is ordinal and case-sensitive, and each list
					// entry is cast to String. A cell " Red" matches a "Red" entry, yet the
					// untrimmed " Red" is what gets stored.
					if (string.IsNullOrEmpty((string)enumColl.FirstOrDefault(v => ((String)v).Trim().Equals(stringVal.Trim()))))
					{
						return new OccurrenceServiceResult(data.CellId, string.Format("'{0}' {1} '{2}' {3}", property.Label, Language.Language.GetLang("LANG_VALUE"), data.Value, Language.Language.GetLang("LANG_VALUE_IS_INVALID")));
					}
					occurrence.SetValue(property, Convert.ToString(data.Value));
					return new OccurrenceServiceResult(true);
				case FieldDataType.CdNVarchar:
				case FieldDataType.CdLongText:
				case FieldDataType.CdHtmlText:
					occurrence.SetValue(property, Convert.ToString(data.Value));
					return new OccurrenceServiceResult(true);
				// Convert.ToDecimal parses with the current culture and turns a null cell into 0.
				// Only FormatException becomes an error result; an OverflowException or
				// InvalidCastException propagates.
				case FieldDataType.CdFloat:
					try
					{
						occurrence.SetValue(property, Convert.ToDecimal(data.Value));
						return new OccurrenceServiceResult(true);
					}
					catch (FormatException)
					{
						return new OccurrenceServiceResult(data.CellId, string.Format("'{0}' {1} '{2}' {3}", property.Label, Language.Language.GetLang("LANG_VALUE"), data.Value, Language.Language.GetLang("LANG_VALUE_IS_INVALID")));
					}
				// Convert.ToBoolean accepts "true" or "False" text and treats numbers as
				// zero/non-zero, so 1 gives true. The text "1" throws FormatException and becomes
				// an error result.
				case FieldDataType.CdBool:
					try
					{
						occurrence.SetValue(property, Convert.ToBoolean(data.Value));
						return new OccurrenceServiceResult(true);
					}
					catch (FormatException)
					{
						return new OccurrenceServiceResult(data.CellId, string.Format("'{0}' {1} '{2}' {3}", property.Label, Language.Language.GetLang("LANG_VALUE"), data.Value, Language.Language.GetLang("LANG_VALUE_IS_INVALID")));
					}
				// Any field type without a case here throws ApplicationException, which leaves
				// UpdateOccurrence instead of becoming a cell error.
				default:
					throw new ApplicationException(string.Format("Cell: {0} Invalid field data type: {1}", data.CellId, dynGuiAttributeDefinition.Field.Type));
			}
		}
	}
}
