/*
 * Plugged into a grid as its custom sorter provider. Each SetupComparer call builds a new
 * hierarchical comparer for the chosen column and direction, reading values by reflection. The
 * comparer resolves ancestors only among the rows in Items at that moment, so Items should hold
 * the current rows before a sort is set up.
 */
namespace Desktop.Articles.ViewModels.Sorting
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;

    using Desktop.Articles.ViewModels.Rows;

    using Frontend.Controls.WPF.GridListView;
    using Frontend.Controls.WPF.GridListView.ColumnValueExtractors;

    using Infrastructure.Extensions;

    public class SubArticleHierarchicalSorterProvider : DependencyObject, ICustomSorterProvider
    {
        public IEnumerable<HierarchicalSubArticleRowViewModel> Items { get; set; }

        public IComparer SetupComparer(IGridListViewColumnDefinition columnDefinition, ListSortDirection direction)
        {
            return new SubArticleHierarchicalSorter(columnDefinition, direction, new ReflectionValueExtractor(), this.Items);
        }
    }
}
