/*
 * Acts as the IFC-side occurrence handler. It reads IfcElement instances from the object store,
 * matches them to occurrences by GUID, and answers occurrence lookups per article or per room by
 * delegating to the two grouping classes. The occurrence configuration is fetched once in the
 * constructor and kept. The store is a factory that is called anew on each read. No external
 * attribute manager is provided, and data-source changes trigger nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;
using Infrastructure;
using Infrastructure.Extensions;

namespace Integration.Ifc.Occurrences
{
    public class IfcOccurenceHandler : IExternalOccurrenceHandler
    {
        private readonly GetIfcOccurrencesByIfcArticle getIfcOccurrencesByIfcArticle;
        private readonly GetIfcOccurrencesByIfcRoom getIfcOccurrencesByIfcRoom;
        private readonly Func<IIfcObjectStore> store;
        private readonly OccurrenceMatcherByGuid matcher;
        private readonly OccurrenceGuidLoader guidLoader;

        public IfcOccurenceHandler(IIfcConfigurationProvider configurationProvider,
            GetIfcOccurrencesByIfcArticle getIfcOccurrencesByIfcArticle,
            GetIfcOccurrencesByIfcRoom getIfcOccurrencesByIfcRoom,
            Func<IIfcObjectStore> store, OccurrenceMatcherByGuid matcher, OccurrenceGuidLoader guidLoader)
        {
            this.getIfcOccurrencesByIfcArticle = getIfcOccurrencesByIfcArticle;
            this.getIfcOccurrencesByIfcRoom = getIfcOccurrencesByIfcRoom;
            this.store = store;
            this.matcher = matcher;
            this.guidLoader = guidLoader;
            AttributeConfiguration = configurationProvider.GetOccurrenceConfiguration();
        }

        public IAttributeConfiguration AttributeConfiguration { get; }
        public IExternalAttributeManager ExternalAttributeManager => null;

        /// <summary>
        /// GUIDs are loaded into the occurrences first. The store's elements are then narrowed to
        /// those whose GlobalId is among the collected GUIDs before matching, so occurrences
        /// holding GUIDs a and b let through only elements with GlobalId a or b. Materializing the
        /// list means the GUID load and the match see the same objects.
        /// </summary>
        public SyncMatchResult<IExternalOccurrence, Occurrence> GetMatchResult(IEnumerable<Occurrence> occurrences)
        {
            var list = occurrences.AsList();
            guidLoader.LoadGuidsFromDb(list);
            // Occurrences without GUIDs add nothing to the filter but are still passed to the
            // matcher.
            var guids = list.Where(o => !o.Guids.IsNullOrEmpty()).SelectMany(o => o.Guids);
            var allGuids = new HashSet<string>(guids.Select(g => g.Guid));
            var matchingDocuments = store().GetAllWithSubtypes<IfcElement>().OrEmpty().Where(e => allGuids.Contains(e.GlobalId));
            return matcher.Match(list, matchingDocuments.Select(i => new IfcInstance(i)), true);
        }

        /// <summary>
        /// Here the caller supplies the candidates, and items that are not IfcInstance are ignored.
        /// </summary>
        public SyncMatchResult<IExternalOccurrence, Occurrence> GetMatchResult(IEnumerable<Occurrence> occurrences,
            IEnumerable<IExternalOccurrence> externalItems)
        {
            guidLoader.LoadGuidsFromDb(occurrences);
            return matcher.Match(occurrences, externalItems.OfType<IfcInstance>(), true);
        }

        /// <summary>
        /// Every IfcElement subtype in the store becomes an IfcInstance, lazily as the result is
        /// enumerated.
        /// </summary>
        public IEnumerable<IExternalOccurrence> GetExternalItems()
        {
            return
                store().GetAllWithSubtypes<IfcElement>()
                    .Select(i => new IfcInstance(i));
        }

        public void OnDataSourceChanged()
        {
        }

        public IEnumerable<IInstanceGroupedForType> GetExternalOccurrencesFor(
            IEnumerable<IExternalArticle> externalArticles)
        {
            // Null or empty input throws. Results for all articles are concatenated in input
            // order, and a non-IFC article or a missing key makes the inner Get throw.
            externalArticles.ThrowIfNullOrEmpty(nameof(externalArticles));
            var list = externalArticles.AsList();
            var result = new List<IInstanceGroupedForType>();
            foreach (var article in list)
            {
                result.AddRange(getIfcOccurrencesByIfcArticle.Get(article));
            }
            return result;
        }

        /// <summary>
        /// The single-item overloads wrap their argument in a one-element list, so the same
        /// validation and aggregation apply to it.
        /// </summary>
        public IEnumerable<IInstanceGroupedForType> GetExternalOccurrencesFor(IExternalArticle externalArticle)
        {
            externalArticle.ThrowIfNull(nameof(externalArticle));

            return GetExternalOccurrencesFor(new List<IExternalArticle> {externalArticle});
        }

        public IEnumerable<IInstanceGroupedForType> GetExternalOccurrencesFor(
            IEnumerable<IExternalRoom> externalRooms)
        {
            // Same aggregation for rooms: each room must wrap an IfcSpace, or the inner Get throws
            // ArgumentException.
            externalRooms.ThrowIfNullOrEmpty(nameof(externalRooms));
            var list = externalRooms.AsList();
            var result = new List<IInstanceGroupedForType>();
            foreach (var room in list)
            {
                result.AddRange(getIfcOccurrencesByIfcRoom.Get(room));
            }
            return result;
        }

        public IEnumerable<IInstanceGroupedForType> GetExternalOccurrencesFor(IExternalRoom externalRoom)
        {
            externalRoom.ThrowIfNull(nameof(externalRoom));
            return GetExternalOccurrencesFor(new List<IExternalRoom> {externalRoom});
        }
    }
}
