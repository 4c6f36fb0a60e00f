/*
 * A named set of filter elements that decides whether a filter element, a GUI element or a
 * property is included.
 */
using System.Collections.Generic;
using Infrastructure.DynGUI;
using Infrastructure.Property.Model;

namespace Domain
{
    public interface IViewFilter
    {
        string Name { get; }
        IList<IViewFilterElement> FilterElements { get; }
        IList<string> FilteredFlagNumbers { get; set; }
        IViewFilter CreateCopy();
        bool IsElementIncluded(IViewFilterElement element);
        bool IsElementIncluded(IDynGuiElement element);
        bool IsPropertyIncluded(IDisplayablePropertyDefinition property);
        /// <summary>
        /// Swaps the whole element list at once, because FilterElements has no setter.
        /// </summary>
        void ReplaceFilterElements(IEnumerable<IViewFilterElement> filterElements);
    }
}
