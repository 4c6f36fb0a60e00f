/*
 * Combines several view filters into one that shows an item only when every child filter shows it.
 * Children are kept by unique name, and the collection's Name is their sorted names joined with #.
 * One list of hidden flag numbers is pushed down to the children. FilterElements caches the
 * elements that all children admit and is rebuilt after children or their elements change.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.Property.Model;

namespace Domain
{
    public class ViewFilterCollection : IViewFilter
    {
        private readonly IList<IViewFilter> viewFilters = new List<IViewFilter>();
        private IList<IViewFilterElement> viewFilterElements;
        /// <summary>
        /// Starts empty rather than null, so each new child receives a list of hidden flags.
        /// </summary>
        private IList<string> filteredFlagNumbers = new List<string>();

        public bool ContainsViewFilters => viewFilters.Any();

        /// <summary>
        /// Built lazily and cached; AddViewFilter and ReplaceFilterElements clear the cache.
        /// </summary>
        public IList<IViewFilterElement> FilterElements
        {
            get
            {
                if (viewFilterElements == null)
                {
                    viewFilterElements = BuildViewFilterElements();
                }

                return viewFilterElements;
            }
        }

        public IList<string> FilteredFlagNumbers
        {
            get => filteredFlagNumbers;
            // Hands the same list object to every current child, whereas AddViewFilter gives each
            // new child its own copy. A null value throws.
            set
            {
                filteredFlagNumbers = value.ToList();
                viewFilters?.ForEach(vf => vf.FilteredFlagNumbers = filteredFlagNumbers);
            }
        }

        public string Name { get; set; }

        /// <summary>
        /// A filter whose name is already present is ignored without error. Otherwise its hidden
        /// flags are replaced with a copy of the collection's.
        /// </summary>
        public void AddViewFilter(IViewFilter filter)
        {
            if (viewFilters.Any(f => f.Name == filter.Name))
            {
                return;
            }

            filter.FilteredFlagNumbers = filteredFlagNumbers.ToList();
            viewFilters.Add(filter);
            Name = GenerateName();
            viewFilterElements = null;
        }

        public IViewFilter CreateCopy()
        {
            // Children are added as the same objects, so both collections share them, and each
            // child's hidden flags are reset to a fresh copy.
            var filterCopy = new ViewFilterCollection {Name = Name, filteredFlagNumbers = filteredFlagNumbers.ToList()};
            viewFilters.ForEach(vf => filterCopy.AddViewFilter(vf));
            return filterCopy;
        }

        /// <summary>
        /// With no children, every non-null element passes, since All over an empty list is true.
        /// </summary>
        public bool IsElementIncluded(IDynGuiElement element)
        {
            if (element == null)
            {
                return false;
            }

            return viewFilters.All(f => f.IsElementIncluded(element));
        }

        public bool IsElementIncluded(IViewFilterElement element)
        {
            if (element == null)
            {
                return false;
            }

            return viewFilters.All(f => f.IsElementIncluded(element));
        }

        public bool IsPropertyIncluded(IDisplayablePropertyDefinition property)
        {
            if (property == null)
            {
                return false;
            }

            return viewFilters.All(f => f.IsPropertyIncluded(property));
        }

        /// <summary>
        /// A null sequence changes nothing. Otherwise every child receives the same sequence, and
        /// the cached intersection is dropped.
        /// </summary>
        public void ReplaceFilterElements(IEnumerable<IViewFilterElement> filterElements)
        {
            if (filterElements == null)
            {
                return;
            }

            viewFilters.ForEach(vf => vf.ReplaceFilterElements(filterElements));
            viewFilterElements = null;
        }

        /// <summary>
        /// Names are sorted before joining, so adding B and then A gives A#B.
        /// </summary>
        private string GenerateName()
        {
            if (!viewFilters.Any())
            {
                return string.Empty;
            }

            return viewFilters.OrderBy(x => x.Name).Select(x => x.Name).Distinct().ToList()
                .Aggregate((all, name) => $"{all}#{name}");
        }

        /// <summary>
        /// Keeps, in order of first appearance, each child element that every child admits. For
        /// example, children holding (1,2,3),(1,2,4) and (1,2,3) yield only (1,2,3). An element
        /// whose flag a child hides is dropped as well.
        /// </summary>
        private IList<IViewFilterElement> BuildViewFilterElements()
        {
            if (viewFilters.IsNullOrEmpty())
            {
                return new List<IViewFilterElement>();
            }

            var elementsIncludedByAllViewFilters = new List<IViewFilterElement>();

            viewFilters.ForEach(filter =>
                filter.FilterElements.ForEach(fe =>
                {
                    // Contains relies on the elements' own equality, not on EqualsViewFilter.
                    if (elementsIncludedByAllViewFilters.Contains(fe))
                    {
                        return;
                    }

                    if (viewFilters.All(vf => vf.IsElementIncluded(fe)))
                    {
                        elementsIncludedByAllViewFilters.Add(fe);
                    }
                })
            );

            return elementsIncludedByAllViewFilters;
        }
    }
}
