/*
 * Builds database filters for room searches that can also constrain occurrences. A room query can
 * require a matching occurrence, and an occurrence query can require a matching room. GetFilterFor
 * takes both per-type filters from the filter factory and links them with an exists or an in
 * clause. Copy goes back through the search factory, so each copy gets a fresh id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Languages;

namespace Domain.Services.Filter
{
    public class RoomSearch : SearchBase
    {
        public RoomSearch(int id, FilterDefinition filterDefinition, IFilterFactory filterFactory, ISearchFactory searchFactory, bool modifiedDuringLoading = false)
            : base(id, typeof (Room), filterDefinition, filterFactory, searchFactory, modifiedDuringLoading)
        {
            // These two entries are the only types GetFilterFor answers for; any other type yields
            // null.
            OptionalEntityTypes = new List<EntityTypeWithName>
            {
                new EntityTypeWithName(typeof (Room), Language.GetLang("LANG_MORE_OPTIONS")),
                new EntityTypeWithName(typeof (Occurrence), Language.GetLang("LANG_HAS_OCCURRENCES_WHERE"))
            };
        }

        public override IEnumerable<EntityTypeWithName> OptionalEntityTypes { get; }

        public override ISearch Copy(IUserInfo user)
        {
            FilterDefinition clonedDefinition = CopyFilterDefinition(user);
            IFilterFactory filterFactory = FilterFactory.Copy();
            return SearchFactory.CreateSearch(ApplicableToEntity, clonedDefinition, filterFactory, ModifiedDuringLoading);
        }

        public override DbFilter GetFilterFor(Type entityType)
        {
            if (!OptionalEntityTypes.Select(et => et.EntityType).Contains(entityType))
                return null;

            var roomFilter = FilterFactory.GetFilterFor(typeof (Room));
            var occurrenceFilter = FilterFactory.GetFilterFor(typeof (Occurrence));

            IList<DbFilter> filters = new List<DbFilter>();

            if (entityType == typeof (Room))
            {
                if (roomFilter != null) filters.Add(roomFilter);

                // An occurrence filter alone still narrows rooms: a room passes only if at least
                // one occurrence matching that filter exists.
                if (occurrenceFilter != null) filters.Add(DbFilter.For<Room>(w => w.WhereExists<Occurrence>(occurrenceFilter)));
            }
            else if (entityType == typeof (Occurrence))
            {
                if (occurrenceFilter != null) filters.Add(occurrenceFilter);

                // The reverse link: an occurrence passes only if its Room is among the rooms the
                // room filter selects.
                if (roomFilter != null) filters.Add(DbFilter.For<Occurrence>(w => w.Where(o => o.Room).In(roomFilter)));
            }

            if (filters.Empty()) return null;

            DbFilter filter = filters.First();
            if (filters.Count == 1) return filter;

            // At most two filters exist here, so this loop runs once at most. A composite
            // factory's IsAndGroup picks the joiner: with both filters and IsAndGroup false, a
            // room matches its own filter or has a matching occurrence. Any other factory joins
            // with And.
            for (int i = 1; i < filters.Count; i++)
            {
                if (FilterFactory is CompositeDbFilterFactory)
                    filter = ((CompositeDbFilterFactory) FilterFactory).IsAndGroup
                        ? filter.And(filters[i])
                        : filter.Or(filters[i]);
                else filter = filter.And(filters[i]);
            }
            return filter;
        }
    }
}
