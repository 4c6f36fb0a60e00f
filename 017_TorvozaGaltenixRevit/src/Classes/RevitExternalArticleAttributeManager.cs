/*
 * Chooses which Revit categories the article attributes draw on, and builds the list of attribute
 * definitions from them. The choice comes from a comma-separated string of category names on the
 * current project, with five built-in categories as the fallback. SetCurrentCategories writes that
 * string back and saves it either to app preferences or to the registry. An instance holds the
 * command data and a Categories list. GetAllExternalAttributeDefinitions combines fixed identity
 * and built-in definitions with the type parameter definitions bound to those categories, and
 * GetDefinitionFromExternalAttributeDefinition maps an attribute back to a Revit Definition by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
	public class RevitExternalArticleAttributeManager : IExternalAttributeManager
	{
		/// <summary>
		/// Command data whose Document every instance lookup reads; only the constructor sets it.
		/// </summary>
		private IRevitCommandData data;

		public bool SupportsAttributeCreation
		{
			get { return true; }
		}

		/// <summary>
		/// Convenience overload that resolves the categories against the command's active document.
		/// </summary>
		public static IList<Category> GetDefaultCategories(IRevitCommandData data)
		{
			return GetDefaultCategories(data.Document);
		}

		/// <summary>
		/// Reads the project's comma-separated category names, for example "Furniture,Casework",
		/// and keeps each name that matches a category in the document, in the order of the string.
		/// Names the document lacks are dropped without notice. Falls back to the system defaults
		/// when the setting is empty or none of its names match.
		/// </summary>
		public static IList<Category> GetDefaultCategories(Document doc)
		{
            List<Category> list = new List<Category>();

			Categories categories = doc.Settings.Categories;
            string cat = CSProject.CurrentInstance.CurrentFamilySymbolCategories;
            if (!string.IsNullOrEmpty(cat))
            {
                string[] values = cat.Split(",");

                if (values.Any())
                {
                    foreach (string value in values)
                    {
                        if (categories.Contains(value))
                        {
                            Category c = categories[value];
                            list.Add(c);
                        }
                    }

                    // Returning here only when at least one name matched keeps a setting made only
                    // of unknown names from producing an empty category list.
                    if (list.Any())
                        return list;
                }
            }

			return GetSystemDefaultCategories(doc);
		}

		/// <summary>
		/// Builds the fixed fallback set of five built-in categories, in this order, without regard
		/// to any stored setting.
		/// </summary>
		public static IList<Category> GetSystemDefaultCategories(Document doc)
		{
            List<Category> list = new List<Category>();

            Categories categories = doc.Settings.Categories;
            list.Add(categories[BuiltInCategory.OST_FurnitureSystems]);
			list.Add(categories[BuiltInCategory.OST_Casework]);
			list.Add(categories[BuiltInCategory.OST_Furniture]);
            list.Add(categories[BuiltInCategory.OST_SpecialityEquipment]);//Special equipment
            list.Add(categories[BuiltInCategory.OST_PlumbingFixtures]);

            return list;
		}

        /// <summary>
        /// Stores the category names as one comma-joined string, the same form GetDefaultCategories
        /// splits apart again; Furniture and Casework give "Furniture,Casework". The project value
        /// is updated on every call, and saveToDb only decides where the value is stored.
        /// </summary>
        public static void SetCurrentCategories(IEnumerable<Category> categories, bool saveToDb)
        {
            string value = string.Join(",", categories.Select(c => c.Name).ToArray());
            CSProject.CurrentInstance.CurrentFamilySymbolCategories = value;
            // Saving to app preferences also clears the registry entry, while the other branch
            // writes the value only to the registry, so this call leaves its value in just one of
            // the two stores.
            if(saveToDb)
            {
                CSProject.CurrentInstance.CsAppData.SetPreferenceValue("revitplugin-family-categories", value);
                Registry.WriteString(Registry.Key.ArticleCategories, string.Empty);
            }
            else
            {
                Registry.WriteString(Registry.Key.ArticleCategories, value);
            }
        }

        /// <summary>
        /// Offers every document category that accepts bound parameters, sorted by name, as the
        /// choices from which the current set is picked.
        /// </summary>
        public static IList<Category> GetAllCategories(IRevitCommandData data)
		{
            Categories categories = data.Document.Settings.Categories;
            return categories.Cast<Category>()
                .Where(c => c.AllowsBoundParameters)
                .OrderBy(c => c.Name)
                .ToList();
        }

		/// <summary>
		/// Categories whose type parameters become custom attributes; GetDefinitions reads this
		/// list on every call, so replacing it changes later results.
		/// </summary>
		public IList<Category> Categories { get; set; }

		/// <summary>
		/// Starts from the project's stored categories, or from the built-in defaults when none of
		/// the stored names resolve.
		/// </summary>
		public RevitExternalArticleAttributeManager(IRevitCommandData data)
			: this(data, GetDefaultCategories(data))
		{
		}

		public RevitExternalArticleAttributeManager(IRevitCommandData data, IList<Category> categories)
		{
			this.data = data;
			Categories = categories;
		}

		/// <summary>
		/// Builds the attribute list in a fixed order: the five computed name definitions, then the
		/// built-in parameters with their read-only flags, then one definition for each type
		/// parameter bound to Categories. Built-in entries get StringIds prefixed with
		/// "BuiltInParameter.", while parameter entries use the parameter name as their id.
		/// </summary>
		public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
		{
		    var result = new List<IExternalAttributeDefinition>();
		    
            // type name
            result.Add(new FamilySymbolNameAttributeDefinition(data.Document));
            result.Add(new FamilySymbolFamilyNameAttributeDefinition(data.Document));
            result.Add(new FamilySymbolCategoryNameAttributeDefinition(data.Document));
            result.Add(new FamilySymbolAndTypeNameAttributeDefinition(data.Document));
            result.Add(new FamilySymbolAndTypeNameAttributeDefinition2(data.Document));

            // Built In Parameters
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.OMNICLASS_CODE, BuiltInParameterGroup.PG_IDENTITY_DATA, true));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.OMNICLASS_DESCRIPTION, BuiltInParameterGroup.PG_IDENTITY_DATA, true));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_COST, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.UNIFORMAT_DESCRIPTION, BuiltInParameterGroup.PG_IDENTITY_DATA, true));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.UNIFORMAT_CODE, BuiltInParameterGroup.PG_IDENTITY_DATA, true));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_URL, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_DESCRIPTION, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_TYPE_MARK, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MODEL, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MARK, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.KEYNOTE_PARAM, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.DOOR_FIRE_RATING, BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            
            // Constraints
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.FAMILY_HEIGHT_PARAM, BuiltInParameterGroup.PG_CONSTRAINTS, true));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.FAMILY_WIDTH_PARAM, BuiltInParameterGroup.PG_CONSTRAINTS, true));
            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.FAMILY_THICKNESS_PARAM, BuiltInParameterGroup.PG_CONSTRAINTS, true));

            result.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MANUFACTURER, BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            // Custom Attributes
            IEnumerable<Definition> definitions = GetDefinitions();
            foreach (Definition definition in definitions)
            {
			    result.Add(new RevitExternalAttributeDefinition(definition));
            }

            return result;
		}

		public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
		{
		}

		/// <summary>
		/// Delegates to RevitUtils, passing the current Categories and the active document.
		/// </summary>
		private IEnumerable<Definition> GetDefinitions()
		{
		    return RevitUtils.GetTypeParameterDefinitions(Categories, data.Document);
		}

        /// <summary>
        /// Scans the bound type parameter definitions and returns the first one whose name equals
        /// the StringId. Returns null for null input or when nothing matches. A match works for
        /// definitions built from a Definition, because their StringId is the parameter name.
        /// </summary>
        public Definition GetDefinitionFromExternalAttributeDefinition(IExternalAttributeDefinition externalAttributeDefinition)
        {
            if (externalAttributeDefinition == null) return null;

            var definitions = GetDefinitions();
            foreach (var definition in definitions)
            {
                if (definition.Name == externalAttributeDefinition.StringId)
                    return definition;
            }

            return null;
        }
    }
}
