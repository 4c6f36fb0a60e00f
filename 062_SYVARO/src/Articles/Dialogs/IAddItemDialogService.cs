/*
 * Shows an add-item dialog for a level and reports an article back through the callback.
 */
using Domain;

namespace SYVARO.Articles.Dialogs
{
    public interface IAddItemDialogService
    {
        void Show(System.Action<Article> callBackAction, ArticleLevel level);
    }
}
