/*
 * Keeps the description property's list of choices in step with the room name: the offered
 * descriptions are those RoomNameDescription entries whose Name equals the current name. A change
 * of the name clears the chosen description before refilling the list. Loading only refills it, so
 * a stored description survives opening the pane.
 */
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.PropertyPane.PropertyChangedActions
{
    /// <summary>
    /// Automatically updates the description field value when the room name is changed
    /// </summary>
    public class UpdateDescriptionOnNameChange : IPropertyChangedAction
    {
        private readonly IDisplayableAttributeDefinition nameAttributeDefinition;
        /// <summary>
        /// Lookup table scanned on every refresh; several entries may share one name, and each of
        /// them adds a choice.
        /// </summary>
        private readonly IList<RoomNameDescription> roomNameDescriptions;

        /// <summary>
        /// Only the source definition must be set
        /// In the OnSourceChanged-method the value will be updated to the target field
        /// </summary>
        public UpdateDescriptionOnNameChange(IDisplayableAttributeDefinition nameAttributeDefinition, IDisplayableAttributeDefinition nameDescriptionAttributeDefinition, IList<RoomNameDescription> roomNameDescriptions)
        {
            this.PropertyShouldNowBeReadOnly = false;
            this.nameAttributeDefinition = nameAttributeDefinition;
            this.TargetDefinition = nameDescriptionAttributeDefinition;
            this.roomNameDescriptions = roomNameDescriptions;
        }

        public IEnumerable<IDisplayableAttributeDefinition> SourceDefinitions => new[] { this.nameAttributeDefinition };

        public IDisplayableAttributeDefinition TargetDefinition { get; }

        /// <summary>
        /// Always false here, since it is assigned once in the constructor and has no setter.
        /// </summary>
        public bool PropertyShouldNowBeReadOnly { get; }

        public void SourceChanged(IProperty source, IProperty target, IEnumerable<IProperty> relatedProperties, bool isSaving, bool hasChanged)
        {
            if (isSaving)
            {
                return;
            }

            // Clearing first stops a description picked for the old name from staying after the
            // name changes.
            target.Value = null;
            this.UpdateDescriptionField(target, source);
        }

        public void PropertyHasBeenLoaded(IProperty target, IEnumerable<IProperty> relatedProperties)
        {
            // Finds the name property among the related ones by comparing definitions, so the
            // related properties are expected to include it.
            var nameProperty = relatedProperties.FirstOrDefault(i => i.Definition.Equals(this.SourceDefinitions.First()));

            this.UpdateDescriptionField(target, nameProperty);
        }

        private void UpdateDescriptionField(IProperty target, IProperty nameProperty)
        {
            string newName = (string)nameProperty.Value;

            // String == is an ordinal, case-sensitive match. For example, name Office with entries
            // (Office, Small), (Office, Large) and (Lab, Wet) yields the choices Small and Large.
            target.DataEnumCollection.Clear();
            target.DataEnumCollection.AddRangeUnique(
                this.roomNameDescriptions.Where(i => i.Name == newName).Select(i => i.Description));

            // ValueChoices is rebuilt from DataEnumCollection, so this step must come after that
            // collection is refilled.
            target.Definition.ValueChoices.Clear();
            target.Definition.ValueChoices.AddRangeUnique(target.DataEnumCollection);
        }
    }
}
