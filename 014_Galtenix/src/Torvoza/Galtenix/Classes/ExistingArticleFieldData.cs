/*
 * Binds dynamic field data to an existing article, so that the data is read from the
 * existing-article data table and keyed by the article's ID. Either constructor can build it, from
 * a query or from a field cache, and the base class then calls InitializeSettings with the owning
 * item.
 */
using Vo.Library;
using Vulcan;
using Vulcan.Ansi;
using Vulcan.VO;

using Domain.DynGui;
using Domain.Room;
namespace Torvoza.Galtenix.Classes
{
    public class ExistingArticleFieldData : DynamicDerivedFieldData
    {
        public override void Revert()
        {
        }

        /// <summary>
        /// The query-based constructor also hands the base class the project's article-type window
        /// cache.
        /// </summary>
        public ExistingArticleFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : base(oQuery, oProject, oItem, oProject.ArticleTypeWindowCache) 
        {
        }

        public ExistingArticleFieldData(FieldCache oFC, Project oProject, DBItem oItem) : base(oFC, oProject, oItem) 
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // If the item is not an EXISTINGARTICLE, nothing is set and the base defaults stay in
            // place.
            if (this._CheckItem(oItem, new __Symbol("EXISTINGARTICLE"))) 
            {
                ExistingArticle oParentItem = (ExistingArticle)oItem;
                this.aIdParams = new __Array(new __Usual[]{(__Usual)"existing_article_id"});
                this.aIdValues = new __Array(new __Usual[]{(__Usual)oParentItem.ID});
                this.cDataTable = "existing_article_data";
                this.lIsDerived = true;
            }
        }
    }
}
