/*
 * Converts available elements into a list of included elements, copying the key, definition,
 * label, help text, flag name and group name, and taking the id from the definition's No. The
 * result is a fully built list, so each call creates new IncludedGroupElement instances.
 */
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Dialogs.GroupElementPicker
{
    public static class IAvailableGroupElementExtension
    {
        public static IEnumerable<IIncludedGroupElement> ToIncludedGroupElements(
            this IEnumerable<IAvailableGroupElement> availableGroupElements)
        {
            return availableGroupElements.Select(availableGroupElement =>
                new IncludedGroupElement(availableGroupElement.Key,
                    availableGroupElement.GroupElement,
                    availableGroupElement.Label,
                    availableGroupElement.HelpText,
                    availableGroupElement.GroupElement.No,
                    availableGroupElement.FlagName,
                    availableGroupElement.GroupName)).Cast<IIncludedGroupElement>().ToList();
        }
    }
}
