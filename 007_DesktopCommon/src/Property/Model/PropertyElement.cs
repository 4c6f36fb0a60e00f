/*
 * Builds a property element from one or more property definitions, each wrapped as a
 * PropertyField, with the first definition supplying the element label.
 */
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.Property.Model;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Property.Model
{
    public class PropertyElement : IElementDefinition
    {
        /// <summary>
        /// This constructor does not filter nulls, so a null definition throws
        /// NullReferenceException when Label is read.
        /// </summary>
        public PropertyElement(IDisplayablePropertyDefinition definition)
        {
            Label = definition.Label;
            Fields = new List<IFieldDefinition> { new PropertyField(definition) };
        }

        public PropertyElement(IEnumerable<IDisplayablePropertyDefinition> definitions)
        {
            Fields = new List<IFieldDefinition>();
            // If nothing is left after IgnoreNulls, Fields stays an empty list and Label stays
            // null. For example, definitions A, null, B, C give Label A and fields A, B, C, where
            // B and C have LabelShow 0 and their own labels, and are appended through
            // AddRangeUnique.
            var definitionsList = definitions.IgnoreNulls().ToList();
            if (definitionsList.Any())
            {
                var first = definitionsList.First();
                Label = first.Label;
                Fields = new List<IFieldDefinition> { new PropertyField(first) };
                if (definitionsList.Count > 1)
                {
                    Fields.AddRangeUnique(
                        definitionsList.Skip(1).Select(d => new PropertyField(d) { LabelShow = 0, Label = d.Label }));
                }
            }
        }

        public IList<IFieldDefinition> Fields { get; }
        public string Label { get; }
        public string No { get; }
    }
}
