using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.PropertyPane.PropertyChangedActions
{
    /// <summary>
    /// Keeps net area, gross/net factor and its percent consistent after the user leaves the gross
    /// area field.
    /// </summary>
    public class UpdateRelatedPropertiesOnGrossAreaChange : IPropertyLostFocusAction
    {
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition netAreaDefinition;
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorDefinition;
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorAsPercentDefinition;
        private bool skipPropertyHasChangedEvents = false;

        public UpdateRelatedPropertiesOnGrossAreaChange(
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossAreaDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition netAreaDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorAsPercentDefinition)
        {
            this.netAreaDefinition = netAreaDefinition;
            this.grossNetFactorDefinition = grossNetFactorDefinition;
            this.grossNetFactorAsPercentDefinition = grossNetFactorAsPercentDefinition;

            this.SourceDefinitions = new[] { grossAreaDefinition, netAreaDefinition, grossNetFactorDefinition, grossNetFactorAsPercentDefinition };
            this.TargetDefinition = grossAreaDefinition;

            this.PropertyShouldNowBeReadOnly = false;
        }

        public IEnumerable<Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition> SourceDefinitions { get; }

        public Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition TargetDefinition { get; }

        public bool PropertyShouldNowBeReadOnly { get; }

        public void PropertyHasBeenLoaded(IProperty target, IEnumerable<IProperty> relatedProperties) { }

        public void PropertyLostFocus(IProperty property, IList<IProperty> relatedProperties, bool isSaving, bool hasChanged)
        {
            // Only an edited gross area outside a save triggers recalculation; other properties
            // sharing this action are ignored.
            if (isSaving || !hasChanged || !property.Definition.Equals(this.TargetDefinition))
            {
                return;
            }

            // Set while this action writes related values, so a lost-focus raised by those writes
            // does not recurse.
            if (this.skipPropertyHasChangedEvents)
            {
                return;
            }

            // First throws if a related property is missing, so all four definitions must be
            // present in relatedProperties.
            var netAreaProperty = relatedProperties.First(p => p.Definition.Equals(this.netAreaDefinition));
            var grossNetFactorProperty = relatedProperties.First(p => p.Definition.Equals(this.grossNetFactorDefinition));
            var grossNetFactorAsPercentProperty = relatedProperties.First(p => p.Definition.Equals(this.grossNetFactorAsPercentDefinition));

            var grossAreaValue = System.Convert.ToDecimal(property.Value);
            var netAreaValue = System.Convert.ToDecimal(netAreaProperty.Value);
            var grossNetFactor = System.Convert.ToDecimal(grossNetFactorProperty.Value);

            // A zero gross area gives nothing to derive from and would make the factor zero, so
            // related values stay untouched.
            if (grossAreaValue == 0)
            {
                return;
            }

            // No exception handling resets this flag, so a throw from a setter or RoundValue
            // leaves later calls skipped.
            this.skipPropertyHasChangedEvents = true;
            // With no net area the factor drives net area; with a net area the factor is derived
            // instead.
            if (netAreaValue == 0)
            {
                if (grossNetFactor == 0)
                {
                    // GIVEN gross area was given
                    // AND net area is zero
                    // AND gross net factor is zero
                    // WHEN gross area gets changed
                    // THEN net area will be same value as gross area
                    netAreaProperty.Value = AreaPropertyUtils.RoundValue(netAreaProperty, grossAreaValue);
                }
                else
                {
                    // GIVEN gross area was given
                    // AND net area is zero
                    // AND gross net factor is net area multiplier between gross area to net area
                    // WHEN gross area gets changed
                    // THEN gross net factor will remain the same
                    // AND net area is calculated by dividing the gross area by the gross net factor

                    netAreaValue = grossAreaValue / grossNetFactor;

                    // Example: gross 120 with factor 1.2 gives net 100.
                    netAreaProperty.Value = AreaPropertyUtils.RoundValue(netAreaProperty, netAreaValue);
                }

            }
            else
            {
                // GIVEN gross area was given
                // AND net area is given
                // WHEN gross area gets changed
                // THEN net area won't change
                // AND gross net factor will be recalculated between gross area and net area

                grossNetFactor = grossAreaValue / netAreaValue;
                // Example: gross 120 over net 100 gives factor 1.2 and percent 20; net area is
                // nonzero here, so the division is defined.
                var computedGrossNetFactorAsPercent = AreaPropertyUtils.ComputeGrossNetFactorAsPercent(grossNetFactor);

                grossNetFactorProperty.Value = AreaPropertyUtils.RoundValue(grossNetFactorProperty, grossNetFactor);
                grossNetFactorAsPercentProperty.Value = AreaPropertyUtils.RoundValue(grossNetFactorAsPercentProperty, computedGrossNetFactorAsPercent);
            }

            this.skipPropertyHasChangedEvents = false;
        }
    }
}
