using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;

namespace Torvoza.Galtenix.SYVARO.ExcelExport
{
    /// <summary>
    ///     Provides no rules to hierarchy builders.
    /// </summary>
    public class ExcelExportAvailableAttributeRuleProvider : IHierarchyAvailabilityRuleProvider
    {
        /// <summary>
        ///     Returns hierarchy rules to be used by hierarchy builders when rendering hierarchy managers.
        /// </summary>
        /// <returns> Enumerable of hierarchy rules. </returns>
        public IEnumerable<IHierarchyBuilderAvailabilityRule> GetRules()
        {
            // An empty sequence rather than null, so callers can enumerate it without a check;
            // this provider adds no availability restriction.
            return Enumerable.Empty<IHierarchyBuilderAvailabilityRule>();
        }
    }
}
