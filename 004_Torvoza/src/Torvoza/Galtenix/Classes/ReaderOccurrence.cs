/*
 * Loads Occurrence items through an injected item builder, selecting either by room id or by
 * occurrence id. Room queries can be narrowed further by flag-driven filters, which are combined
 * with the room filter before a single GetItems call. The id query returns the first match, or
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Classes
{
    public class ReaderOccurrence
    {
        private readonly IDbItemBuilder<global::Domain.Occurrence> readerRoomOccurrence;

        public ReaderOccurrence(IDbItemBuilder<global::Domain.Occurrence> readerRoomOccurrence)
        {
            this.readerRoomOccurrence = readerRoomOccurrence;
        }

        public IEnumerable<global::Domain.Occurrence> FetchByRoom(
            global::Domain.Room room,
            IEnumerable<AttributeDefinition> requiredAttributes = null,
            LoadOccurrencesFilter withFilter = LoadOccurrencesFilter.None)
        {
            return FetchByRoomId(room.Id, requiredAttributes, withFilter);
        }

        public IEnumerable<global::Domain.Occurrence> FetchByRoomId(
            int roomId,
            IEnumerable<AttributeDefinition> requiredAttributes = null,
            LoadOccurrencesFilter withFilter = LoadOccurrencesFilter.None)
        {
            // Reuses the caller's sequence when it is already a read-only collection; otherwise it
            // is materialized once, with null becoming an empty list, so GetItems receives a
            // counted collection.
            var attributes = (requiredAttributes as IReadOnlyCollection<AttributeDefinition>) ??
                             (requiredAttributes ?? Enumerable.Empty<AttributeDefinition>()).ToList();

            var roomFilter = Infrastructure.ORM.DbFilter.For<global::Domain.Occurrence>(x => x.Where(o => o.Room).IsEqualTo(roomId));

            // Assign filter based on flags
            Infrastructure.ORM.DbFilter additionalFilter = null;

            // The flags are independent. With both HideNotToBeModeled and HideSubArticles set, the
            // sub-article filter is ANDed onto the to-be-modeled filter. With only HideSubArticles
            // set, And receives null as its first operand.
            if (withFilter.HasFlag(LoadOccurrencesFilter.HideNotToBeModeled))
            {
                additionalFilter = Infrastructure.ORM.DbFilter.For<global::Domain.Occurrence>(x => x.Where(o => o.Article.ToBeModeled).IsTrue());
            }

            if (withFilter.HasFlag(LoadOccurrencesFilter.HideSubArticles))
            {
                additionalFilter = Infrastructure.ORM.DbFilter.And(additionalFilter, OccurrenceFilters.GetNoSubArticlesFilter());
            }

            // Combine filters into applied filter
            var appliedFilter = Infrastructure.ORM.DbFilter.And(roomFilter, additionalFilter);

            // The room filter always applies; Infrastructure.ORM.DbFilter.And receives a null second operand when no
            // flag is set.
            return readerRoomOccurrence.GetItems(attributes, appliedFilter);
        }

        public Maybe<global::Domain.Occurrence> FetchByQuantityId(int quantityId, IEnumerable<AttributeDefinition> requiredAttributes = null)
        {
            // The attributes are enumerated and checked under the name "requiredAttributes" before
            // the read-only conversion below.
            requiredAttributes = (requiredAttributes ?? Enumerable.Empty<AttributeDefinition>()).EnumeratedAndVerified("requiredAttributes");
            var attributes = (requiredAttributes as IReadOnlyCollection<AttributeDefinition>) ??
                             (requiredAttributes ?? Enumerable.Empty<AttributeDefinition>()).ToList();

            var quantityFilter = Infrastructure.ORM.DbFilter.For<global::Domain.Occurrence>(f => f.Where(o => o.Id).IsEqualTo(quantityId));

            // FirstOrNothing with an always-true predicate takes the first item GetItems yields,
            // so an id with no matching occurrence gives an empty Maybe.
            return readerRoomOccurrence.GetItems(attributes, quantityFilter)
                                       .FirstOrNothing(x => true);
        }
    }
}
