/*
 * Full search over room templates. GetFilterFor answers only for RoomTemplate: it hands a complex
 * filter straight through, and otherwise takes the factory's room-template filter. Copy clones the
 * definition and the factory, then asks the search factory for a new search of the same entity
 * type.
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
    public class RoomTemplateSearch : SearchBase
    {
        public RoomTemplateSearch(int id, FilterDefinition filterDefinition, IFilterFactory filterFactory,
            ISearchFactory searchFactory, bool modifiedDuringLoading = false)
            : base(id, typeof (RoomTemplate), filterDefinition, filterFactory, searchFactory, modifiedDuringLoading)
        {
        }

        public override IEnumerable<EntityTypeWithName> OptionalEntityTypes
        {
            get
            {
                return new List<EntityTypeWithName>
                {
                    new EntityTypeWithName(typeof (RoomTemplate), Language.GetLang("LANG_MORE_OPTIONS")),
                };
            }
        }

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

            // A complex filter is returned as the factory builds it, but only when asked for this
            // search's own entity type.
            if (FilterFactory.IsComplexFilter)
            {
                if (ApplicableToEntity != entityType) return null;
                return FilterFactory.GetFilterFor(entityType);
            }

            var baseFilter = FilterFactory.GetFilterFor(typeof (RoomTemplate));

            // Only the base filter can enter this list, so it holds zero or one entries. With none
            // the method returns null; with one, that filter is returned as is.
            IList<DbFilter> filters = new List<DbFilter>();
            if (baseFilter != null) filters.Add(baseFilter);

            if (filters.Empty()) return null;

            DbFilter filter = filters.First();
            if (filters.Count == 1) return filter;

            // Joins any further filters with And; unlike RoomSearch, the factory's group flag
            // plays no part here.
            for (int i = 1; i < filters.Count; i++)
            {
                filter = filter.And(filters[i]);
            }
            return filter;
        }
    }
}
