/*
 * Two list windows show purchase statistics for a tender group, one row per planned priority and
 * owner. Each constructor takes the project from its second argument and fixes the columns. Each
 * Load runs one SQL query over purchase_occurrence('tender-group', group ID, project number),
 * fills the list from it and closes the query. TenderMainGroupStatisticsWindow adds the tender
 * group, resolved through each article's tender structure, as a further grouping column. Both
 * Loads return true and ignore lForce, so every call reruns the query.
 */
using Vo.Library;
using System.Windows.Forms;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The TenderGroupStatisticsWindow class.
    /// </summary>
    public class TenderGroupStatisticsWindow : global::Vo.Library.ListWindow
    {
        /// <summary>
        /// Set from args[1]; it supplies the connection and the project number for Load's query.
        /// </summary>
        protected Torvoza.Galtenix.Classes.Project oProject;

        /// <summary>
        /// VO's Init (owner, project) as the tender group tab windows make it: the columns of Load's query (per
        /// planned priority and owner, the articles counted planned, in a tender, offered and agreed, the net
        /// quantity and the planned net price).
        /// </summary>
        public TenderGroupStatisticsWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // args[1] is read without a length check, so the window must be created with at least
            // two arguments.
            oProject = (Torvoza.Galtenix.Classes.Project)Vulcan.__Usual.ToObject(args[1]);
            aListViewColumFields = new Vulcan.__Array(new Vulcan.__Usual[] { "planned_priority", "owner", "count_article", "count_tender_article", "count_offer_article", "count_agreement_article", "net", "net_price" });
            aListViewColumNames = new Vulcan.__Array(new Vulcan.__Usual[] { Languages.Language.GetLang("LANG_PRIORITY"), Languages.Language.GetLang("LANG_OWNER"), Languages.Language.GetLang("LANG_ARTICLES"), Languages.Language.GetLang("LANG_TENDER"), Languages.Language.GetLang("LANG_OFFERED_ARTICLES"), Languages.Language.GetLang("LANG_AGREEMENT"), Languages.Language.GetLang("LANG_NET"), Languages.Language.GetLang("LANG_NET_PRICE") });
            // Widths and types line up one for one with the eight fields: the two text columns are
            // C, the counts and net are N, and net_price uses the Price type.
            aListViewColumWidth = new Vulcan.__Array(new Vulcan.__Usual[] { 10, 15, 10, 10, 10, 10, 10, 12 });
            aListViewColumType = new Vulcan.__Array(new Vulcan.__Usual[] { "C", "C", "N", "N", "N", "N", "N", "Price" });
            BuildListView();
        }

        public virtual bool Load(Torvoza.Galtenix.Classes.TenderGroup oItem, bool lForce)
        {
            bool r;
            Vo.Library.SQLQuery oSQL;
            string cSQL = "";
            // The inner query keeps one row per occurrence that has an article. It copies
            // article_id into tender_article_id, agreement_article_id or offered_article_id only
            // when that stage applies, else NULL; the offered stage needs both an offered_article
            // row and a tender_id. The outer count(DISTINCT ...) skips NULLs and counts each
            // article once per group, while the sums add every row. Example: article 5 in two
            // rooms with a tender plus article 7 without one gives count_article 2,
            // count_tender_article 1, and net adds all three quantities.
            cSQL = "SELECT planned_priority, owner, " +
                "count(DISTINCT article_id) as count_article, " +
                "count(DISTINCT tender_article_id) as count_tender_article, " +
                "count(DISTINCT offered_article_id) as count_offer_article, " +
                "count(DISTINCT agreement_article_id) as count_agreement_article, " +
                "sum(net_quantity) as net, " +
                "sum(planned_net_price) as net_price " +
                "FROM ( " +
                "SELECT " +
                " planned_priority, owner, article_id, net_quantity, planned_net_price, " +
                "  CASE WHEN tender_id IS NOT NULL THEN article_id ELSE NULL END as tender_article_id, " +
                "  CASE WHEN agreement_id IS NOT NULL THEN article_id ELSE NULL END as agreement_article_id, " +
                "  CASE WHEN (  " +
                "    SELECT count(*)  " +
                "   FROM offered_article " +
                "  WHERE article_id=po.article_id " +
                "  ) > 0 AND po.tender_id IS NOT NULL THEN article_id ELSE NULL END as offered_article_id " +
                "FROM purchase_occurrence('tender-group',?,?) po " +
                "WHERE article_id IS NOT NULL " +
                ") base GROUP BY planned_priority, owner ORDER BY planned_priority";
            // The two ? placeholders are bound in order: first the tender group's ID, then the
            // project number.
            oSQL = new Vo.Library.SQLQuery(oProject.Connection, cSQL, new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oItem.ID, (Vulcan.__Usual)oProject.Number }));
            FillListView(Vulcan.__Usual.op_Implicit(oSQL));
            oSQL.Close();
            r = true;
            return r;
        }
    }

    /// <summary>
    /// Shows the same figures as TenderGroupStatisticsWindow, split further by the tender group
    /// each article's tender structure points to.
    /// </summary>
    public class TenderMainGroupStatisticsWindow : global::Vo.Library.ListWindow
    {
        protected Torvoza.Galtenix.Classes.Project oProject;

        /// <summary>
        /// VO's Init (owner, project) as the tender group tab windows make it: the columns of Load's query, the
        /// tender group's name first, then the same figures as TenderGroupStatisticsWindow's.
        /// </summary>
        public TenderMainGroupStatisticsWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // As above, args[1] must hold the project.
            oProject = (Torvoza.Galtenix.Classes.Project)Vulcan.__Usual.ToObject(args[1]);
            aListViewColumFields = new Vulcan.__Array(new Vulcan.__Usual[] { "tendergroup_name", "planned_priority", "owner", "count_article", "count_tender_article", "count_offer_article", "count_agreement_article", "net", "net_price" });
            aListViewColumNames = new Vulcan.__Array(new Vulcan.__Usual[] { Languages.Language.GetLang("LANG_TENDER_GROUP"), Languages.Language.GetLang("LANG_PRIORITY"), Languages.Language.GetLang("LANG_OWNER"), Languages.Language.GetLang("LANG_ARTICLES"), Languages.Language.GetLang("LANG_TENDER"), Languages.Language.GetLang("LANG_OFFERED_ARTICLES"), Languages.Language.GetLang("LANG_AGREEMENT"), Languages.Language.GetLang("LANG_NET"), Languages.Language.GetLang("LANG_NET_PRICE") });
            aListViewColumWidth = new Vulcan.__Array(new Vulcan.__Usual[] { 20, 10, 15, 10, 10, 10, 10, 10, 12 });
            aListViewColumType = new Vulcan.__Array(new Vulcan.__Usual[] { "C", "C", "C", "N", "N", "N", "N", "N", "Price" });
            BuildListView();
        }

        public virtual bool Load(Torvoza.Galtenix.Classes.TenderGroup oItem, bool lForce)
        {
            bool r;
            Vo.Library.SQLQuery oSQL;
            string cSQL = "";

            // Unlike TenderGroupStatisticsWindow, the inner query joins article and
            // article_tender_structure, so occurrences without an article or without a matching
            // structure row drop out. Here offered_article_id is set whenever the article has any
            // offered_article row, whether or not it has a tender. tendergroup_id(level_id, type,
            // parent) gives the group key and tendergroup_name turns it into the first column.
            // ORDER BY 1,2 sorts by that name, then by priority.
            cSQL = "SELECT tendergroup_name(tender_group), " + 
                " planned_priority, owner, " +
                "  count(DISTINCT article_id) as count_article, " +
                "  count(DISTINCT tender_article_id) as count_tender_article, " +
                "  count(DISTINCT offered_article_id) as count_offer_article, " +
                "  count(DISTINCT agreement_article_id) as count_agreement_article, " +
                "  sum(net_quantity) as net, " +
                "  sum(planned_net_price) as net_price " +
                "FROM ( " +
                "SELECT " +
                " planned_priority, owner, article_id, net_quantity, planned_net_price, " +
                "tendergroup_id(tg.level_id, tg.type, tg.parent) as tender_group,  " +

                "  CASE WHEN po.tender_id IS NOT NULL THEN article_id ELSE NULL END as tender_article_id,  " +
                "  CASE WHEN agreement_id IS NOT NULL THEN article_id ELSE NULL END as agreement_article_id,  " +
                "  CASE WHEN (  " +
                "    SELECT count(*)  " +
                "   FROM offered_article " +
                "  WHERE article_id=po.article_id " +
                "  ) > 0 THEN article_id ELSE NULL END as offered_article_id " +
                "FROM purchase_occurrence('tender-group',?,?) po " +
                " JOIN article a USING (article_id) JOIN article_tender_structure tg ON (a.tender_id=tg.level_id) " +
                ") base GROUP BY planned_priority, owner, tender_group ORDER BY 1,2";
            // Parameters are bound in the same order as in TenderGroupStatisticsWindow.Load: group
            // ID, then project number.
            oSQL = new Vo.Library.SQLQuery(oProject.Connection, cSQL, new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oItem.ID, (Vulcan.__Usual)oProject.Number }));
            FillListView(Vulcan.__Usual.op_Implicit(oSQL));
            oSQL.Close();
            r = true;
            return r;
        }
    }
}
