/*
 * List row wrapping a SubArticle together with its tree Depth and path-like SortString; its
 * read-only state follows the wrapped item.
 */
using Domain;
using Frontend.Controls.WPF.ParametricItemList;

namespace SYVARO.Articles.ViewModels.Rows
{
    public class HierarchicalSubArticleRowViewModel : ParametricItemListItemViewModelBase<SubArticle>
    {
        public int Depth { get; set; }

        public string SortString { get; set; }

        public override bool IsReadOnly
        {
            get { return Item.IsReadOnly; }
        }
    }
}
