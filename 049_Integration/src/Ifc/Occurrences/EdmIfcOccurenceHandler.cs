/*
 * Finds the IFC occurrences of external articles, grouped per containing room or structure. Each
 * article goes to GetIfcOccurrencesByIfcArticle, and the returned groups are concatenated. The
 * single-article overload wraps its argument in a one-element list and calls the collection
 * overload, so both share the same validation and loop. Syncing of Occurrence items is inherited
 * from EdmIfcObjectHandler.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.IFC.EDM;
using Integration.IFC.Model;

namespace Integration.IFC.Occurrences
{
    public class EdmIfcOccurenceHandler : EdmIfcObjectHandler<Occurrence, IExternalOccurrence>, IExternalOccurrenceHandler
    {
        private readonly GetIfcOccurrencesByIfcArticle getIfcOccurrencesByIfcArticle;

        public EdmIfcOccurenceHandler(IAttributeConfiguration configuration, Concepts.SyncManager<IExternalOccurrence, Occurrence> manager, GetIfcOccurrencesByIfcArticle getIfcOccurrencesByIfcArticle)
            : base(configuration, manager)
        {
            this.getIfcOccurrencesByIfcArticle = getIfcOccurrencesByIfcArticle;
        }

        public IEnumerable<IInstanceGroupedForType> GetExternalOccurrencesFor(IEnumerable<IExternalArticle> externalArticles)
        {
            // A null or empty collection is rejected before any store query runs.
            externalArticles.ThrowIfNullOrEmpty();

            var result = new List<IInstanceGroupedForType>();
            foreach (var externalArticle in externalArticles)
            {
                // Each article triggers its own store query; groups keep article order and are not
                // merged across articles.
                result.AddRange(getIfcOccurrencesByIfcArticle.Get(externalArticle));
            }

            return result;
        }

        public IEnumerable<IInstanceGroupedForType> GetExternalOccurrencesFor(IExternalArticle externalArticle)
        {
            externalArticle.ThrowIfNull("externalArticle");

            return GetExternalOccurrencesFor(new List<IExternalArticle> { externalArticle });
        }
    }
}
