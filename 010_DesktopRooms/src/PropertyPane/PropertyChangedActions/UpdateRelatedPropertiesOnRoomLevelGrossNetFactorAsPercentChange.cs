/*
 * Keeps a gross-net factor in step with its percentage: whenever the percentage property changes
 * outside a save, the factor property is set to 1 + percent/100. Unlike the lost-focus area
 * actions, it reacts through SourceChanged and touches no area values.
 */
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.PropertyPane.PropertyChangedActions
{
    public class UpdateRelatedPropertiesOnRoomLevelGrossNetFactorAsPercentChange : IPropertyChangedAction
    {
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorDefinition;
        /// <summary>
        /// Private to this instance, so it only stops re-entry into this action, not into other
        /// actions that react to the factor.
        /// </summary>
        private bool skipPropertyHasChangedEvents = false;

        public UpdateRelatedPropertiesOnRoomLevelGrossNetFactorAsPercentChange(
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorAsPercentDefinition)
        {
            this.grossNetFactorDefinition = grossNetFactorDefinition;

            this.SourceDefinitions = new[] { grossNetFactorDefinition, grossNetFactorAsPercentDefinition };
            this.TargetDefinition = grossNetFactorAsPercentDefinition;

            this.PropertyShouldNowBeReadOnly = false;
        }

        public IEnumerable<Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition> SourceDefinitions { get; }

        public Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition TargetDefinition { get; }

        public bool PropertyShouldNowBeReadOnly { get; }

        public void PropertyHasBeenLoaded(IProperty target, IEnumerable<IProperty> relatedProperties) { }

        public void SourceChanged(IProperty source, IProperty target, IEnumerable<IProperty> relatedProperties, bool isSaving, bool hasChanged)
        {
            // Both definitions are sources, but only a change of the percentage itself goes on.
            if (isSaving || !hasChanged || !source.Definition.Equals(this.TargetDefinition))
            {
                return;
            }

            if (this.skipPropertyHasChangedEvents)
            {
                return;
            }

            var grossNetFactorProperty = relatedProperties.First(p => p.Definition.Equals(this.grossNetFactorDefinition));
            // A null percentage converts to 0.
            var grossNetFactorAsPercentValue = System.Convert.ToDecimal(source.Value);

            // Example: 15 gives factor 1.15, and 0 or an empty field gives 1.
            var grossNetFactorValue = AreaPropertyUtils.ComputeGrossNetFactor(grossNetFactorAsPercentValue);

            this.skipPropertyHasChangedEvents = true;
            grossNetFactorProperty.Value = AreaPropertyUtils.RoundValue(grossNetFactorProperty, grossNetFactorValue);
            this.skipPropertyHasChangedEvents = false;
        }
    }
}
