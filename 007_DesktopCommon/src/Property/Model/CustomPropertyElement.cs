/*
 * Builds a property element that pairs a user control with fields made from property definitions,
 * each wrapped as a PropertyField. The first definition left after IgnoreNulls supplies the
 * element label and the first field. Each later definition becomes a field with LabelShow set to 0
 * and its own label, appended through AddRangeUnique.
 */
using Frontend.Infrastructure.Notification;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.Property.Model;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Desktop.Common.Property.Model
{
    public class CustomPropertyElement : IElementDefinition
    {
        public CustomPropertyElement(IEnumerable<IDisplayablePropertyDefinition> definitions, UserControl userControl)
        {
            UserControl = userControl;
            Fields = new List<IFieldDefinition>();
            // If the list left after IgnoreNulls is empty, Fields stays an empty list and Label
            // stays null.
            var definitionsList = definitions.IgnoreNulls().ToList();
            if (definitionsList.Any())
            {
                var first = definitionsList.First();
                Label = first.Label;
                Fields = new List<IFieldDefinition> { new PropertyField(first) };
                if (definitionsList.Count > 1)
                {
                    Fields.AddRangeUnique(
                        definitionsList.Skip(1).Select(d => new PropertyField(d) { LabelShow = 0, Label = d.Label}));
                }
            }
        }

        public UserControl UserControl { get; }
        public IList<IFieldDefinition> Fields { get; }
        public string Label { get; }
        public string No { get; }
    }
}
