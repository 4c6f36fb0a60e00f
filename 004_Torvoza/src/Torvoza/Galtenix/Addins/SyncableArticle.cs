using AddIns;
using Domain;

namespace Torvoza.Galtenix.Addins
{
    /// <summary>
    /// Wraps an article for syncing and exposes only its label and editability.
    /// </summary>
    public class SyncableArticle : DbItemWrapper<Article>
    {
        public SyncableArticle(Article item) : base(item)
        {
        }

        public string Label
        {
            get { return Item.Label; }
        }


        public override bool IsEditable
        {
            // The domain article's read-only rule for the logged-in user (its permission level and
            // the specification-flag restriction).
            get { return Item.IsReadOnly(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser) == false; }
        }
    }
}
