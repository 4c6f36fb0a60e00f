/*
 * Supplies the availability rules for the Excel export attribute hierarchy: attributes must have
 * labels and must not be internal.
 */
using System.Collections.Generic;
using Infrastructure.ORM.AvailabilityRules;

namespace Integration.Office.ExcelExport
{
    public class ExcelExportAvailableAttributeRuleProvider : IHierarchyAvailabilityRuleProvider
    {
        /// <summary>
        /// Every GetRules call returns this one shared array instance.
        /// </summary>
        private readonly IHierarchyBuilderAvailabilityRule[] rules =
        {
            new MustHaveLabelAttributesAvailabilityRule(),
            new NoInternalAttributesAvailabilityRule()
        };

        public IEnumerable<IHierarchyBuilderAvailabilityRule> GetRules()
        {
            return this.rules;
        }
    }
}
