using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.FamilyManagment {
    /// <summary>
    /// Base for providers that list the model elements an article can be matched against;
    /// subclasses decide which elements are candidates.
    /// </summary>
    internal abstract class ModelProviderBase : IModelProvider {
        /// <param name="configForMatching">configuration to use when matching family on revit side with <see cref="Domain.Article"/> on galtenix side</param>
        protected ModelProviderBase(Integration.Concepts.IAttributeConfiguration configForMatching) {
            this.ConfigForMatching = configForMatching;
        }

        protected Integration.Concepts.IAttributeConfiguration ConfigForMatching { get; }

        public virtual Element GetLinked(Domain.Article article, IEnumerable<Element> allModelArticles) {
            var SyncManager = new Classes.AttributeDefinitionSyncing.RevitElementTypeSyncManager(ConfigForMatching);

            // transform allModelArticles to RevitElementTypes
            var remote = allModelArticles.Select(x => new Classes.RevitElementType(x)).ToList();

            // find the items to sync
            var match = SyncManager.Match(new Domain.Article[] { article }, remote, false);

            // return linked single item or null
            return match.Linked.Count == 1 ? match.Linked.First().ExternalElement.RevitElement : null;
        }

        /// <summary>
        /// Candidates come from the given document, which may be a source file opened for import
        /// rather than the active model.
        /// </summary>
        public virtual Element GetLinked(Domain.Article article, Document doc) {
            var allModelArticles = GetAllModelElements(doc);
            return GetLinked(article, allModelArticles);
        }

        /// <returns>First ElementType element accepted by the matcher</returns>
        public virtual Element Find(Document doc, Predicate<Element> matcher) {
            // Only element types are searched, never placed instances; the first accepted in
            // collector order wins.
            IEnumerable<ElementType> allElementTypes = new FilteredElementCollector(doc).WhereElementIsElementType().OfType<ElementType>();
            return allElementTypes.FirstOrDefault(t => matcher(t));
        }

        protected abstract IEnumerable<Element> GetAllModelElements(Document doc);
    }
}
