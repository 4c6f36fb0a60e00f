/*
 * Read-only element that has been chosen into the included list, carrying its key, definition,
 * texts and id. It also carries a combined label naming the flag and the group it came from.
 */
using Domain.DynGui;
using Frontend.WPF.PropertyChanged;
using Infrastructure.DynGUI;

namespace Desktop.Common.Dialogs.GroupElementPicker
{
    public class IncludedGroupElement : PropertyChangedImpl, IIncludedGroupElement
    {
        public IncludedGroupElement(GroupElementKey key, IElementDefinition groupElement, string label, string helpText, string id,
                                    string flagName, string groupName)
        {
            Key = key;
            GroupElement = groupElement;
            Label = label;
            HelpText = helpText;
            StringId = id;
            // For example, flagName "F1" and groupName "Main" give "F1 -> Main"; a null name is
            // concatenated as empty text.
            GroupLabel = flagName + " -> " + groupName;
        }

        public GroupElementKey Key { get; }
        public IElementDefinition GroupElement { get; }
        public string Label { get; }
        public string HelpText { get; }
        public string StringId { get; }
        public string GroupLabel { get; }
        /// <summary>
        /// Always empty; the element's identifier is held in StringId instead.
        /// </summary>
        public string No { get { return string.Empty; } }
    }
}
