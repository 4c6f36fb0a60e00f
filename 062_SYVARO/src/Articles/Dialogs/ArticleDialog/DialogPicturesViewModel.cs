/*
 * A pictures pane for the article dialog that starts visible and exposes the base OnShown hook
 * through a public Load.
 */
using Desktop.Common.Notification;
using SYVARO.Pictures.ViewModels;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    public class DialogPicturesViewModel : PicturesViewModel
    {
        public DialogPicturesViewModel(Mediator scope) : base(scope)
        {
            IsPaneVisible = true;
        }
        
        public void Load()
        {
            OnShown();
        }
    }
}
