/*
 * Lists article candidates from the active Revit document: element types in the given categories
 * that are family symbols, each wrapped as a RevitArticle that shares the same command data.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using System.Collections.Generic;
    using System.Linq;

    using Autodesk.Revit.DB;

    using Torvoza.Galtenix.Addins.Classes;

    public class ModelArticlesProvider : IModelItemsProvider<RevitArticle>
    {
        private readonly IList<Category> categories;
        private readonly IRevitCommandData data;

        public ModelArticlesProvider(IRevitCommandData data, IEnumerable<Category> categories)
        {
            this.data = data;

            // The input is reused when it is already a list; otherwise it is copied once, so later
            // calls do not enumerate the caller's sequence again.
            this.categories = categories as IList<Category> ?? categories.ToList();
        }

        public IEnumerable<RevitArticle> GetModelItems()
        {
            return RevitUtils.GetElementTypes(data.Document, categories).OfType<FamilySymbol>().Select(symbol => new RevitArticle(symbol, data));
        }
    }
}
