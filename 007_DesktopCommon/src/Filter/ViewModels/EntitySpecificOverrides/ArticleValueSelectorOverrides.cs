/*
 * Supplies replacement value editors for filter conditions on `Article` attributes. The filter UI
 * calls `OverridesType` first to see whether this override applies to the entity type being
 * filtered. For each condition it then calls `TryGetOverride`, which matches the attribute's
 * `StringId`, and sometimes the operator, against fixed patterns. On a match it pairs a view with
 * a view model taken from one of the injected factories. If nothing matches, it returns false so
 * the caller can use its default selector.
 */
using System;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Desktop.Common.Filter.Views.ValueSelectors;
using Domain;
using Domain.Services.Filter;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Filter.ViewModels.EntitySpecificOverrides
{
    public class ArticleValueSelectorOverrides : IValueSelectorOverrides
    {
        /// <summary>
        /// Factories are invoked on every matching `TryGetOverride` call, so each editor gets
        /// whatever instance the factory hands out at that moment.
        /// </summary>
        private readonly Func<ArticleLevelSelectionViewModel> articleLevelSelectionVm;
        private readonly Func<ArticleClassificationSelectionViewModel> articleClassificationSelectionVm;
        private readonly Func<ResponsibilityTypeValueSelector> createResponsibilityMultiSelectVm;
        private readonly Func<BudgetGroupValueSelector> createBudgetGroupMultiSelectVm;
        private readonly Func<TenderGroupValueSelector> createTenderGroupMultiSelectVm;

        public ArticleValueSelectorOverrides(
            Func<ArticleLevelSelectionViewModel> articleLevelSelectionVm,
            Func<ArticleClassificationSelectionViewModel> articleClassificationSelectionVm,
            Func<ResponsibilityTypeValueSelector> createResponsibilityMultiSelectVm,
            Func<BudgetGroupValueSelector> createBudgetGroupMultiSelectVm,
            Func<TenderGroupValueSelector> createTenderGroupMultiSelectVm)
        {
            this.articleLevelSelectionVm = articleLevelSelectionVm;
            this.articleClassificationSelectionVm = articleClassificationSelectionVm;
            this.createResponsibilityMultiSelectVm = createResponsibilityMultiSelectVm;
            this.createBudgetGroupMultiSelectVm = createBudgetGroupMultiSelectVm;
            this.createTenderGroupMultiSelectVm = createTenderGroupMultiSelectVm;
        }

        public bool OverridesType(Type type)
        {
            // Uses exact type equality, so a type derived from `Article` does not match.
            return type == typeof(Article);
        }

        public bool TryGetOverride(AttributeDefinition attributeDefinition, OperatorIndex operatorIndex, out IValueSelector valueSelector)
        {
            // Relation attributes get a multi-select drop-down, but only with the `In` operator.
            // With any other operator these branches are skipped and control moves on to the plain
            // attribute checks below.
            if (attributeDefinition is DbRelationAttributeDefinition relAttr)
            {
                // Prefix checks are ordinal and case-sensitive, so `Responsibility_prop…` would
                // not match.
                if (relAttr.StringId.StartsWith("responsibility_prop", StringComparison.Ordinal) && operatorIndex == OperatorIndex.In)
                {
                    valueSelector = new MultiSelectDropDownValueSelectView() { DataContext = createResponsibilityMultiSelectVm.Invoke() };
                    return true;
                }
                else if (relAttr.StringId.StartsWith("budget_group_prop", StringComparison.Ordinal) && operatorIndex == OperatorIndex.In)
                {
                    valueSelector = new MultiSelectDropDownValueSelectView() { DataContext = createBudgetGroupMultiSelectVm.Invoke() };
                    return true;
                }
                else if (relAttr.StringId.StartsWith("tender_id_prop", StringComparison.Ordinal) && operatorIndex == OperatorIndex.In)
                {
                    valueSelector = new MultiSelectDropDownValueSelectView() { DataContext = createTenderGroupMultiSelectVm.Invoke() };
                    return true;
                }
            }

            if (attributeDefinition is DbAttributeDefinition dbAttr)
            {
                // Exact, case-sensitive match, tested before the broader `ce…_id_or_parents`
                // pattern.
                if (dbAttr.StringId == "level_id_or_parents")
                {
                    valueSelector = new RelationValueSelectionView() { DataContext = articleLevelSelectionVm.Invoke() };
                    return true;
                }
                else if (dbAttr.StringId.StartsWith("ce", StringComparison.OrdinalIgnoreCase) &&
                    dbAttr.StringId.EndsWith("_id_or_parents", StringComparison.OrdinalIgnoreCase))
                {
                    var vm = articleClassificationSelectionVm.Invoke();

                    // The view model is told the `StringId` before it is bound to the view, so it
                    // can work out which classification it offers.
                    vm.FindClassificationTypeFromStringId(dbAttr.StringId);

                    valueSelector = new RelationValueSelectionView() { DataContext = vm };
                    return true;
                }
            }

            // Clearing the out value on failure lets the caller fall back to its own selector.
            valueSelector = null;
            return false;
        }
    }
}
