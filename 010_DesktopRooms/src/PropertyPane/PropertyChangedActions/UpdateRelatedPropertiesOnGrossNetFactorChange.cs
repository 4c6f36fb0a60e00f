/*
 * When the gross-net factor field loses focus after a change, keeps net area fixed, recomputes
 * gross area as net area times the factor and then writes the matching percentage. A zero or empty
 * factor, or a zero or empty net area, leaves every property as it is. The related list must hold
 * the gross area, net area and percentage properties, which are found by definition.
 */
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.PropertyPane.PropertyChangedActions
{
    public class UpdateRelatedPropertiesOnGrossNetFactorChange : IPropertyLostFocusAction
    {
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossAreaDefinition;
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition netAreaDefinition;
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorAsPercentDefinition;
        /// <summary>
        /// Set around the writes so that, if writing a related property reaches this instance's
        /// PropertyLostFocus again, that call returns at once.
        /// </summary>
        private bool skipPropertyHasChangedEvents = false;

        public UpdateRelatedPropertiesOnGrossNetFactorChange(
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossAreaDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition netAreaDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorAsPercentDefinition)
        {
            this.grossAreaDefinition = grossAreaDefinition;
            this.netAreaDefinition = netAreaDefinition;
            this.grossNetFactorAsPercentDefinition = grossNetFactorAsPercentDefinition;

            this.SourceDefinitions = new[] { grossAreaDefinition, netAreaDefinition, grossNetFactorDefinition, grossNetFactorAsPercentDefinition };
            this.TargetDefinition = grossNetFactorDefinition;

            this.PropertyShouldNowBeReadOnly = false;
        }

        public IEnumerable<Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition> SourceDefinitions { get; }

        public Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition TargetDefinition { get; }

        public bool PropertyShouldNowBeReadOnly { get; }

        public void PropertyHasBeenLoaded(IProperty target, IEnumerable<IProperty> relatedProperties) { }

        public void PropertyLostFocus(IProperty property, IList<IProperty> relatedProperties, bool isSaving, bool hasChanged)
        {
            // Only a changed, non-saving focus loss on the factor field itself goes on.
            if (isSaving || !hasChanged || !property.Definition.Equals(this.TargetDefinition))
            {
                return;
            }

            if (this.skipPropertyHasChangedEvents)
            {
                return;
            }

            var grossAreaProperty = relatedProperties.First(p => p.Definition.Equals(this.grossAreaDefinition));
            var netAreaProperty = relatedProperties.First(p => p.Definition.Equals(this.netAreaDefinition));
            var grossNetFactorAsPercentProperty = relatedProperties.First(p => p.Definition.Equals(this.grossNetFactorAsPercentDefinition));

            // Null values convert to 0 and so hit the guard below.
            var grossNetFactorValue = System.Convert.ToDecimal(property.Value);
            var netAreaValue = System.Convert.ToDecimal(netAreaProperty.Value);

            // A zero factor would make gross area zero, and a zero net area leaves nothing to
            // multiply.
            if (grossNetFactorValue == 0 || netAreaValue == 0)
            {
                return;
            }

            // Set before the computation so the guard covers both writes below.
            this.skipPropertyHasChangedEvents = true;
            // gross area is calculated by net area * gross net factor
            var newGrossAreaValue = netAreaValue * grossNetFactorValue;
            // gross net factor as percent is calculated with following formula: (gross net factor - 1) * 100
            var grossNetFactorAsPercentValue = AreaPropertyUtils.ComputeGrossNetFactorAsPercent(grossNetFactorValue);

            // Example: net area 40 with factor 1.25 writes gross area 50 and percentage 25; factor
            // 1 writes percentage 0.
            grossAreaProperty.Value = AreaPropertyUtils.RoundValue(grossAreaProperty, newGrossAreaValue);
            grossNetFactorAsPercentProperty.Value = AreaPropertyUtils.RoundValue(grossNetFactorAsPercentProperty, grossNetFactorAsPercentValue);
            this.skipPropertyHasChangedEvents = false;
        }
    }
}
