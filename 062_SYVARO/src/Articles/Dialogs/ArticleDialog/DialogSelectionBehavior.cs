/*
 * Chooses whether an article dialog sets the global selection or leaves it alone.
 */
namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    public enum DialogSelectionBehavior
    {
        SetGlobalSelection,
        None
    }
}
