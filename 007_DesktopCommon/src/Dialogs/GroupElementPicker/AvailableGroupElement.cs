/*
 * Wraps one element definition as a read-only, pickable tree item. It also keeps the key, flag
 * name and group name it was found under, so that a later conversion can build the included
 * element.
 */
using Domain.DynGui;
using Infrastructure.DynGUI;

namespace Desktop.Common.Dialogs.GroupElementPicker
{
    public class AvailableGroupElement : IAvailableGroupElement, IDynGuiItem
    {
        public AvailableGroupElement(GroupElementKey key, string flagName, string groupName, IElementDefinition groupElement)
        {
            Key = key;
            // Falls back to the element's No when its Label is null or empty; for example, Label
            // "" and No "E7" give the label "E7".
            Label = string.IsNullOrEmpty(groupElement.Label) ? groupElement.No : groupElement.Label;
            HelpText = string.Empty;
            GroupElement = groupElement;
            StringId = groupElement.No;

            FlagName = flagName;
            GroupName = groupName;
        }

        public GroupElementKey Key { get; }
        public string Label { get; }
        public string HelpText { get; }
        public IElementDefinition GroupElement { get; }
        public string StringId { get; }
        public string FlagName { get; }
        public string GroupName { get; }
    }
}
