/*
 * Decides which Revit categories hold the family types linked to articles and manages
 * type-parameter definitions for them. The chosen categories come from a comma-separated list of
 * category names cached in a static field. That list is filled from the registry first, then from
 * the project preference. If no name resolves, a fixed set of five built-in categories is used.
 * SetCurrentCategories and ResetCurrentFamilySymbolCategories change the cache, and the default
 * constructor reads it through GetDefaultCategories.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    public class RevitExternalArticleAttributeManager : IRevitExternalArticleAttributeManager, IExternalAttributeManager
    {
        #region Static members

        /// <summary>
        /// Just for caching
        /// </summary>
		private static string currentFamilySymbolCategories;

        private readonly IRevitCommandData data;

        public bool SupportsAttributeCreation
        {
            get
            {
                return true;
            }
        }

        public static IList<Category> GetDefaultCategories(IRevitCommandData data)
        {
            return GetDefaultCategories(data.Document);
        }

        public static IList<Category> GetDefaultCategories(Document doc)
        {
            var result = new List<Category>();
            var categories = doc.Settings.Categories;


            // The sources are consulted only while the cache is null or empty. A registry value
            // takes precedence over the project preference, so an empty preference causes both to
            // be re-read on the next call.
            if (string.IsNullOrEmpty(currentFamilySymbolCategories))
            {
                var categoriesFromRegistry = Registry.ReadString(Registry.Key.ArticleCategories);
                if (string.IsNullOrEmpty(categoriesFromRegistry))
                {
                    currentFamilySymbolCategories = ProjectBase.CurrentInstance.GetPreferenceValue(
                        "revitplugin-family-categories");
                }
                else
                    currentFamilySymbolCategories = categoriesFromRegistry;

            }

            if (!string.IsNullOrEmpty(currentFamilySymbolCategories))
            {
                // For example, "Furniture,Casework,Wall Sweeps" gives three names, each matched
                // against the document's category names.
                var preferenceValuesAsEnum = currentFamilySymbolCategories.Split(",");
                if (preferenceValuesAsEnum.Any())
                {
                    foreach (var categotyName in preferenceValuesAsEnum)
                    {
                        if (categories.Contains(categotyName))
                            result.Add(categories[categotyName]);
                        else if (categotyName == "Wall Sweeps")
                        {
                            var dummyWallSweeps = categories.get_ItemSafe(BuiltInCategory.OST_Cornices);

                            if (dummyWallSweeps.HasValue)
                                result.Add(dummyWallSweeps.Value);
                        }
                    }

                    // if at least one of the categories was found use them
                    if (result.Any())
                        return result;
                }
            }

            // fallback to system default categories
            return GetSystemDefaultCategories(doc);
        }


        /// <summary>
        /// Indexes the five built-in categories directly, in this fixed order.
        /// </summary>
        public static IList<Category> GetSystemDefaultCategories(Document doc)
        {
            var result = new List<Category>();
            var categories = doc.Settings.Categories;
            result.Add(categories[BuiltInCategory.OST_FurnitureSystems]);
            result.Add(categories[BuiltInCategory.OST_Casework]);
            result.Add(categories[BuiltInCategory.OST_Furniture]);
            result.Add(categories[BuiltInCategory.OST_SpecialityEquipment]);
            result.Add(categories[BuiltInCategory.OST_PlumbingFixtures]);
            return result;
        }



        /// <summary>
        /// Clearing the cache makes the next GetDefaultCategories call read the registry and
        /// project preference again.
        /// </summary>
        public static void ResetCurrentFamilySymbolCategories()
        {
			currentFamilySymbolCategories = null;
		}

        /// <summary>
        /// The category names are joined with commas, the same form GetDefaultCategories later
        /// splits.
        /// </summary>
        public static void SetCurrentCategories(IEnumerable<CategoryRead> categories, bool saveToDb)
        {
            var value = string.Join(",", categories.Select(c => c.Name).ToArray());
            currentFamilySymbolCategories = value;
            if (saveToDb)
            {
                // When saving to the database, the registry entry is blanked so it no longer
                // overrides the project preference on a later read.
                ProjectBase.CurrentInstance.AppData.SetDbPreferenceValue("revitplugin-family-categories", value);
                Registry.WriteString(Registry.Key.ArticleCategories, string.Empty);
            }
            else
            {
                // Without saving, the list lives only in the registry, which GetDefaultCategories
                // checks before the project preference.
                Registry.WriteString(Registry.Key.ArticleCategories, value);
            }
        }

        /// <summary>
        /// Only categories that allow bound parameters are returned, sorted by name.
        /// </summary>
        public static IList<Category> GetAllCategories(IRevitCommandData data)
        {
            var cats = data.Document.Settings.Categories;
            return cats.Cast<Category>().Where(c => c.AllowsBoundParameters).OrderBy(c => c.Name).ToList();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Categories which contain Types associated with articles
        /// </summary>
        public IList<Category> Categories { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Resolves the categories once, at construction; later changes to the cached list do not
        /// affect this instance.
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

        #endregion
     

        #region Public members

        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElementPersisted element)
        {
        }
        #endregion

        #region Private members

		/// <summary>
		/// Collects the type parameter definitions of all chosen categories. Instance parameter
		/// definitions of the Materials category are added only when Materials is among them.
		/// </summary>
		private IEnumerable<Definition> GetDefinitions()
        {
            var paramDefs = RevitUtils.GetTypeParameterDefinitions(Categories, data.Document);
		    var defList = new List<Definition>(paramDefs);
            var materialCategory = data.Document.Settings.Categories[BuiltInCategory.OST_Materials];
            if (Categories.Any(c => c.Id == materialCategory.Id))
            {
                defList.AddRange(RevitUtils.GetInstanceParameterDefinitions(materialCategory, data.Document));
            }
            return defList;
        }
        #endregion
    }
}
