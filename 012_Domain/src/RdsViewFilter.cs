/*
 * Adds DefaultView and UserView flags to the plain view filter. Both are fixed at construction and
 * kept when the filter is copied.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Domain
{
    public class RdsViewFilter : ViewFilter, IRdsViewFilter
    {
        public bool DefaultView { get; }

        public bool UserView { get; }

        public RdsViewFilter(string name, IEnumerable<IViewFilterElement> filterElements, bool defaultView,
            bool userView) : base(name, filterElements)
        {
            DefaultView = defaultView;
            UserView = userView;
        }

        /// <summary>
        /// The copy gets a new element list that holds the same element objects.
        /// FilteredFlagNumbers is copied into its own list, or stays null when it is null.
        /// </summary>
        public override IViewFilter CreateCopy()
        {
            var elements = new List<IViewFilterElement>();
            elements.AddRange(FilterElements);
            return new RdsViewFilter(Name, elements, DefaultView, UserView) { FilteredFlagNumbers = FilteredFlagNumbers?.ToList() };
        }
    }
}
