/*
 * Shows the sub-article occurrences of one parent article in a list window. Setting Article stores
 * the parent and reloads the rows. RefreshListView fetches the occurrences, enables or disables
 * context-menu item 1097 by the user's permission, and writes the row count to the owner's status
 * bar. Double-click and the open-article menu command turn the selected row into its article and
 * pass it to the article manager. _UpdateItem maps an updated article to the row holding it.
 */
using Frontend.Controls.WPF;
using Torvoza.Galtenix.Classes;
using System.Runtime.InteropServices;
using Union = Vulcan.__Usual;
using Literal = Vulcan.__Symbol;
using MC = Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vo.Library;
using Vo.ProjectLibrary;

namespace Torvoza.Galtenix.ArticleList
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class SubArticleListWindow : DBRecordListWindow2
    {
        // Fields
        protected ArticleManager oArticleManager;
        protected MC.Article oArticle;

        // Methods
        [ClipperCallingConvention(new string[] { })]
        public virtual MC.Article GetSelectedArticle(params Union[] a)
        {
            // The selected record is cast to an occurrence; with no selection the method returns
            // null instead of an article.
            SubArticleOccurrence oItem = (SubArticleOccurrence)(object)GetSelectedDBRecord();
            return oItem != null ? (MC.Article)(object)((Occurrence)oItem).Item : null;
        }

        // Properties
        public virtual MC.Article Article
        {
            set
            {
                // This is stored before the refresh because RefreshListView reads oArticle; a null
                // value empties the list.
                oArticle = value;
                RefreshListView();
            }
        }

        // Methods
        [ClipperCallingConvention(new string[] { })]
        public virtual void ArticleMenuOpenArticle(params Union[] a)
        {
            // When no row is selected, the null from GetSelectedArticle is passed on unchanged.
            oArticleManager.OpenArticle(GetSelectedArticle(), (ListWindowCommon)this);
        }

        [ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
        public override Union GetListItemDesc(params Union[] a)
        {
            Union uItem = default(Union);
            if (a != null && a.Length > 0)
            {
                // The first argument is the row; with no arguments uItem keeps its default value.
                uItem = a[0];
            }
            SubArticleOccurrence oItem = (SubArticleOccurrence)Union.ToObject(uItem);
            // NIL is returned when there is no row or no sub-article. Otherwise the row is
            // described by the sub-article's number.
            if (oItem == null || ((Occurrence)oItem).Item == null)
            {
                return Union._NIL;
            }
            MC.Article oArticle = (MC.Article)(object)((Occurrence)oItem).Item;
            return Union.op_Implicit((object)new DBRecordListItemDesc(new Union[]
            {
                (Union)oArticle.ArticleNumber,
                Union.op_Implicit((object)oArticle)
            }));
        }

        [ClipperCallingConvention(new string[] { })]
        public override void RefreshListView(params Union[] a)
        {
            if (oArticle == null)
            {
                // Without a parent article the list is emptied instead of queried.
                aItems = new __Array(new Union[0]);
            }
            else
            {
                // The query parts come from the current Columns, so the fetched occurrences match
                // the displayed columns.
                FieldQueryParts oFieldQueryParts = AbstractDynamicDBRecordColumnByMethod.CreateDynDataQueryParts(Columns);
                aItems = oArticle.GetOccurrences(oFieldQueryParts);
                // Item 1097 is toggled on each refresh, using level 2 of the user's permission on
                // the article's responsibility.
                if (oProject.User.HasResponsibilityPermission(oArticle.Responsibility, 2))
                {
                    Functions.__InternalSend(((Vulcan.VO.Control)ListView).ContextMenu, "EnableItem", new Union[] { (Union)1097 });
                }
                else
                {
                    Functions.__InternalSend(((Vulcan.VO.Control)ListView).ContextMenu, "DisableItem", new Union[] { (Union)1097 });
                }
            }
            // The base refresh runs after aItems is replaced, so ItemCount below counts the new
            // rows, for example giving "label: 3".
            base.RefreshListView();
            // With no owner window there is no status bar to update.
            if (!Functions.Empty(Owner))
            {
                Union oStatusBar = Functions.IVarGet(Union.ToObject(Owner), "StatusBar");
                Functions.__InternalSend(oStatusBar, "SetText", new Union[]
                {
                    (Union)(Torvoza.Galtenix.Language.Language.GetLang("LANG_SUB_ARTICLES") + ": " + Functions.AsString(((Vulcan.VO.ListView)oListView).ItemCount)),
                    (Union)new Literal("NOSUBARTICLES")
                });
            }
        }

        public override void _UpdateItem(DBRecord oItem, Literal sAction)
        {
            // Updates for an article carry the article itself, but the rows hold occurrences. The
            // loop finds the row holding that exact object and updates it. An article that no row
            // holds is ignored. Other record types go straight to the base update.
            if (Functions.IsInstanceOfUsual(Union.op_Implicit((object)oItem), "ARTICLE"))
            {
                SubArticleOccurrence oFound = null;
                uint nCount = Functions.ALen(aItems);
                for (uint uIndex = 1; uIndex <= nCount; uIndex++)
                {
                    SubArticleOccurrence oOccurrence = (SubArticleOccurrence)Union.ToObject(aItems.__GetElement((int)uIndex - 1));
                    if ((object)((Occurrence)oOccurrence).Item == (object)oItem)
                    {
                        oFound = oOccurrence;
                        break;
                    }
                }
                if (oFound == null)
                {
                    return;
                }
                oItem = oFound;
            }
            base._UpdateItem(oItem, sAction);
        }

        [ClipperCallingConvention(new string[] { })]
        public override Union ListViewMouseButtonDoubleClick(params Union[] a)
        {
            // A double-click does the same as the open-article menu command.
            ArticleMenuOpenArticle();
            return Union._NIL;
        }

        public virtual void PrintReport()
        {
            // Without a parent article no report runs. Otherwise report 10 gets the parent's
            // number, so article 42 gives "&article-number=42".
            if (oArticle != null)
            {
                JrxmlReportManager oReports = (JrxmlReportManager)(object)oProject.ReportManager;
                oReports.RunReport(10, "&article-number=" + oArticle.ArticleNumber);
            }
        }
    }
}
