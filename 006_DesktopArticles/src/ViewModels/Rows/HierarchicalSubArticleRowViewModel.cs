/*
 * Sub-article list row carrying its nesting depth and the path-like SortString that the
 * hierarchical sorter splits on '|'.
 */
namespace Desktop.Articles.ViewModels.Rows
{
    using Frontend.Controls.WPF.ParametricItemList;

    using Domain;

    public class HierarchicalSubArticleRowViewModel : ParametricItemListItemViewModelBase<SubArticle>
    {
        public int Depth { get; set; }
        public string SortString { get; set; }
    }
}
