/*
 * Supplies the Revit categories offered and preselected for system component import. It combines
 * the document's category list with the names saved by PreferenceProvider. When no names are
 * saved, it falls back to the built-in defaults.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Extensions;
using CategoryType = Autodesk.Revit.DB.CategoryType;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseCategories
{
    public class SystemCategoriesReader
    {
        private readonly Document doc;
        private readonly BuiltInCategory[] defaultCategories;
        private readonly PreferenceProvider preferenceProvider;

        public IEnumerable<Category> AllCategories
        {
            get
            {
                // Keeps only model categories that accept bound parameters and are not tag
                // categories, sorted by name.
                var cats = doc.Settings.Categories.Cast<Category>();
                return cats.Where(c => c.CategoryType == CategoryType.Model
                                       && c.AllowsBoundParameters && !c.IsTagCategory)
                    .OrderBy(c => c.Name);
            }
        }

        public IEnumerable<Category> SelectedCategories
        {
            get
            {

                // Saved names are matched by category Name against AllCategories, so names no
                // longer offered are dropped. If names are saved but none match, the result is
                // empty rather than the defaults.
                var preferedCategoryNames = preferenceProvider.GetPreferenceSystemComponentCategories().AsList();
                if (preferedCategoryNames.Any())
                    return AllCategories
                        .Where(x => preferedCategoryNames.Contains(x.Name));

                return DefaultCategories;
            }
        }

        public IEnumerable<Category> DefaultCategories
        {
            get
            {
                // Each built-in category is resolved through the document's category settings.
                var defaultBuiltInCategories = defaultCategories;
                return defaultBuiltInCategories
                    .Select(x => doc.Settings.Categories
                        .get_Item(x));
            }
        }

        public bool SetPreference(
            IEnumerable<string> selectedCategories)
        {
            // Returns the persistence outcome, which is false when the registry write throws.
            return preferenceProvider
                .PersistPreferenceSystemComponentCategories(selectedCategories);
        }
    }
}
