/*
 * Combines several ArticleViewFilter instances into one filter that shows a GUI element only when
 * every member includes it, and keeps a combined name built from the member names.
 */
using Infrastructure.DynGUI;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SYVARO.Managers
{
    public class ArticleViewFilterCollection : IArticleViewFilter, IViewFilter
    {
        private readonly IList<ArticleViewFilter> viewFilters = new List<ArticleViewFilter>();
        public bool ContainsViewFilters
        {
            get
            {
                return viewFilters.Any();
            }
        }

        public IList<string> FilteredFlagNumbers { get; set; }

        public string Name { get; set; }

        public void AddViewFilter(ArticleViewFilter filter)
        {
            // Filters are identified by name, so a filter whose name is already present is dropped
            // without notice. Name is rebuilt only when a filter is actually added.
            if (viewFilters.Any(f => f.Name.Equals(filter.Name)))
            {
                return;
            }
            viewFilters.Add(filter);
            Name = GenerateName();
        }

        public bool IncludeElement(IDynGuiElement cache)
        {
            if (cache == null)
            {
                return false;
            }

            // All returns true on an empty list, so a collection with no filters shows every
            // non-null element.
            return viewFilters.All(f => f.IncludeElement(cache));
        }

        public bool IncludeProperty(IDisplayablePropertyDefinition property)
        {
            throw new NotSupportedException();
        }

        private string GenerateName()
        {
            if (!viewFilters.Any())
            {
                return string.Empty;
            }

            // Names are sorted and joined with '#', so adding B and then A gives "A#B".
            return viewFilters
                .OrderBy(x => x.Name)
                .Select(x => x.Name)
                .Distinct()
                .ToList()
                .Aggregate((all, name) => all + "#" + name);            
        }
    }
}
