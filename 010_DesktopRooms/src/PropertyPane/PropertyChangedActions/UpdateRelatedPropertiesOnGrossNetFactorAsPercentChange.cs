/*
 * When the gross-net percentage field loses focus after a change, rebuilds gross area and
 * gross-net factor from the net area. The percentage becomes a factor of 1 + percent/100, and
 * gross area becomes net area times that factor. Net area itself is never written. The other three
 * properties are found in the related list by definition, so that list must contain each of them.
 */
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.PropertyPane.PropertyChangedActions
{
    public class UpdateRelatedPropertiesOnGrossNetFactorAsPercentChange : IPropertyLostFocusAction
    {
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossAreaDefinition;
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition netAreaDefinition;
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorDefinition;
        /// <summary>
        /// Set around the writes so that, if writing a related property reaches this instance's
        /// PropertyLostFocus again, that call returns at once.
        /// </summary>
        private bool skipPropertyHasChangedEvents = false;

        public UpdateRelatedPropertiesOnGrossNetFactorAsPercentChange(
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossAreaDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition netAreaDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorAsPercentDefinition)
        {
            this.grossAreaDefinition = grossAreaDefinition;
            this.netAreaDefinition = netAreaDefinition;
            this.grossNetFactorDefinition = grossNetFactorDefinition;

            this.SourceDefinitions = new[] { grossAreaDefinition, netAreaDefinition, grossNetFactorDefinition, grossNetFactorAsPercentDefinition };
            this.TargetDefinition = grossNetFactorAsPercentDefinition;

            this.PropertyShouldNowBeReadOnly = false;
        }

        public IEnumerable<Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition> SourceDefinitions { get; }

        public Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition TargetDefinition { get; }

        public bool PropertyShouldNowBeReadOnly { get; }

        public void PropertyHasBeenLoaded(IProperty target, IEnumerable<IProperty> relatedProperties) { }

        public void PropertyLostFocus(IProperty property, IList<IProperty> relatedProperties, bool isSaving, bool hasChanged)
        {
            // SourceDefinitions names four properties, but only a changed, non-saving focus loss
            // on the percentage field drives this calculation.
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
            var grossNetFactorProperty = relatedProperties.First(p => p.Definition.Equals(this.grossNetFactorDefinition));

            // Convert.ToDecimal turns a null value into 0, so an empty net area takes the early
            // return below.
            var grossNetFactorAsPercentValue = System.Convert.ToDecimal(property.Value);
            var netAreaValue = System.Convert.ToDecimal(netAreaProperty.Value);

            if (netAreaValue == 0)
            {
                // gross net factor makes no sense without knowing the net area
                return;
            }

            // Example: net area 50 and 20 percent give factor 1.2 and gross area 60; 0 percent
            // gives factor 1, so gross area equals net area.
            var grossNetFactorValue = AreaPropertyUtils.ComputeGrossNetFactor(grossNetFactorAsPercentValue);
            var newGrossValue = netAreaValue * grossNetFactorValue;

            this.skipPropertyHasChangedEvents = true;
            // The unrounded factor feeds the gross area, and each value is rounded only to its own
            // property's precision and type.
            grossAreaProperty.Value = AreaPropertyUtils.RoundValue(grossAreaProperty, newGrossValue);
            grossNetFactorProperty.Value = AreaPropertyUtils.RoundValue(grossNetFactorProperty, grossNetFactorValue);
            this.skipPropertyHasChangedEvents = false;
        }
    }
}
