/*
 * Turns displayable property groups into element groups for the property panel. A group
 * implementing ICustomDisplayablePropertiesGroup becomes a CustomElementGroup around its view. Any
 * other group becomes a PropertyGroup with one element per row, where CustomGuiRow rows keep their
 * user control and other rows become a PropertyElement. Every resulting group is framed.
 */
using Frontend.Controls.WPF.Property;
using Infrastructure.DynGUI;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Property.Model
{
    public class ElementGroupBuilder : IDynElementGroupBuilder
    {
        public IList<IElementsGroup> GetGroups(IEnumerable<IDisplayablePropertiesGroup> groups)
        {
            var elementsGroups = new List<IElementsGroup>();
            foreach (var @group in groups)
            {
                if (@group is ICustomDisplayablePropertiesGroup customGroup)
                {
                    elementsGroups.Add(new CustomElementGroup(customGroup.View, customGroup.Label) { IsFramed = true });
                    continue;
                }
                // Rows are projected lazily by Select, so CreatePropertyElement runs only when
                // that sequence is enumerated.
                elementsGroups.Add(new PropertyGroup(@group.Rows.Select(row => CreatePropertyElement(row))) { Label = group.Label, IsFramed = true });

            }
            return elementsGroups;
        }

        private static IElementDefinition CreatePropertyElement(IDisplayablePropertiesRow row)
        {
            if(row is CustomGuiRow customGuiRow)
            {
                return new CustomPropertyElement(customGuiRow.Fields, customGuiRow.UserControl);
            }
            return new PropertyElement(row.Fields);
        }
    }
}
