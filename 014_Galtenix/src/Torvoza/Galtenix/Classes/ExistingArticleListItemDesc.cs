/*
 * Decides which records a record list shows: only existing articles that actually have an article
 * attached.
 */
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{   
    public class ExistingArticleListItemDesc : DBRecordListItemDesc
    {
        public ExistingArticleListItemDesc(params Vulcan.__Usual[] a) : base(a) { }

        public override bool IncludeItem(int nType)
        {
            bool result;
            if (!Functions.IsInstanceOfUsual(__Usual.op_Implicit(base.oItem), "EXISTINGARTICLE"))
                result = false;
            else
            {
                ExistingArticle oExistingArticle = (ExistingArticle)base.oItem;
                // An ExistingArticle whose Article is empty is left out. nType is not used in the
                // decision.
                if ((bool)((__Usual)__Usual.ToLogic(Functions.Empty(__Usual.op_Implicit(oExistingArticle.Article)))))
                    result = false;
                else
                    result = true;
            }
            return result;
        }
    }
}
