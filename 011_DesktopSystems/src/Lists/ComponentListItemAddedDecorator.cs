/*
 * Places a newly added occurrence into a component list. ItemAdded loads the occurrence's system
 * memberships and looks for rows whose item id equals a membership's system component. With no
 * match it appends a new root row; otherwise it inserts a child row beneath each matching parent
 * and scrolls to it.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Lists;
using Desktop.Common.Lists.Decorators;
using Domain;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Read;
using System;

namespace Desktop.Systems.Lists
{
    public class ComponentListItemAddedDecorator : IListItemAddedDecorator<Occurrence, ComponentViewModel>
    {
        private readonly ComponentViewModelFactory viewModelFactory;
        private readonly DbItemBuilder<SystemOccurrenceMap> mapperBuilder;
        private readonly IDbItemMapper<SystemOccurrenceMap> mapMapper;

        public ComponentListItemAddedDecorator(ComponentViewModelFactory viewModelFactory, DbItemBuilder<SystemOccurrenceMap> mapperBuilder, IDbItemMapper<SystemOccurrenceMap> mapMapper)
        {
            this.viewModelFactory = viewModelFactory;
            this.mapperBuilder = mapperBuilder;
            this.mapMapper = mapMapper;
        }

        public void ItemAdded(ListViewModelBase<Occurrence, ComponentViewModel> listVm, Occurrence item)
        {
            item.ThrowIfNull("listVm");

            // The memberships are read once and used twice: for the parent search and, when no
            // parent matches, for building the root row.
            var memberships = GetMemberships(item).AsList();
            var systemProp = mapMapper.GetProperty<Occurrence>(x => x.System.SystemComponent);

            var matchingParents = Enumerable.Empty<ComponentViewModel>();
            SystemOccurrenceMap properMembership = null;
            // Every membership is checked and the last one with a matching parent wins.
            // matchingParents keeps the parents found for that membership.
            foreach (var membership in memberships)
            {
                // A row is a candidate when the membership's component value is non-null and, cast
                // to int, equals the row item's Id. For example, with memberships for components 5
                // and 9 and only row 9 listed, the second membership becomes the proper one.
                var candidates = listVm.Items.Where(o => membership.GetValue(systemProp) != null && (int)membership.GetValue(systemProp) == o.Item.Id).ToList();
                if (!candidates.IsNullOrEmpty())
                {
                    matchingParents = candidates;
                    properMembership = membership;
                }
            }
            if (properMembership == null)
            {
                // No membership matched a row, so the occurrence gets a row with an empty parent
                // sequence, appended at the end.
                var viewModel = viewModelFactory.CreateViewModels(new[] { item }, Enumerable.Empty<Occurrence>(), memberships, item.RootInSystems).Single();
                listVm.Items.Add(viewModel);

                listVm.ScrollIntoView(viewModel);
                return;
            }

            foreach (var parent in matchingParents)
            {
                // A collapsed parent is only expanded, and the method returns without inserting,
                // so any later matching parents are left alone in this call.
                if (!parent.IsExpanded)
                {
                    parent.IsExpanded = true;
                    return;
                }

                // Stops if the parent already shows this item as a child, which avoids a duplicate
                // row.
                if (parent.Children.Any(i => Equals(i.Item, item)))
                    return;

                var newViewModel = viewModelFactory.CreateViewModel(item, parent, properMembership);

                // The new row is inserted right after the parent's index, which places it beneath
                // the parent row.
                var parentIndex = listVm.Items.IndexOf(parent);
                listVm.Items.Insert(parentIndex + 1, newViewModel);

                listVm.ScrollIntoView(newViewModel);
            }
        }

        private IEnumerable<SystemOccurrenceMap> GetMemberships(Occurrence occurrence)
        {
            // Selects map rows for this occurrence and eagerly includes their System, so ItemAdded
            // can read System.SystemComponent.
            var filter = DbFilter.For<SystemOccurrenceMap>(filterBuilder => filterBuilder.Where(som => som.Occurrence).IsEqualTo(occurrence));
            var query = mapperBuilder.Filter(filter).Including(x => x.System);
            return query.Get();
        }
    }
}
