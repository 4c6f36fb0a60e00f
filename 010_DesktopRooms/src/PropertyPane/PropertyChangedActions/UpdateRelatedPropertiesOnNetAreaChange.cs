/*
 * When the net area field loses focus after a change, recomputes gross area from it. Gross area
 * equals net area if no gross-net factor is set, and otherwise net area times the factor. The
 * factor and percentage are left untouched, and a zero or empty net area changes nothing. The
 * gross area and factor properties must be present in the related list.
 */
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.PropertyPane.PropertyChangedActions
{
    public class UpdateRelatedPropertiesOnNetAreaChange : IPropertyLostFocusAction
    {
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossAreaDefinition;
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorDefinition;
        /// <summary>
        /// Set around the write so that, if writing gross area reaches this instance's
        /// PropertyLostFocus again, that call returns at once.
        /// </summary>
        private bool skipPropertyHasChangedEvents = false;

        public UpdateRelatedPropertiesOnNetAreaChange(
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossAreaDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition netAreaDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorDefinition)
        {
            this.grossAreaDefinition = grossAreaDefinition;
            this.grossNetFactorDefinition = grossNetFactorDefinition;

            this.SourceDefinitions = new[] { grossAreaDefinition, netAreaDefinition, grossNetFactorDefinition };
            this.TargetDefinition = netAreaDefinition;

            this.PropertyShouldNowBeReadOnly = false;
        }

        public IEnumerable<Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition> SourceDefinitions { get; }

        public Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition TargetDefinition { get; }

        public bool PropertyShouldNowBeReadOnly { get; }

        public void PropertyHasBeenLoaded(IProperty target, IEnumerable<IProperty> relatedProperties) { }

        public void PropertyLostFocus(IProperty property, IList<IProperty> relatedProperties, bool isSaving, bool hasChanged)
        {
            // Only a changed, non-saving focus loss on the net area field itself goes on.
            if (isSaving || !hasChanged || !property.Definition.Equals(this.TargetDefinition))
            {
                return;
            }

            if (this.skipPropertyHasChangedEvents)
            {
                return;
            }

            var grossAreaProperty = relatedProperties.First(p => p.Definition.Equals(this.grossAreaDefinition));
            var grossNetFactorProperty = relatedProperties.First(p => p.Definition.Equals(this.grossNetFactorDefinition));

            var netAreaValue = System.Convert.ToDecimal(property.Value);
            // An empty factor converts to 0 and takes the first branch below.
            var grossNetFactor = System.Convert.ToDecimal(grossNetFactorProperty.Value);

            // A zero net area returns before the flag is set, leaving gross area as it was.
            if (netAreaValue == 0)
            {
                return;
            }

            this.skipPropertyHasChangedEvents = true;
            // GIVEN gross net value is not filled (or 0)
            // THEN gross area will be recalculated by net area value
            if (grossNetFactor == 0)
            {
                // Example: net area 80 with no factor writes gross area 80.
                grossAreaProperty.Value = AreaPropertyUtils.RoundValue(grossAreaProperty, netAreaValue);
            }
            else
            {
                // gross area is calculated by: net area value * gross net factor
                var newGrossAreaValue = netAreaValue * grossNetFactor;
                // Example: net area 80 with factor 1.1 writes gross area 88, rounded to the gross
                // area property's precision.
                grossAreaProperty.Value = AreaPropertyUtils.RoundValue(grossAreaProperty, newGrossAreaValue);
            }

            this.skipPropertyHasChangedEvents = false;
        }
    }
}
