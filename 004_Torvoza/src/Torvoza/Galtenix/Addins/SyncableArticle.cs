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
            // Editability follows the article's own read-only flag, not the user's rights.
            get { return Item.IsReadOnly == false; }
        }
    }
}
