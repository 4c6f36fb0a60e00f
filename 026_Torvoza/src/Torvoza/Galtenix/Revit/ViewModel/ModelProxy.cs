/*
 * Resolves stored references to instances and items back to live Revit elements, either in the
 * main document or in a linked document. Create takes the main document from the command data and,
 * only when asked, the documents of all linked model instances. Each Retrieve reads the
 * reference's IsLinkedDocument flag to pick where to look, then finds the linked document by
 * PathName and the element by UniqueId. Linked results are wrapped with a true flag, and every
 * result comes back as a Maybe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;
using AddIns;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Document = Autodesk.Revit.DB.Document;
    /// <summary>
    /// This proxy supports results from instances which may lay in the main and linked models.
    /// </summary>
    public class ModelProxy
    {
        private readonly Document mainDocument;

        private readonly IReadOnlyCollection<Document> linkedDocuments;

        private ModelProxy(Document mainDocument, IEnumerable<Document> linkedDocuments)
        {
            if (mainDocument == null)
            {
                throw new ArgumentNullException("mainDocument");
            }

            if (linkedDocuments == null)
            {
                throw new ArgumentNullException("linkedDocuments");
            }

            this.mainDocument = mainDocument;
            // Reuses the sequence when it is already a read-only collection. Otherwise it is
            // enumerated once here, so the lazy Select built in Create is not re-run on every
            // Retrieve.
            this.linkedDocuments = linkedDocuments as IReadOnlyCollection<Document> ?? linkedDocuments.ToList();
        }

        public static ModelProxy Create(IRevitCommandData data, bool lookInLinkedModels)
        {
            var main = data.Document;
            // When linked models are not requested, the linked set is empty, so any reference
            // flagged as linked resolves to nothing.
            var linked = lookInLinkedModels
                ? LinkedModelsManager.GetAllLinkedDocumentInstances(data).Select(docData => docData.Document)
                : Enumerable.Empty<Document>();

            return new ModelProxy(main, linked);
        }

        public Maybe<RevitInstance> Retrieve(ModelledInstance modelledInstance)
        {
            if (modelledInstance.InDocument.IsLinkedDocument)
            {
                // PathName is compared with string.Equals, which is exact and case-sensitive. If
                // two linked documents share a path, the first one found wins.
                return linkedDocuments.FirstOrNothing(doc => string.Equals(doc.PathName, modelledInstance.InDocument.PathName))
                    .Take(doc => doc.GetElement(modelledInstance.UniqueId))
                    .Take(x => new RevitInstance(x, true));
            }

            // AThingOrNull turns a null from GetElement (unknown UniqueId) into an empty result.
            return Maybe.AThingOrNull(mainDocument.GetElement(modelledInstance.UniqueId))
                .Take(x => new RevitInstance(x));
        }

        public Maybe<RevitArticle> Retrieve(ModelledItem modelledItem)
        {
            if (modelledItem.InDocument.IsLinkedDocument)
            {
                return linkedDocuments.FirstOrNothing(doc => string.Equals(doc.PathName, modelledItem.InDocument.PathName))
                    .Take(doc => doc.GetElement(modelledItem.UniqueId) as ElementType)
                    .Take(x => new RevitArticle(x, true));
            }

            // The ElementType cast makes an element that exists but is not a type come back as
            // null, so the result is empty.
            return Maybe.AThingOrNull(mainDocument.GetElement(modelledItem.UniqueId) as ElementType)
                .Take(x => new RevitArticle(x));
        }
    }
}
