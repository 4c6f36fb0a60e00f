/*
 * Occurrence of an article inside a tender group, carrying net and gross quantities and an
 * optional offered article. Name and ArticleNumber prefer the item, fall back to the offered
 * article and otherwise return an empty string. Load reads nothing and reports failure. Save
 * writes only when the occurrence is marked deleted, clearing the article's tender link in the
 * database.
 */
using System.Runtime.InteropServices;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TenderGroupOccurrenceAccumulated : Occurrence
    {
        protected int nQuantity;
        protected int nGrossQuantity;
        protected OfferedArticle oOfferedArticle;
        /// <summary>
        /// Passes null as the base's third argument; the quantities start at 0 and no offered
        /// article is set.
        /// </summary>
        public TenderGroupOccurrenceAccumulated(DBItem oItem, DBItem oOccursIn, Project oProject) : base(oItem, oOccursIn, null, oProject)
        {
        }
        /// <summary>
        /// Reads a property of the item by name at run time. An item that is not an ARTICLE
        /// instance gives an empty string. An article without such an access writes a debug message
        /// and also returns an empty string.
        /// </summary>
        public virtual __Usual GetArticleAttribute(__Symbol symAccess)
        {
            __Usual uRetVal = default;
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ARTICLE"))
            {
                if (VulcanRTFuncs.Functions.IsAccess((object)oItem, (string)symAccess))
                {
                    uRetVal = VulcanRTFuncs.Functions.IVarGet((object)oItem, (string)symAccess);
                }
                else
                {
                    global::Library.Functions.DebugOutput(new __Usual[] { (__Usual)("ERROR: no access in article: "), (__Usual)(symAccess) });
                    uRetVal = (__Usual)("");
                }
            }
            else
            {
                uRetVal = (__Usual)("");
            }
            return uRetVal;
        }
        public override System.String Name
        {
            get
            {
                System.String CHECK_RESULT = default;
                while (true)
                {
                    CHECK_RESULT = !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)) ? oItem.Name : (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOfferedArticle)) ? oOfferedArticle.Name : "");
                    break;
                }
                return CHECK_RESULT;
            }
        }
        /// <summary>
        /// Returns false without reading the query.
        /// </summary>
        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            System.Boolean CHECK_RESULT = default;
            bool lReturn = false;
            CHECK_RESULT = lReturn;
            return CHECK_RESULT;
        }
        /// <summary>
        /// Casts the item to Article; a null item gives null, and an item of another type makes the
        /// cast throw InvalidCastException.
        /// </summary>
        public virtual Article Article
        {
            get
            {
                Article CHECK_RESULT = default;
                while (true)
                {
                    CHECK_RESULT = (Article)(object)(oItem);
                    break;
                }
                return CHECK_RESULT;
            }
        }
        public virtual System.String ArticleNumber
        {
            get
            {
                System.String CHECK_RESULT = default;
                while (true)
                {
                    CHECK_RESULT = !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.Article)) ? this.Article.ArticleNumber : (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOfferedArticle)) ? oOfferedArticle.ArticleNumber : "");
                    break;
                }
                return CHECK_RESULT;
            }
        }
        public virtual OfferedArticle OfferedArticle
        {
            get
            {
                OfferedArticle CHECK_RESULT = default;
                while (true)
                {
                    CHECK_RESULT = oOfferedArticle;
                    break;
                }
                return CHECK_RESULT;
            }
            set
            {
                oOfferedArticle = value;
            }
        }
        /// <summary>
        /// This setter and the Quantity setter only store a changed value; neither raises any
        /// notification.
        /// </summary>
        public virtual int GrossQuantity
        {
            get
            {
                int CHECK_RESULT = default;
                while (true)
                {
                    CHECK_RESULT = nGrossQuantity;
                    break;
                }
                return CHECK_RESULT;
            }
            set
            {
                if (value != nGrossQuantity)
                {
                    nGrossQuantity = value;
                }
            }
        }
        public virtual int Quantity
        {
            get
            {
                int CHECK_RESULT = default;
                while (true)
                {
                    CHECK_RESULT = nQuantity;
                    break;
                }
                return CHECK_RESULT;
            }
            set
            {
                if (value != nQuantity)
                {
                    nQuantity = value;
                }
            }
        }
        /// <summary>
        /// When lDeleted is set, this sets tender_id to 0 on this article's row, and the result
        /// reflects that update's success. Otherwise nothing is written and true is returned.
        /// </summary>
        public override bool Save()
        {
            System.Boolean CHECK_RESULT = default;
            Vo.Library.SQLQuery oSQLQuery = default;
            // Assume success
            bool lSuccess = true;
            if (lDeleted)
            {
                //remove relation
                // in db
                oSQLQuery = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE article SET tender_id=? WHERE article_id=?", new __Array(new __Usual[] { (__Usual)(0), (__Usual)(this.Article.ID) }), (__Usual)true);
                lSuccess = oSQLQuery.Success;
                // close session
                oSQLQuery.Close();
            }
            CHECK_RESULT = lSuccess;
            return CHECK_RESULT;
        }
    }
}
