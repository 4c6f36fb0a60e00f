/*
 * Multi-binding converter that takes occurrence view models, an equipment list type and a category
 * group provider. It returns the occurrences' default collection view, grouped by their Category
 * property. The group names are filled in ahead of time with a group for every category of the
 * list type, ordered by position, so categories with no occurrences still show as groups.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Data;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Rooms.EquipmentList.Finishes
{
    public class GroupOccurrencesByCategoryConverter : IMultiValueConverter
    {
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must supply the values in this order; a wrong type in any slot makes its
            // cast throw.
            var occurrences = (IEnumerable<IOccurrenceViewModel>) values[0];
            var equipmentListType = (EquipmentListType) values[1];
            var provider = (IEquipmentListCategoryGroupProvider) values[2];

            return GroupOccurrencesByCategory(occurrences, equipmentListType, provider);
        }

        private static ICollectionView GroupOccurrencesByCategory(
            IEnumerable<IOccurrenceViewModel> occurrences, EquipmentListType equipmentListType,
            IEquipmentListCategoryGroupProvider provider)
        {
            // GetDefaultView returns the shared default view for this collection, so clearing its
            // group descriptions replaces grouping from an earlier conversion instead of adding to
            // it.
            var view = CollectionViewSource.GetDefaultView(occurrences);
            view.GroupDescriptions.Clear();

            if (view.GroupDescriptions.Any())
            {
                return view;
            }

            // Items are grouped by their Category value. The names added below are the provider's
            // group objects, which it returns as the same instance for each category.
            var groupDescription = new PropertyGroupDescription("Category");
            var groups = new List<EquipmentListCategoryGroup>();
            GetMissingCategoryGroups(equipmentListType, provider).ForEach(group => groups.Add(group));
            groups.OrderBy(g => g.Category.Position).ForEach(
                group => groupDescription.GroupNames.Add(group));
            view.GroupDescriptions.Add(groupDescription);
            return view;
        }

        /// <summary>
        /// Asks the provider for each category of the list type and collects that category's group,
        /// which is created on first request.
        /// </summary>
        private static IEnumerable<EquipmentListCategoryGroup> GetMissingCategoryGroups(EquipmentListType equipmentListType,
            IEquipmentListCategoryGroupProvider provider)
        {
            var result = new List<EquipmentListCategoryGroup>();
            
            provider.GetCategories(equipmentListType)
                .ForEach(category => result.Add(provider.CreateOrGetCategoryGroup(category)));

            return result;
        }
    }
}
