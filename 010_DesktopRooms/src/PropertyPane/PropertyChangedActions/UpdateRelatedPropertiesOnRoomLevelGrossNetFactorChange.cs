/*
 * Counterpart of the room-level percentage action: when the gross-net factor property changes
 * outside a save, writes the matching percentage, (factor - 1) * 100, into the percentage
 * property. It reacts through SourceChanged and leaves area values alone.
 */
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.PropertyPane.PropertyChangedActions
{
    public class UpdateRelatedPropertiesOnRoomLevelGrossNetFactorChange : IPropertyChangedAction
    {
        private readonly Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorAsPercentDefinition;
        /// <summary>
        /// Private to this instance, so it only stops re-entry into this action, not into other
        /// actions that react to the percentage.
        /// </summary>
        private bool skipPropertyHasChangedEvents = false;

        public UpdateRelatedPropertiesOnRoomLevelGrossNetFactorChange(
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorDefinition,
            Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition grossNetFactorAsPercentDefinition)
        {
            this.grossNetFactorAsPercentDefinition = grossNetFactorAsPercentDefinition;

            this.SourceDefinitions = new[] { grossNetFactorDefinition, grossNetFactorAsPercentDefinition };
            this.TargetDefinition = grossNetFactorDefinition;

            this.PropertyShouldNowBeReadOnly = false;
        }

        public IEnumerable<Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition> SourceDefinitions { get; }

        public Infrastructure.ORM.Attribute.IDisplayableAttributeDefinition TargetDefinition { get; }

        public bool PropertyShouldNowBeReadOnly { get; }

        public void PropertyHasBeenLoaded(IProperty target, IEnumerable<IProperty> relatedProperties) { }

        public void SourceChanged(IProperty source, IProperty target, IEnumerable<IProperty> relatedProperties, bool isSaving, bool hasChanged)
        {
            // Both definitions are sources, but only a change of the factor itself goes on.
            if (isSaving || !hasChanged || !source.Definition.Equals(this.TargetDefinition))
            {
                return;
            }

            if (this.skipPropertyHasChangedEvents)
            {
                return;
            }

            var grossNetFactorAsPercentProperty = relatedProperties.First(p => p.Definition.Equals(this.grossNetFactorAsPercentDefinition));
            // An empty factor converts to 0.
            var grossNetFactor = System.Convert.ToDecimal(source.Value);

            // Example: 1.08 gives 8, while 0, an empty field or 1 give 0, and 0.9 gives -10.
            var grossNetFactorAsPercentValue = AreaPropertyUtils.ComputeGrossNetFactorAsPercent(grossNetFactor);

            this.skipPropertyHasChangedEvents = true;
            // Rounded to the percentage property's precision and written in the type its current
            // value holds, or as decimal when that value is null.
            grossNetFactorAsPercentProperty.Value = AreaPropertyUtils.RoundValue(grossNetFactorAsPercentProperty, grossNetFactorAsPercentValue);
            this.skipPropertyHasChangedEvents = false;
        }
    }
}
