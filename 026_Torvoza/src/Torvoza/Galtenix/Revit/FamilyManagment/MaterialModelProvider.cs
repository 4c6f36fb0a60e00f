/*
 * Supplies every Material in a document as the candidates that the base class matches an article
 * against.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.FamilyManagment {
    internal sealed class MaterialModelProvider : ModelProviderBase {
        public MaterialModelProvider(Integration.Concepts.IAttributeConfiguration configForMatching) : base(configForMatching) {
        }

        protected override IEnumerable<Element> GetAllModelElements(Document doc) {
            return new FilteredElementCollector(doc).OfClass(typeof(Material));
        }
    }
}
