/*
 * Holds two multi-value converters for list bindings. CategoryGrouper takes the occurrences, the
 * equipment list type and a category-group source. It returns the collection's default view
 * grouped by each item's Category, with one group declared up front for each category of that list
 * type, in Position order. BooleanToVisibilityMultiValueConverter shows an element when a text
 * value is non-empty and at least one of three flags is true. Neither converter converts back.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Collections.ObjectModel;
using Domain;
using Infrastructure.Extensions;

namespace SYVARO.Finishes.Converters
{
    public class CategoryGrouper : IMultiValueConverter
    {
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Expects the values in binding order: occurrences, list type, category groups. If any of
        /// them is null or of another type, the method returns null.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var occurrences = values[0] as ObservableCollection<IOccurrenceViewModel>;
            var equipmentListType = values[1] as EquipmentListType;
            var categoryGroups = values[2] as ICategoryGroups;
            if (occurrences == null || equipmentListType == null || categoryGroups == null)
            {
                return null;
            }

            return GroupOccurrencesByCategory(occurrences, equipmentListType, categoryGroups);
        }

        private ICollectionView GroupOccurrencesByCategory(ObservableCollection<IOccurrenceViewModel> occurrences, EquipmentListType equipmentListType, ICategoryGroups categoryGroups)
        {
            // GetDefaultView returns the same view object for the same collection, so every
            // binding that uses this collection's default view sees the grouping set here.
            ICollectionView view = CollectionViewSource.GetDefaultView(occurrences);

            var groupDescription = new PropertyGroupDescription("Category");
            var groups = new System.Collections.Generic.List<EquipmentListCategoryGroup>();

            GetMissingCategoryGroups(equipmentListType, categoryGroups).ForEach(group => groups.Add(group));

            // Seeding GroupNames makes WPF create these groups, in this order, even when no
            // occurrence falls into one of them, so empty categories still appear.
            groups.OrderBy(g => g.Category.Position).ForEach(group => groupDescription.GroupNames.Add(group));

            // The previous description is replaced on every Convert, so repeated conversions on
            // the same view keep a single grouping.
            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(groupDescription);

            return view;
        }

        private System.Collections.Generic.IEnumerable<EquipmentListCategoryGroup> GetMissingCategoryGroups(EquipmentListType equipmentListType, ICategoryGroups groups)
        {
            var result = new System.Collections.Generic.List<EquipmentListCategoryGroup>();
            // Produces one entry per category that GetCategories returns for the list type, each
            // taken from CreateOrGetCategoryGroup, in the returned order. The caller sorts the
            // entries afterwards.
            groups.GetCategories(equipmentListType).ForEach(category =>
            {
                result.Add(groups.CreateOrGetCategoryGroup(category));
            });
            return result;
        }
    }

    public class BooleanToVisibilityMultiValueConverter : IMultiValueConverter
    {
        private const bool DefaultParseValue = false;
        private const Visibility DefaultVisibilityValue = Visibility.Collapsed;

        /// <summary>
        /// Expects exactly four values: three flags and a text. A wrong count or any null value
        /// gives Collapsed.
        /// </summary>
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length != 4) { return Visibility.Collapsed; }
            if (values.Any(v => v == null)) { return Visibility.Collapsed; }

            var isAdminResult = TryGetValue(values[0]);
            var isPriceCategorizer = TryGetValue(values[1]);
            var isGAEPrinter = TryGetValue(values[2]);

            // A flag counts only if its string form parses as Boolean true, so "True" counts and
            // "1" does not. For example, flags false, true, false with text "A" give Visible,
            // while the same flags with empty text give Collapsed.
            if (!String.IsNullOrEmpty(values[3].ToString()) && (isAdminResult || isPriceCategorizer || isGAEPrinter))
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private bool TryGetValue(object o)
        {
            if (o == null) return false;
            
            bool result;
            if (Boolean.TryParse(o.ToString(), out result))
                return result;

            return false;
        }
    }
}
