/*
 * Matches an article to an element type in a Revit document. Before matching, the configuration's
 * type shared parameters are created in that document, and every element type the document
 * contains becomes a candidate.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.FamilyManagment {
    internal class FamilyModelProvider : ModelProviderBase {
        public FamilyModelProvider(Integration.Concepts.IAttributeConfiguration configForMatching) : base(configForMatching) {
        }

        public override Element GetLinked(Domain.Article article, Document doc) {
            ConfigForMatching.CreateTypeSharedParameters(null, doc);
            return base.GetLinked(article, doc);
        }

        protected override IEnumerable<Element> GetAllModelElements(Document doc) {
            return new FilteredElementCollector(doc).WhereElementIsElementType().OfType<ElementType>();
        }
    }
}
