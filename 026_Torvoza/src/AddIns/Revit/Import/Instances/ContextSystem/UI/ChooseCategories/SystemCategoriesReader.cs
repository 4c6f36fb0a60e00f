/*
 * Resolves which Revit categories are selected for system import in a document. Saved category
 * names from the preference provider are matched by name against the document's filtered model
 * categories. When no names are saved, a fixed set of piping categories is used instead.
 * SetPreference writes a new selection back through the same provider.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Extensions;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseCategories
{
    using Document = Autodesk.Revit.DB.Document;
   
    public class SystemCategoriesReader
    {
        private readonly Document doc;

        /// <summary>
        /// The fallback selection, used only when the stored preference holds no names.
        /// </summary>
        private readonly BuiltInCategory[] defaultCategories = new[]
        {
            BuiltInCategory.OST_PipeCurves,
            BuiltInCategory.OST_PipeCurvesInsulation,
            BuiltInCategory.OST_FlexPipeCurves,
            BuiltInCategory.OST_PipeFitting,
            BuiltInCategory.OST_PipeAccessory,
            BuiltInCategory.OST_FabricationPipework,
        };

        private readonly PreferenceProvider preferenceProvider;

        public SystemCategoriesReader(Document doc, PreferenceProvider preferenceProvider)
        {
            this.doc = doc;
            this.preferenceProvider = preferenceProvider;
        }

        public IEnumerable<Category> AllCategories
        {
            get
            {
              
                var categories = doc.Settings.Categories.Cast<Category>();
                // Keeps model categories that allow bound parameters and are not tag categories,
                // sorted by name.
                return categories
                    .Where(c=>
                        c.CategoryType==CategoryType.Model
                        && c.AllowsBoundParameters
                    && !c.IsTagCategory)
                    .OrderBy(c=>c.Name);
            }
        }

        public IEnumerable<Category> SelectedCategories
        {
            get
            {
                var preferedCategoryNames = preferenceProvider.GetPreferenceSystemComponentCategories().AsList();
                // An empty preference falls back to the defaults, so unticking every box and
                // saving leads to the defaults being selected next time.
                if (preferedCategoryNames.Any())
                {
                    return AllCategories.Where(x => preferedCategoryNames.Contains(x.Name));
                }
                return DefaultCategories;
            }
        }

        /// <summary>
        /// Each built-in category is looked up in the document's category settings, so the defaults
        /// skip the AllCategories filter.
        /// </summary>
        public IEnumerable<Category> DefaultCategories => defaultCategories.Select(x=>doc.Settings.Categories[x]);

        public bool SetPreference(IEnumerable<string> selectedCategories)
        {
           return preferenceProvider.PersistPreferenceSystemComponentCategories(selectedCategories);
        }
    }
}
