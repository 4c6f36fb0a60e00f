/*
 * Answers whether the default categories of the current Revit document include a given name or id.
 * The category list is built lazily on the first query made inside a command scope. Queries made
 * outside a scope before that return false. Once built, the cache is replaced only when Refresh is
 * called or when the cache is empty at the next in-scope query.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;

namespace Torvoza.Galtenix.Revit.RevitServices
{
    internal sealed class DocumentCategoryCache : IDocumentCategoryCache
    {
        private readonly ICurrentRevitCommandData currentRevitCommandData;
        private CategoryList categoryCache;

        public DocumentCategoryCache(ICurrentRevitCommandData currentRevitCommandData)
        {
            this.currentRevitCommandData = currentRevitCommandData;
        }

        public bool Ready => categoryCache != null;

        public bool HasCategoryWithName(string name)
        {
            // Outside a command scope there is no document to read, so the cache stays empty and
            // the query below yields false.
            if (!Ready && currentRevitCommandData.InCommandScope)
            {
                PopulateCache(currentRevitCommandData.Instance.Document);
            }

            // Once populated, the cache is reused even if the active document changes; only
            // Refresh rebuilds it.
            return categoryCache?.Contains(name) ?? false;
        }

        public bool HasCategoryWithId(int id)
        {
            if (!Ready && currentRevitCommandData.InCommandScope)
            {
                PopulateCache(currentRevitCommandData.Instance.Document);
            }

            return categoryCache?.Contains(id) ?? false;
        }

        public void Refresh(IRevitCommandData data)
        {
            PopulateCache(data.Document);
        }

        private void PopulateCache(Document doc)
        {
            // AsList materialises the categories so that CategoryList receives an ICollection.
            var categories = RevitExternalArticleAttributeManager.GetDefaultCategories(doc).AsList();
            categoryCache = new CategoryList(categories);
        }
    }
}
