/*
 * Decides which attributes a room report's hierarchy picker may offer. An attribute counts as
 * legal for the room rule only when the report field provider can map it to a report field. The
 * provider bundles that check with the label-attribute and internal-attribute rules.
 */
using Domain;
using Domain.Services;
using Infrastructure.ORM;
using Infrastructure.ORM.AvailabilityRules;
using System.Collections.Generic;

namespace Desktop.Rooms.ReportBuilder.AttributePicker
{
    public class RoomAttributeAvailabilityRule : IHierarchyBuilderAvailabilityRule
    {
        private readonly IReportFieldProvider fieldProvider;

        public RoomAttributeAvailabilityRule(IReportFieldProvider fieldProvider)
        {
            this.fieldProvider = fieldProvider;
        }

        public bool IsLegal(IAttributeDefinition definition)
        {
            return this.fieldProvider.Get(definition).HasValue;
        }
    }

    public class RoomAttributeAvailabilityRuleProvider : IHierarchyAvailabilityRuleProvider
    {
        private readonly IReportFieldProvider fieldProvider;

        public RoomAttributeAvailabilityRuleProvider(IReportFieldProvider fieldProvider)
        {
            this.fieldProvider = fieldProvider;
        }

        /// <summary>
        /// Builds a fresh three-rule array on every call; the room rule shares this provider's
        /// field provider.
        /// </summary>
        public IEnumerable<IHierarchyBuilderAvailabilityRule> GetRules()
        {
            return new IHierarchyBuilderAvailabilityRule[]
            {
                new MustHaveLabelAttributesAvailabilityRule(),
                new NoInternalAttributesAvailabilityRule(),
                new RoomAttributeAvailabilityRule(this.fieldProvider),
            };
        }
    }
}
