/*
 * Search fixed to a single System, remembered by its id so that a copy can rebuild its filter
 * factory rather than clone the current one. Only System is accepted, listed with an empty display
 * name.
 */
using System;
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain.Services.Filter
{
    public class SystemIdentitySearch : SearchBase
    {
        private readonly int systemId;

        public SystemIdentitySearch(int id, FilterDefinition filterDefinition, ISearchFactory searchFactory,
            IFilterFactory filterFactory, int systemId)
            : base(id, typeof (System), filterDefinition, filterFactory, searchFactory)
        {
            this.systemId = systemId;
        }

        public override IEnumerable<EntityTypeWithName> OptionalEntityTypes
        {
            get { return new List<EntityTypeWithName> {new EntityTypeWithName(typeof (System), string.Empty)}; }
        }

        public override ISearch Copy(IUserInfo user)
        {
            FilterDefinition clonedDefinition = CopyFilterDefinition(user);
            // The filter factory is rebuilt from systemId through the search factory instead of
            // copying FilterFactory.
            return SearchFactory.CreateIdentitySearch(typeof (System), clonedDefinition, systemId);
        }

        public override DbFilter GetFilterFor(Type entityType)
        {
            if (entityType != typeof (System)) return null;
            return FilterFactory.GetFilterFor(typeof (System));
        }
    }
}
