/*
 * Lists the element types of the default categories in the command's document and wraps each one
 * as a RevitElementType.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;

namespace Torvoza.Galtenix.Revit.RevitServices
{
    public class ExternalArticleProvider
    {
        private readonly IRevitCommandData data;

        public ExternalArticleProvider(IRevitCommandData data)
        {
            this.data = data;
        }

        public IEnumerable<RevitElementType> GetAll()
        {
            // The query is deferred, so each enumeration of the result reads the document again.
            // OfType drops any returned elements that are not ElementType.
            return RevitUtils.GetElementTypes(data.Document, RevitExternalArticleAttributeManager.GetDefaultCategories(data))
                .OfType<ElementType>()
                .Select(x => new RevitElementType(x));
        }
    }
}
