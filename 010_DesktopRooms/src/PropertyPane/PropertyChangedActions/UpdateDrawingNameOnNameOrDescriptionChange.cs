/*
 * Derives a room's drawing name from its name and description. When the pair matches a
 * RoomDrawingName entry, the mapped drawing name is written into the target and the action reports
 * the field as read-only; otherwise the field stays editable. SourceChanged and
 * PropertyHasBeenLoaded share SetDrawingNameField, and the private flag carries its match result
 * to SourceChanged and to the PropertyShouldNowBeReadOnly getter.
 */
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Desktop.Rooms.PropertyPane.PropertyChangedActions
{
    public class UpdateDrawingNameOnNameOrDescriptionChange : IPropertyChangedAction
    {
        private readonly IEnumerable<RoomDrawingName> drawingNames;

        private bool propertyShouldNowBeReadOnly;

        public UpdateDrawingNameOnNameOrDescriptionChange(ItemPropertyMapper<Room> propertyMapper, IEnumerable<RoomDrawingName> drawingNames)
        {
            this.drawingNames = drawingNames;
            // Order matters: SetDrawingNameField treats the first entry as the name and the second
            // as the description.
            this.SourceDefinitions = new []
            {
                propertyMapper.GetProperty<string>((Expression<System.Func<Room, string>>)(x => x.Name)),
                propertyMapper.GetProperty<string>((Expression<System.Func<Room, string>>)(x => x.Description))
            };
            this.TargetDefinition = propertyMapper.GetProperty<string>((Expression<System.Func<Room, string>>)(x => x.DrawingName));
        }

        public IEnumerable<IDisplayableAttributeDefinition> SourceDefinitions { get; }

        public IDisplayableAttributeDefinition TargetDefinition { get; }

        public bool PropertyShouldNowBeReadOnly => this.propertyShouldNowBeReadOnly;

        /// <summary>
        /// A value set here is overwritten by the next SetDrawingNameField run and is reset to
        /// false when saving.
        /// </summary>
        public void SetPropertyFieldReadyOnly()
        {
            this.propertyShouldNowBeReadOnly = true;
        }

        public void SourceChanged(IProperty source, IProperty target, IEnumerable<IProperty> relatedProperties, bool isSaving, bool hasChanged)
        {
            if (isSaving)
            {
                // On save the flag is reset to false and the target is left untouched.
                this.propertyShouldNowBeReadOnly = false;
                return;
            }

            this.SetDrawingNameField(target, relatedProperties);

            // A false flag means no mapping matched, so a drawing name left over from the previous
            // name and description pair is cleared; after a match the value just written stays.
            if (!this.PropertyShouldNowBeReadOnly)
            {
                target.Value = null;
            }
        }

        public void PropertyHasBeenLoaded(IProperty target, IEnumerable<IProperty> relatedProperties)
        {
            this.SetDrawingNameField(target, relatedProperties);
        }

        private void SetDrawingNameField(IProperty target, IEnumerable<IProperty> relatedProperties)
        {
            string name = null;
            string description = null;

            foreach (var relatedProperty in relatedProperties)
            {
                // The cast runs for every related property before the definition check, so each
                // related value must be a string or null.
                var convertedValue = (string)relatedProperty.Value;
                var relatedDefinition = relatedProperty.Definition;
                // Blank or whitespace values leave the variable null; if a definition appears more
                // than once, the last non-blank value wins.
                if (relatedDefinition.Equals(this.SourceDefinitions.First()) && !string.IsNullOrWhiteSpace(convertedValue))
                {
                    name = (string)relatedProperty.Value;
                }

                if (relatedDefinition.Equals(this.SourceDefinitions.Second()) && !string.IsNullOrWhiteSpace(convertedValue))
                {
                    description = convertedValue;
                }
            }

            // Exact, case-sensitive match on both fields. For example, name Office with a blank
            // description looks for an entry whose Name is Office and whose Description is null.
            var drawingName = this.drawingNames.FirstOrDefault(i => i.Name == name && i.Description == description);

            if (drawingName != null)
            {
                this.propertyShouldNowBeReadOnly = true;
                // Only a differing value is written; an unchanged value gets RefreshReadOnly
                // instead, so the read-only state is refreshed without writing a value.
                if (target.Value == null || target.Value.ToString() != drawingName.DrawingName)
                {
                    target.Value = drawingName.DrawingName;
                    return;
                }

                target.RefreshReadOnly();
                return;
            }

            this.propertyShouldNowBeReadOnly = false;
        }
    }
}
