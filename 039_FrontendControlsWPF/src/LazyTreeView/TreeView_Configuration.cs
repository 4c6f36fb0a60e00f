/*
 * Tree options: the effect of adding an item, and the search behaviour.
 */
namespace Frontend.Controls.WPF.LazyTreeView
{
    public enum TreeViewAddedEffect { MakeInvisible, None}
    public enum TreeViewSearchBehavior { NeverShow, AlwaysShow, ShowOnDemand }
}
