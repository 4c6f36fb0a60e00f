/*
 * Creates and loads the field-data objects for one existing article. Each Create overload builds
 * an ExistingArticleFieldData for the manager's project and item and registers it through _Append.
 * Get fetches the article's field rows from the database and passes them to the base _Get. The
 * element-marking flag is fixed on.
 */
using Vo.Library;
using Vulcan;
using Vulcan.Ansi;
using Vulcan.VO;

using Domain.DynGui;
using Domain.Room;
using Vulcan.Internal;
namespace Torvoza.Galtenix.Classes
{
    public class ExistingArticleFieldDataManager : FieldDataManager
    {
        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            // The object returned is the one _Append gives back, so callers receive the registered
            // instance.
            ExistingArticleFieldData oExistingArticleFieldData1 = (ExistingArticleFieldData)this._Append((DynamicFieldData)new ExistingArticleFieldData(oQuery, this.oProject, (DBItem)this.oItem));
            DynamicFieldData result = (DynamicFieldData)oExistingArticleFieldData1;
            return result;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            ExistingArticleFieldData oExistingArticleFieldData1 = (ExistingArticleFieldData)this._Append((DynamicFieldData)new ExistingArticleFieldData(oFieldCache, this.oProject, (DBItem)this.oItem));
            DynamicFieldData result = (DynamicFieldData)oExistingArticleFieldData1;
            return result;
        }

        public override __Array Get(string cFlagNo)
        {
            __Array result;
            ExistingArticle oElement = (ExistingArticle)this.oItem;
            // The ORDER BY sorts rows by flag, group, group element and field number. The NATURAL
            // JOIN pairs each data row with its article_field definition through their shared
            // columns. cFlagNo is passed on to _Get.
            result = this._Get((__Usual)cFlagNo, (__Usual)("SELECT * FROM get_existing_article_data(?) d NATURAL JOIN article_field f ORDER BY flag_no, group_no, group_element_no, field_no"), (__Usual)new __Array(new __Usual[]{(__Usual)oElement.ID}));
            return result;
        }

        public override bool MarkElements
        {
            get
            {
                // Always true, whatever the item or flag.
                bool marked = true;
                return marked;
            }
        }
    }
}
