/*
 * Builds the grid's filter view model for one attribute column from a set of filter descriptors
 * that must all share one string id. CreateFor checks that, then picks the view model kind by
 * storage type: numeric for decimal and integer, string for text, boolean single-select for
 * boolean, and date for date. Any other storage type throws NotSupportedException. Each builder
 * takes the id, label and type from the first descriptor and turns every descriptor's domain
 * operator into the grid's operator through OperatorMap. The public multi-select builder is not
 * reached from CreateFor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.FilterConditions;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Infrastructure;
using Infrastructure.Extensions;

namespace Desktop.Common.FilterConditions
{
    public class ColumnFilterViewModelFactory : IColumnFilterViewModelFactory
    {
        public IColumnFilterViewModel CreateFor(AttributeStorageType storageType,
            IEnumerable<IFilterAttributeTypeDescriptor> descriptors)
        {
            // The check runs before the switch, so an empty sequence (zero distinct ids) or mixed
            // ids throw ArgumentException before any builder calls First(). For example, ids "a",
            // "a", "b" give 2 distinct ids and fail.
            ThrowIfDifferentStringIds(descriptors);

            IColumnFilterViewModel columnViewModel = null;

            switch (storageType)
            {
                case AttributeStorageType.Decimal:
                case AttributeStorageType.Integer:
                    columnViewModel = CreateNumericColumnFilterViewModel(descriptors);
                    break;
                case AttributeStorageType.Text:
                    columnViewModel = CreateTextColumnFilterViewModel(descriptors);
                    break;
                case AttributeStorageType.Boolean:
                    columnViewModel = CreateBooleanColumnFilterViewModel(descriptors);
                    break;
                case AttributeStorageType.Date:
                    columnViewModel = CreateDateColumnFilterViewModel(descriptors);
                    break;
                default:
                    throw new NotSupportedException(string.Format("Filter for storage type {0} not supported", storageType));
            }

            columnViewModel.ThrowIfNull("columnViewModel");
            return columnViewModel;
        }

        public IColumnFilterViewModel CreateDateColumnFilterViewModel(IEnumerable<IFilterAttributeTypeDescriptor> descriptors)
        {
            // Only the first descriptor supplies id, label and type, and later descriptors add
            // only their operators. Called directly, this public builder skips the string-id
            // check, so an empty sequence throws from First().
            var firstDescriptor = descriptors.First();
            return new DateColumnFilterViewModel(descriptors,
                firstDescriptor.StringId,
                firstDescriptor.Label,
                firstDescriptor.Type,
                GetOperators(descriptors));
        }

        /// <summary>
        /// Offered values come only from the first descriptor's PossibleValues, each wrapped with
        /// its value and label. Like the date builder, this one does no string-id check of its own.
        /// </summary>
        public IColumnFilterViewModel CreateMultiSelectColumnFilterViewModel(IEnumerable<IFilterAttributeTypeDescriptor> descriptors)
        {
            var firstDescriptor = descriptors.First();

            return new MultiSelectFilterViewmodel(descriptors,
                firstDescriptor.StringId,
                firstDescriptor.Label,
                firstDescriptor.Type,
                firstDescriptor.PossibleValues.Select(pv => new FilterValueViewModel(pv.Value, pv.Label)),
                GetOperators(descriptors));
        }

        private static void ThrowIfDifferentStringIds(IEnumerable<IFilterAttributeTypeDescriptor> descriptors)
        {
            // Counting distinct ids covers both failure cases at once: an empty sequence yields 0
            // and mixed ids yield more than 1.
            int distinctStringIds = descriptors.Select(d => d.StringId).Distinct().Count();

            if (distinctStringIds != 1)
            {
                throw new ArgumentException("All descriptors must have the same string id to be used here");
            }
        }

        /// <summary>
        /// Yields one grid operator per descriptor, in descriptor order, with duplicates kept. The
        /// projection is lazy, so the lookup runs only when the result is enumerated, and an
        /// operator missing from OperatorMap.Map throws KeyNotFoundException at that point.
        /// </summary>
        private static IEnumerable<ColumnFilterConditionOperator> GetOperators(IEnumerable<IFilterAttributeTypeDescriptor> descriptors)
        {
            return descriptors
                .Select(desc => desc.FilterCondition.Operator)
                .Select(backendOperator => OperatorMap.Map[backendOperator]);
        }

        private IColumnFilterViewModel CreateNumericColumnFilterViewModel(IEnumerable<IFilterAttributeTypeDescriptor> descriptors)
        {
            var firstDescriptor = descriptors.First();
            return new NumericColumnFilterViewModel(descriptors,
                firstDescriptor.StringId,
                firstDescriptor.Label,
                firstDescriptor.Type,
                GetOperators(descriptors));
        }

        private IColumnFilterViewModel CreateTextColumnFilterViewModel(
            IEnumerable<IFilterAttributeTypeDescriptor> descriptors)
        {
            var firstDescriptor = descriptors.First();
            return new StringColumnFilterViewModel(descriptors,
                firstDescriptor.StringId,
                firstDescriptor.Label,
                firstDescriptor.Type,
                GetOperators(descriptors));
        }

        private IColumnFilterViewModel CreateBooleanColumnFilterViewModel(
            IEnumerable<IFilterAttributeTypeDescriptor> descriptors)
        {
            var firstDescriptor = descriptors.First();
            // This projection is lazy as well: if it is enumerated more than once, each pass
            // creates new FilterValueViewModel instances.
            var possibleValues = firstDescriptor.PossibleValues.Select(value => new FilterValueViewModel(value.Value, value.Label));

            return new BooleanSingleSelectColumnFilterViewModel(descriptors,
                firstDescriptor.StringId,
                firstDescriptor.Label,
                firstDescriptor.Type,
                possibleValues,
                GetOperators(descriptors));
        }
    }
}
