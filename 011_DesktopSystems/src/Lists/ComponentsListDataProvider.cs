/*
 * Loads a system hierarchy in stages, each a database fetch through a DbItemsBuilderItemsProvider
 * whose filter is built from the previous stage's results. GetSystemComponents returns component
 * occurrences. GetSystems finds the systems whose SystemComponent is among them. GetMemberships
 * loads the SystemOccurrenceMap rows of those systems. GetSystemMembers turns those rows into
 * Occurrence records by id, applying the caller's attributes, filter and sort.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain;
using Domain.Services.Systems;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Systems.Lists
{
    public class ComponentsListDataProvider
    {
        private const int FirstRowIndex = 0;
        private readonly IDbItemMapper<SystemOccurrenceMap> systemOccurrenceMapMapper;
        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
        private readonly IDbItemBuilder<Occurrence> builder;
        private readonly IComponentListDbFilters componentListDbFilters;

        public ComponentsListDataProvider(IDbItemMapper<SystemOccurrenceMap> systemOccurrenceMapMapper,
            IDbItemBuilder<Occurrence> builder,
            IComponentListDbFilters componentListDbFilters,
            IDbItemBuilderFactory itemMapperBuilderFactory)
        {
            this.systemOccurrenceMapMapper = systemOccurrenceMapMapper;
            this.builder = builder;
            this.componentListDbFilters = componentListDbFilters;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
        }

        public IEnumerable<Occurrence> GetSystemComponents(DbFilter navigationFilter, DbFilter limitFilter,
            IEnumerable<DbAttributeDefinition> attributesToLoad)
        {
            var combinedFilter = navigationFilter;

            // A non-empty limit filter is widened so it applies to both system components and
            // their members, then ANDed with the navigation filter. An empty limit leaves the
            // navigation filter unchanged.
            if (limitFilter.IsEmpty == false)
            {
                var limitSystemComponentAndMemberFilter = componentListDbFilters.CreateLimitFilterForBothSystemComponentAndMembers(limitFilter);
                combinedFilter = DbFilter.And(navigationFilter, limitSystemComponentAndMemberFilter);
            }

            var occurrencesWithoutSystem = new Frontend.Controls.WPF.ParametricItemList.DbItemsBuilderItemsProvider<Occurrence>(builder)
            {
                Filter = combinedFilter,
                Attributes = attributesToLoad.AsList()
            }.FetchRange(FirstRowIndex, 0, SortDescriptionCollection.Empty);

            // ToList materializes the fetch so the result can be enumerated more than once, as
            // GetSystems does with Any and then In.
            return occurrencesWithoutSystem.ToList();
        }

        public IEnumerable<Domain.System> GetSystems(IEnumerable<Occurrence> systemComponents)
        {
            // An empty component list maps to DbFilter.NoMatch, so the query finds no systems
            // rather than running unfiltered.
            var systemComponentFilter = systemComponents.Any()
                ? DbFilter.For<Domain.System>(fb => fb.Where(s => s.SystemComponent).In(systemComponents))
                : DbFilter.NoMatch;

            var systems = new Frontend.Controls.WPF.ParametricItemList.DbItemsBuilderItemsProvider<Domain.System>(itemMapperBuilderFactory.Get<Domain.System>())
            {
                Filter = systemComponentFilter
            }.FetchRange(0, 0, SortDescriptionCollection.Empty);

            return systems;
        }

        public IEnumerable<SystemOccurrenceMap> GetMemberships(IEnumerable<Domain.System> systems, DbFilter memberFilter)
        {
            // Without systems there is nothing to match memberships against, so an empty sequence
            // is returned without a query.
            if (systems.IsNullOrEmpty())
            {
                return Enumerable.Empty<SystemOccurrenceMap>();
            }

            var memberFilterForSystems = DbFilter.For<SystemOccurrenceMap>(filterBuilder => filterBuilder.Where(som => som.System).In(systems));

            // A null memberFilter keeps every membership of the given systems. Otherwise only maps
            // whose Occurrence matches memberFilter are kept.
            if (memberFilter != null)
            {
                memberFilterForSystems = memberFilterForSystems.And(
                    DbFilter.For<SystemOccurrenceMap>(w => w.Where(m => m.Occurrence).In(memberFilter)));
            }

            var memberships = new Frontend.Controls.WPF.ParametricItemList.DbItemsBuilderItemsProvider<SystemOccurrenceMap>(itemMapperBuilderFactory.Get<SystemOccurrenceMap>())
            {
                Filter = memberFilterForSystems
            }.FetchRange(0, 0, SortDescriptionCollection.Empty);
            return memberships;
        }

        public IEnumerable<Occurrence> GetSystemMembers(IEnumerable<SystemOccurrenceMap> memberships,
            IEnumerable<DbAttributeDefinition> attributesToLoad, DbFilter filter, SortDescriptionCollection sort)
        {
            // No memberships means no members, so an empty list is returned without querying.
            if (!memberships.Any())
                return new List<Occurrence>();

            // The map's Occurrence property definition is used below to read each map's raw value.
            // That value is cast to int and used as the occurrence id, so it must hold an int.
            var occurrenceIdDef = systemOccurrenceMapMapper.GetProperty<Occurrence>(x => x.Occurrence);

            var occurrenceFilter = DbFilter.For<Occurrence>(ofb =>
                ofb.Where(o => o.Id).In(memberships.Select(m => (int) m.GetValue(occurrenceIdDef))));

            // The caller's filter narrows the id match only when it is non-null and non-empty.
            // This stage is the only one that uses the caller's sort.
            var occurrenceFilterExtended = filter != null && !filter.IsEmpty
                ? occurrenceFilter.And(filter)
                : occurrenceFilter;

            var memberOccurrences = new Frontend.Controls.WPF.ParametricItemList.DbItemsBuilderItemsProvider<Occurrence>(builder)
            {
                Filter = occurrenceFilterExtended,
                Attributes = attributesToLoad.AsList()
            }.FetchRange(FirstRowIndex, 0, sort);

            return memberOccurrences;
        }
    }
}
