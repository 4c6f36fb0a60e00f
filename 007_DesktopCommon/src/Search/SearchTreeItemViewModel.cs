/*
 * View model for one row of a search tree that mixes parent nodes of type TTree and entity rows of
 * type TEntity. It checks the wrapped item's runtime type to pick font weight and style from
 * predicates in the dialog options. It also hides the children of rows that are not bold.
 */
namespace Desktop.Common.Search
{
    using System.Collections.ObjectModel;
    using Frontend.Controls.WPF.TreeView;
    using Frontend.WPF.View;
    using Infrastructure.ORM;

    public class SearchTreeItemViewModel<TTree, TEntity> : BaseTreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>
        where TTree : DbParametricItem, new()
        where TEntity : DbParametricItem, new()
    {
        private readonly TreeListSelectionDialogParameters<TTree, TEntity> options;

        public SearchTreeItemViewModel(SearchTreeItemContainer<TTree, TEntity> model, IView view, TreeListSelectionDialogParameters<TTree, TEntity> options) : base(model, view, false)
        {
            this.options = options;
        }

        public string FontWeight
        {
            get
            {
                // This compares the exact runtime type, so entity rows, and subclasses of TTree,
                // are never bold.
                if (Model.Model.GetType() != typeof (TTree))
                {
                    return "Normal";
                }

                if (typeof(TTree) == typeof(TEntity))
                {
                    return options.Parents.BoldPredicate((TTree) Model.Model)
                        ? "Normal"
                        : "Normal";
                }

                // Only here can a row become bold: TTree and TEntity differ and the parents'
                // BoldPredicate holds.
                return options.Parents.BoldPredicate((TTree) Model.Model)
                    ? "Bold"
                    : "Normal";
            }
        }

        public string FontStyle
        {
            get
            {
                // Parent rows are never italic; entity rows ask the children's ItalicPredicate.
                if (Model.Model.GetType() == typeof(TTree))
                {
                    return "Normal";
                }

                return options.Children.ItalicPredicate((TEntity)Model.Model)
                    ? "Italic"
                    : "Normal";
            }
        }

        public override ObservableCollection<ITreeItemViewModel> Children
        {
            get
            {
                // Example: with distinct types, a parent that fails BoldPredicate, or any entity
                // row, gets an empty collection. When the two types are equal, every row keeps
                // base.Children.
                if (FontWeight != "Bold" && typeof(TTree) != typeof(TEntity))
                {
                    return new ObservableCollection<ITreeItemViewModel>();
                }

                return base.Children;
            }
        }
    }
}
