/*
 * Contract for custom dialog tab content with separate Load and Unload steps.
 */
namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    public interface ICustomTabContent
    {
        void Load();
        void Unload();
    }
}
