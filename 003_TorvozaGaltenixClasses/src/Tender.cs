/*
 * Represents a tender in the project tree and works out its budget, agreement and order figures.
 * Text fields and budget prices are loaded from the tender row, and Save writes them back
 * according to lNew, lDeleted and lHasChanged. The monetary sums are fetched lazily by LoadValues:
 * one query aggregates over purchase occurrences and a second over agreements. The value getters
 * call LoadValues first, while several balance properties combine the fields as last loaded.
 * Occurrences and OccurrencesToPurchase build their SQL step by step from the optional
 * SubGroupFilter, RoomFilter and owner restriction, keeping parameters in the same order as their
 * placeholders. AppendChild links each appended agreement to its matching offer among the
 * children.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Vulcan;
using VulcanRTFuncs;
using Vulcan.VO;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using Library;
using Languages;
using Desktop.Common;

namespace Torvoza.Galtenix.Classes
{
    using Language = Languages.Language;
    /// <summary>
    /// A tender node whose children include offers and agreements. Its budget prices are edited
    /// here, while its tender, agreement and order values are derived from occurrence data.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class Tender : LevelItem
    {
        public Tender(int nId, string cName, int nParentId, Project oProject, string cNo = "") : base(nId, cName, oProject)
        {
            this.nParentID = nParentId;
            this.cNo = cNo;
        }

        /// <summary>
        /// Positional overload for late-bound callers. The elements map to nId, cName, nParentId,
        /// oProject and an optional cNo, which defaults to an empty string when only four are
        /// passed.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "nParentId", "oProject", "cNo" })]
        public Tender(params __Usual[] a) : this((int)a[0], (string)a[1], (int)a[2], (Project)__Usual.ToObject(a[3]), a.Length > 4 ? (string)a[4] : "")
        {
        }


        /// <summary>
        /// Cached rows of {priority, type}. The Priorities getter fills them on first use, and its
        /// setter updates them in place.
        /// </summary>
        protected Vulcan.__Array aPriorities;

        protected string cNo;

        protected bool lLocked;

        protected string cProgressComment;

        protected string cConclusion;

        protected string cNote;

        /// <summary>
        /// Budget prices come from the tender row through Load and are saved by Save, unlike the
        /// value fields below, which only LoadValues fills.
        /// </summary>
        protected Vulcan.__VOFloat nBudgetPrice;

        protected Vulcan.__VOFloat nBudgetPriceOption;

        protected Vulcan.__VOFloat nValue;

        protected Vulcan.__VOFloat nValueOption;

        protected Vulcan.__VOFloat nAgreementValue;

        protected Vulcan.__VOFloat nAgreementValueOption;

        protected Vulcan.__VOFloat nAgreementValueBudget;

        protected Vulcan.__VOFloat nAgreementValueOptionBudget;

        protected Vulcan.__VOFloat nSumAgreementCostValue;

        protected Vulcan.__VOFloat nSumAgreementCostValueOption;

        protected Vulcan.__VOFloat nOrderValue;

        protected Vulcan.__VOFloat nOrderValueBudget;

        protected Vulcan.__VOFloat nAdditionOrderValue;

        /// <summary>
        /// Set by LoadValues so the value getters query only once. Load clears it, and the
        /// ValuesLoaded setter lets callers force a reload.
        /// </summary>
        protected bool lValuesLoaded;

        /// <summary>
        /// Owner filter used only by OccurrencesToPurchase; the localized "not set" text selects
        /// rows that have no owner.
        /// </summary>
        protected string cRestrictToOwner;

        /// <summary>
        /// Optional saved search whose FROM, LEFT FROM and WHERE parts narrow the room rows of
        /// OccurrencesToPurchase.
        /// </summary>
        public SearchViewWindowResult RoomFilter;

        /// <summary>
        /// Optional subgroup whose ID limits articles to those with that tender_id in both
        /// occurrence lists. It also changes Label and StateImageIndex.
        /// </summary>
        public TenderGroup SubGroupFilter;

        public virtual Vulcan.__VOFloat AdditionOrderValue
        {
            get
            {
                // Addition-order quantities priced at their own offered article price, converted
                // to base currency.
                LoadValues(false);
                Vulcan.__VOFloat nAdditionOrderValue;
                nAdditionOrderValue = this.nAdditionOrderValue;
                return nAdditionOrderValue;
            }

        }

        public virtual Vulcan.__VOFloat AgreementValueOptionBalance
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nResult;
                // Option agreements at the tender price minus their actual agreed value; for
                // example, 600 at the tender price and 550 agreed gives 50.
                nResult = (nAgreementValueOptionBudget - nAgreementValueOption);
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat AgreementCostAgreementBudgetBalance
        {
            get
            {
                Vulcan.__VOFloat nResult;
                // Budget minus the agreements' own purchase sums, using the fields as last loaded
                // without triggering a load; for example, 1000 budget and 700 in agreements gives
                // 300.
                nResult = (nBudgetPrice - nSumAgreementCostValue);
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat TenderAgreementBudgetBalanceOption
        {
            get
            {
                Vulcan.__VOFloat nResult;
                // Option budget minus the option tender value, using the fields as last loaded.
                nResult = (nBudgetPriceOption - nValueOption);
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat AgreementValueRestAgreementBudgetBalance
        {
            get
            {
                Vulcan.__VOFloat nResult;
                // Agreed articles count at their actual price and the not yet agreed rest at the
                // tender price. Budget 1000, value 800, agreement budget 500 and agreement 450
                // give 1000 - (450 + (800 - 500)) = 250.
                nResult = (nBudgetPrice - (nAgreementValue + (nValue - nAgreementValueBudget)));
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat BudgetPriceOption
        {
            get
            {
                MakeValid();
                Vulcan.__VOFloat nBudgetPriceOption;
                nBudgetPriceOption = this.nBudgetPriceOption;
                return nBudgetPriceOption;
            }

            set
            {
                if (value != nBudgetPriceOption)
                {
                    nBudgetPriceOption = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual Vulcan.__VOFloat Value
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nValue;
                nValue = this.nValue;
                return nValue;
            }

        }

        public override Vulcan.__Array Occurrences
        {
            get
            {
                Vulcan.__Array result;
                SQLQuery oQuery;
                TenderOccurrenceAccumulated oTenderOccurrenceAccumulated;
                TenderArticle oTenderArticle;
                Vulcan.__Array aOccurrences;
                string cSQL;
                aOccurrences = new Vulcan.__Array();
                cSQL = "";
                // Groups this tender's purchase occurrences per article and adds article and
                // tender_article data. It counts offers, orders, addition orders, agreements,
                // tender quantities and receipts per article. The two "?" take the tender ID and
                // the project number.
                cSQL = "SELECT a.article_id, a.article_func_no, a.bim_id, " +
                       "sum(tender_quantity) AS quantity, " +
                       "sum(tender_quantity_option) AS quantity_option,  " +
                       "ta.price AS ta_price, ta.name AS ta_name, " +
                       "ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion " +
                       ", count(oa.article_id) AS oa_count, " +
                       "count(addition_order_quantity) as aoocc_count, " +
                       "count(ordered_quantity) as oocc_count, count(agreement_quantity) as aoc_count, " +
                       "count(tender_quantity) as toc_count  " +
                       ", sum(ps.order_count) as order_count, sum(ps.consignation_count) as consignation_count, count(received_quantity) as received_quantity " +
                       "FROM purchase_occurrence('tender',?,?) ps  " +
                       "LEFT JOIN (SELECT DISTINCT article_id, tender_id FROM offered_article) as oa ON (ps.article_id=oa.article_id AND oa.tender_id=ps.tender_id)  " +
                       ", article a, tender_article ta  " +
                       "WHERE a.article_id=ps.article_id AND ps.article_id = ta.article_id AND ps.tender_id = ta.tender_id ";
                Vulcan.__Array aCond = new Vulcan.__Array();
                aCond.Add(nID);
                aCond.Add(oProject.Number);

                // This condition must be appended before GROUP BY, with its parameter after the
                // two base ones, so placeholders and parameters stay in step.
                if (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(SubGroupFilter))) )
                {
                    cSQL = cSQL + " AND a.article_id IN (SELECT article_id FROM article WHERE tender_id=?) ";
                    aCond.Add(SubGroupFilter.ID);
                }

                cSQL = cSQL + " GROUP BY a.article_id, a.article_func_no, a.bim_id,  " +
                              "ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion  " + 
                              "ORDER BY a.article_func_no";

                oQuery = new SQLQuery(oProject.Connection, cSQL, aCond);
                // A failed query yields an empty array, so callers can iterate without a null
                // check.
                if (!(oQuery.Success) )
                {
                    oQuery.Close();
                    result = aOccurrences;
                    return result;
                }

                while (!(oQuery.EOF))
                {
                    // The same row first builds the tender article and then feeds the accumulated
                    // occurrence, so both read their columns from this one result.
                    oTenderArticle = new TenderArticle(oProject, oQuery, this, false);
                    oTenderArticle.LoadPartly(oQuery);

                    oTenderOccurrenceAccumulated = new TenderOccurrenceAccumulated(oTenderArticle, this, oProject);
                    oTenderOccurrenceAccumulated.Project = oProject;

                    oTenderOccurrenceAccumulated.Load(oQuery);

                    aOccurrences.Add(__Usual.op_Implicit(oTenderOccurrenceAccumulated));

                    oQuery.Skip();
                }

                oQuery.Close();
                result = aOccurrences;
                return result;
            }
        }

        public virtual Vulcan.__VOFloat AgreementCostAgreementBudgetBalanceOption
        {
            get
            {
                Vulcan.__VOFloat nResult;
                nResult = (nBudgetPriceOption - nSumAgreementCostValueOption);
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat SumValue
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nResult;
                // Regular plus option tender value; for example, 1000 and 200 give 1200.
                nResult = (nValue + nValueOption);
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat AgreementValueBalance
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nResult;
                // Agreements at the tender price minus their actual agreed value; a positive
                // result means the agreements came in below the tender price.
                nResult = (nAgreementValueBudget - nAgreementValue);
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat AgreementCostAgreementBudgetBalanceSum
        {
            get
            {
                Vulcan.__VOFloat nResult;
                // Combined budget minus combined agreement sums; for example, (1000 + 200) - (700
                // + 150) = 350.
                nResult = ((nBudgetPrice + nBudgetPriceOption) - (nSumAgreementCostValue + nSumAgreementCostValueOption));
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat AgreementValue
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nAgreementValue;
                nAgreementValue = this.nAgreementValue;
                return nAgreementValue;
            }

        }

        public override LevelItemFactory Factory
        {
            get
            {
                LevelItemFactory result;
                result = new TenderLevelItemFactory();
                return result;
            }

        }

        public virtual Vulcan.__VOFloat SumAgreementValue
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nResult;
                nResult = (nAgreementValue + nAgreementValueOption);
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat AgreementValueBudget
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nAgreementValueBudget;
                nAgreementValueBudget = this.nAgreementValueBudget;
                return nAgreementValueBudget;
            }

        }

        public virtual Vulcan.__VOFloat BudgetPrice
        {
            set
            {
                if (value != nBudgetPrice)
                {
                    nBudgetPrice = value;
                    lHasChanged = true;
                }
            }
            get
            {
                MakeValid();
                Vulcan.__VOFloat nBudgetPrice;
                nBudgetPrice = this.nBudgetPrice;
                return nBudgetPrice;
            }
        }

        public virtual Vulcan.__VOFloat AgreementValueOption
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nAgreementValueOption;
                nAgreementValueOption = this.nAgreementValueOption;
                return nAgreementValueOption;
            }

        }

        public virtual Vulcan.__VOFloat AgreementValueOptionBudget
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nAgreementValueOptionBudget;
                nAgreementValueOptionBudget = this.nAgreementValueOptionBudget;
                return nAgreementValueOptionBudget;
            }

        }

        public virtual Vulcan.__Array OccurrencesToPurchase
        {
            get
            {
                Vulcan.__Array result;
                SQLQuery oQuery;
                SQLQuery oQuery2;
                TenderOccurrenceForPurchaseAccumulated oTenderOccurence;
                TenderOccurrenceForPurchase oRoomOccurence;
                Room oRoom;
                Article oArticle;
                string cSQL;
                Vulcan.__Array aResult;
                Vulcan.__Array aCondParams;
                int nC;
                cSQL = "";
                aResult = new Vulcan.__Array();
                aCondParams = new Vulcan.__Array();
                // First query: one row per article with its summed quantities to purchase, ordered
                // by article_func_no.
                cSQL = "SELECT a.article_id, a.article_func_no, a.name, a.bim_id, a.budget_group, a.responsibility, a.price, sum(toc.quantity) AS quantity, sum(toc.quantity_option) AS quantity_option  FROM get_occurrences_to_purchase(?) toc, article a  WHERE a.article_id=toc.article_id ";
                aCondParams.Add(nID);
                if (!(VulcanRTFuncs.Functions.Empty(cRestrictToOwner)) )
                {
                    // The localized "not set" label filters for rows with no owner and adds no
                    // parameter.
                    if (cRestrictToOwner == Languages.Language.GetLang("LANG_NOT_SET"))
                    {
                        cSQL = cSQL + " AND toc.owner IS NULL ";
                    }
                    else
                    {
                        cSQL = cSQL + " AND toc.owner = ? ";
                        aCondParams.Add(cRestrictToOwner);
                    }
                }

                // The subgroup parameter follows the tender ID and any owner parameter, matching
                // the placeholder order.
                if (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(SubGroupFilter))) )
                {
                    cSQL = cSQL + " AND a.article_id IN (SELECT article_id FROM article WHERE tender_id=?) ";
                    aCondParams.Add(SubGroupFilter.ID);
                }

                cSQL = cSQL + " GROUP BY a.article_id, a.article_func_no, a.name, a.price, a.bim_id, a.budget_group, a.responsibility ORDER BY a.article_func_no ";
                oQuery = new SQLQuery(oProject.Connection, cSQL, aCondParams);
                if (!(oQuery.Success) )
                {
                    oQuery.Close();
                    // Unlike Occurrences, a failure here returns null.
                    result = null;
                    return result;
                }

                // Second query: one row per room occurrence, ordered by article_func_no and then
                // room_func_no, so its rows arrive in the same article order as the first query.
                cSQL = "SELECT r.id, r.room_func_no, r.arcitect_no, r.name, t.quantity, t.quantity_option, t.quantity_id, t.article_id, t.room_id, 0 as occurrence_id, owner FROM get_occurrences_to_purchase(?) t JOIN room r ON t.room_id = r.id JOIN article a USING (article_id) ";
                aCondParams = new Vulcan.__Array(new Vulcan.__Usual[] { nID });
                if (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(RoomFilter))) )
                {
                    // The filter's FROM and LEFT FROM fragments go straight after the joins, and
                    // their parameters after the tender ID, matching their placeholder positions.
                    cSQL = cSQL + (RoomFilter.FromPart + RoomFilter.LeftFromPart);
                    aCondParams = global::Library.Functions.ArrayMerge(aCondParams, global::Library.Functions.ArrayMerge(RoomFilter.FromParams, RoomFilter.LeftFromParams));
                }
                if (!(VulcanRTFuncs.Functions.Empty(cRestrictToOwner)) )
                {
                    if (cRestrictToOwner == Languages.Language.GetLang("LANG_NOT_SET"))
                    {
                        // Whichever condition comes first opens with WHERE and later ones use AND.
                        // For example, with no owner, a room filter and a subgroup, the SQL ends
                        // "WHERE (room conditions) AND a.article_id IN (...)".
                        cSQL = cSQL + " WHERE t.owner IS NULL ";
                    }
                    else
                    {
                        cSQL = cSQL + " WHERE t.owner = ? ";
                        aCondParams.Add(cRestrictToOwner);
                    }
                }

                if (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(RoomFilter))) )
                {
                    if (VulcanRTFuncs.Functions.Empty(cRestrictToOwner))
                    {
                        cSQL = cSQL + (" WHERE " + RoomFilter.WherePart);
                    }
                    else
                    {
                        cSQL = cSQL + (" AND " + RoomFilter.WherePart);
                    }
                    // The parameter order ends as tender ID, room FROM and LEFT FROM parameters,
                    // owner, room WHERE parameters and subgroup ID, the same order as the
                    // placeholders.
                    aCondParams = global::Library.Functions.ArrayMerge(aCondParams, RoomFilter.WhereParams);
                }
                if (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(SubGroupFilter))) )
                {
                    // The subgroup condition opens the WHERE clause only when neither the owner
                    // nor the room filter has already done so.
                    if (VulcanRTFuncs.Functions.Empty(cRestrictToOwner) && VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(RoomFilter)))
                    {
                        cSQL = cSQL + " WHERE a.article_id IN (SELECT article_id FROM article WHERE tender_id=?) ";
                    }
                    else
                    {
                        cSQL = cSQL + " AND a.article_id IN (SELECT article_id FROM article WHERE tender_id=?) ";
                    }
                    aCondParams.Add(SubGroupFilter.ID);
                }

                cSQL = cSQL + " ORDER BY a.article_func_no, r.room_func_no";
                oQuery2 = new SQLQuery(oProject.Connection, cSQL, aCondParams, false);
                if (!(oQuery2.Success) )
                {
                    oQuery2.Close();
                    result = null;
                    return result;
                }

                // Merges the two sorted results: each article row takes in the following room rows
                // with the same article_id. The loop ends when either result runs out.
                while (!(oQuery.EOF) && !(oQuery2.EOF))
                {
                    // The ID is read from the room row but the article details from the article
                    // row; they agree whenever room rows for this article follow.
                    oArticle = new Article((int)oQuery2.FieldGetByName("article_id"), oProject, oQuery, false);
                    oArticle.ArticleNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_func_no"));
                    oArticle.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
                    oArticle._BimID = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("bim_id"));
                    oArticle.BudgetGroup = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("budget_group"));
                    oArticle.Responsibility = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("responsibility"));
                    oArticle.Price = (double)global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("price"));
                    oTenderOccurence = new TenderOccurrenceForPurchaseAccumulated(oArticle, this, oProject);
                    // Aggregate quantities start at zero and are rebuilt from the room rows, so
                    // they count only rooms that pass the room filter. The first query's sums are
                    // not used.
                    oTenderOccurence.Quantity = 0;
                    oTenderOccurence.QuantityOption = 0;
                    oTenderOccurence.StatusIndex = 1;
                    nC = 0;
                    while (!(oQuery2.EOF) && oQuery2.FieldGetByName("article_id") == oQuery.FieldGetByName("article_id"))
                    {
                        nC = nC + 1;

                        oRoom = new Room((int)oQuery2.FieldGetByName("id"), oProject, oQuery2, false);
                        oRoom.Name = global::Library.Functions.FromDBToString(oQuery2.FieldGetByName("name"));
                        oRoom.RoomFunctionNumber = global::Library.Functions.FromDBToString(oQuery2.FieldGetByName("room_func_no"));
                        oRoom.ArcitectNumber = global::Library.Functions.FromDBToString(oQuery2.FieldGetByName("arcitect_no"));
                        oRoomOccurence = new TenderOccurrenceForPurchase(oTenderOccurence, oRoom, oProject, oQuery2);
                        oRoomOccurence.Quantity = global::Library.Functions.FromDBToInt(oQuery2.FieldGetByName("quantity"));
                        oRoomOccurence.QuantityOption = global::Library.Functions.FromDBToInt(oQuery2.FieldGetByName("quantity_option"));
                        // Each room row adds its quantities to the article total; for example,
                        // rooms with 2 and 3 give 5.
                        oTenderOccurence.Quantity = oTenderOccurence.Quantity + global::Library.Functions.FromDBToInt(oQuery2.FieldGetByName("quantity"));
                        oTenderOccurence.QuantityOption = oTenderOccurence.QuantityOption + global::Library.Functions.FromDBToInt(oQuery2.FieldGetByName("quantity_option"));
                        oRoomOccurence.Owner = global::Library.Functions.FromDBToString(oQuery2.FieldGetByName("owner"));
                        oRoomOccurence.StatusIndex = 1;
                        oTenderOccurence.AddRoomOccurrence(oRoomOccurence);
                        oQuery2.Skip();
                    }
                    // Articles left with no room rows after filtering are skipped, for example
                    // when RoomFilter excludes all of their rooms.
                    if (nC > 0)
                    {
                        aResult.Add(__Usual.op_Implicit(oTenderOccurence));
                    }
                    oQuery.Skip();
                }
                oQuery.Close();
                oQuery2.Close();
                result = aResult;
                return result;
            }
        }

        public virtual Vulcan.__VOFloat AgreementValueRestAgreementBudgetBalanceOption
        {
            get
            {
                Vulcan.__VOFloat nResult;
                nResult = (nBudgetPriceOption - (nAgreementValueOption + ((nValueOption) - nAgreementValueOptionBudget)));
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat AgreementValueRestAgreementBudgetBalanceSum
        {
            get
            {
                Vulcan.__VOFloat nResult;
                // Regular plus option rest balances, both computed from the fields as last loaded.
                nResult = (AgreementValueRestAgreementBudgetBalance + AgreementValueRestAgreementBudgetBalanceOption);
                return nResult;
            }

        }

        public override Vulcan.__Array ContextMenuAIDs
        {
            get
            {
                Vulcan.__Array result;
                // Each entry is {action ID, label, flag}; two of the entries have a NIL label.
                result = new Vulcan.__Array(new Vulcan.__Usual[] {
                    new Vulcan.__Array(new Vulcan.__Usual[] { 1158, Language.GetLang("LANG_ADD_OFFER"), true })
                    , new Vulcan.__Array(new Vulcan.__Usual[] { 1142, Language.GetLang("LANG_LOG"), true })
                    , new Vulcan.__Array(new Vulcan.__Usual[] { 1140, Vulcan.__Usual._NIL, true })
                    , new Vulcan.__Array(new Vulcan.__Usual[] { 1159, Vulcan.__Usual._NIL, true }) });
                return result;
            }

        }

        public virtual Vulcan.__VOFloat TenderAgreementBudgetBalance
        {
            get
            {
                Vulcan.__VOFloat nResult;
                nResult = (nBudgetPrice - nValue);
                return nResult;
            }

        }

        public virtual Vulcan.__Array Announcements
        {
            get
            {
                Vulcan.__Array result;
                Vulcan.__Array aA;
                SQLQuery oQuery;
                TenderAnnouncement oTenderAnnouncement;
                aA = new Vulcan.__Array();
                // Ordered by announcement date; a failed query gives an empty array.
                oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM tender_announcement WHERE tender_id=? ORDER BY announcement_date", new Vulcan.__Array(new Vulcan.__Usual[] { nID }));
                if (!(oQuery.Success) )
                {
                    oQuery.Close();
                    result = aA;
                    return result;
                }

                while (!(oQuery.EOF))
                {
                    oTenderAnnouncement = new TenderAnnouncement(oQuery.FieldGetByName("announcement_id"), oQuery.FieldGetByName("tender_id"), oProject);
                    oTenderAnnouncement.Announcer = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("announcer"));
                    oTenderAnnouncement.Reference = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("reference"));
                    oTenderAnnouncement.AnnouncementDate = global::Library.Functions.FromDBToDate(oQuery.FieldGetByName("announcement_date"));
                    aA.Add(__Usual.op_Implicit(oTenderAnnouncement));
                    oQuery.Skip();
                }
                oQuery.Close();
                result = aA;
                return result;
            }
        }

        public override LevelItem AppendChild(LevelItem oItem)
        {
            LevelItem result;
            Agreement oA;
            Offer oO;
            uint nAScanResult;

            // The child is appended first and the offer is then searched for among the children,
            // so the matching offer must already have been appended.
            base.AppendChild(oItem);
            if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "AGREEMENT"))
            {
                oA = (Agreement) oItem;

                // AScan returns a 1-based position, or 0 when nothing matches. The block matches
                // an offer with the agreement's tender and supplier IDs, and only the first match
                // is linked.
                nAScanResult = VulcanRTFuncs.Functions.AScan(this.aChildren, new OfferOfAgreementBlock(oA));
                if (0 != nAScanResult)
                {
                    oO = (Offer)Vulcan.__Usual.ToObject(this.aChildren[(int) nAScanResult - 1]);
                    oA.Offer = oO;
                }
                else
                {
                    new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL, "Tender:AppendChild() Unable to locate offer for agreement.").Show();
                }
            }
            result = oItem;
            return result;
        }

        public virtual Vulcan.__VOFloat OrderValueBalance
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nResult;
                // Ordered quantities at the tender price minus their actual ordered value.
                nResult = (nOrderValueBudget - nOrderValue);
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat OrderValueBudget
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nOrderValueBudget;
                nOrderValueBudget = this.nOrderValueBudget;
                return nOrderValueBudget;
            }

        }

        public override string ChildType
        {
            get
            {
                string result;
                result = Language.GetLang("LANG_OFFER");
                return result;
            }

        }

        public override bool Save()
        {
            bool result;
            SQLQuery oQuery;
            if (lNew)
            {
                // One round trip gets both the new ID and the tender number generated for the
                // parent group; FieldGet columns 1 and 2 return them in that order.
                oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?), create_tender_no(?)", new Vulcan.__Array(new Vulcan.__Usual[] { "tender_tender_id_seq", nParentID }));
                
                if (!(oQuery.Success))
                {
                    oQuery.Close();
                    result = false;
                    return result;
                }
                else
                {
                    nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
                    cNo = global::Library.Functions.FromDBToString(oQuery.FieldGet(2));
                    oQuery.Close();

                    oQuery = new SQLQuery(oProject.Connection, "INSERT INTO tender (tender_id, name, tender_structure_id, tender_no, project_id) VALUES (?,?,?,?,?)"
                        , new Vulcan.__Array(new Vulcan.__Usual[] { nID, cName, nParentID, cNo, oProject.Number }));
                    if (!(oQuery.Success))
                    {
                        oQuery.Close();
                        result = false;
                        return result;
                    }
                    // The record stops being new only after a successful INSERT, so a failed
                    // attempt is repeated in full, with a new sequence value, on the next Save.
                    lNew = false;
                    oQuery.Close();
                    result = true;
                    return result;
                }
            }
            else
            {
                if (lDeleted)
                {
                    oQuery = new SQLQuery(oProject.Connection, "DELETE FROM tender WHERE tender_id=?", new Vulcan.__Array(new Vulcan.__Usual[] { nID }));
                    if (!(oQuery.Success))
                    {
                        oQuery.Close();
                        result = false;
                        return result;
                    }
                    else
                    {
                        oQuery.Close();
                        // The flag is reset once the row is gone.
                        lDeleted = false;
                        result = true;
                        return result;
                    }
                }
                else
                {
                    if (lHasChanged)
                    {
                        // aQ holds one flag per element of aA in the same order; the locked flag
                        // and the ID are its two false entries.
                        Vulcan.__Array aA = new Vulcan.__Array(new Vulcan.__Usual[] { cNo, cName, cConclusion, cNote, cProgressComment, lLocked, nBudgetPrice, nBudgetPriceOption, nID });
                        Vulcan.__Array aQ = new Vulcan.__Array(new Vulcan.__Usual[] { true, true, true, true, true, false, true, true, false });
                        // last_changed and last_changed_by are filled in by the server through
                        // now() and _current_user(), not by parameters.
                        oQuery = new SQLQuery(oProject.Connection, "UPDATE tender SET tender_no=?, name = ?, conclusion = ?, note = ?, progress_comment = ?, last_changed = now(), last_changed_by = _current_user(), locked = ?, budget_price = ?, budget_price_option = ? WHERE tender_id = ?"
                            , aA, aQ);

                        if (!(oQuery.Success))
                        {
                            oQuery.Close();
                            result = false;
                            return result;
                        }
                        oQuery.Close();
                        lHasChanged = false;
                    }
                    result = true;
                    return result;
                }
            }
        }

        public virtual string Conclusion
        {
            get
            {
                MakeValid();
                string cConclusion;
                cConclusion = this.cConclusion;
                return cConclusion;
            }

            set
            {
                // Assigning an equal text leaves lHasChanged alone, so no UPDATE follows.
                if (!(global::Library.Functions.StrEquals(value, cConclusion)))
                {
                    cConclusion = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual Vulcan.__VOFloat SumAgreementCostValueOption
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nSumAgreementCostValueOption;
                nSumAgreementCostValueOption = this.nSumAgreementCostValueOption;
                return nSumAgreementCostValueOption;
            }

        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override Vulcan.__Array GetFiles(params Vulcan.__Usual[] a)
        {
            Vulcan.__Array result;
            FileServiceManager manager;
            SQLQuery oQuery;
            Vulcan.__Array aFiles;
            TenderFile oTenderFile;
            manager = this.oProject.FileServiceManager;
            aFiles = new Vulcan.__Array();
            // Joins the file mapping and the uploading user. Each file loads from its row and
            // receives the project's file service manager. A failure returns null.
            oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM tender_file JOIN tender_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE tender_id = ? ORDER BY document_name", new Vulcan.__Array(new Vulcan.__Usual[] { nID }), false);
            if (!(oQuery.Success) )
            {
                oQuery.Close();
                result = null;
                return result;
            }

            while (!(oQuery.EOF))
            {
                oTenderFile = new TenderFile(oQuery.FieldGetByName("fileid"), this, oProject);
                oTenderFile.Load(oQuery);
                oTenderFile.FileServiceManager = manager;
                aFiles.Add(__Usual.op_Implicit(oTenderFile));
                oQuery.Skip();
            }
            oQuery.Close();
            result = aFiles;
            return result;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual Vulcan.__Array GetSubgroups(params Vulcan.__Usual[] a)
        {
            Vulcan.__Array result;
            Vulcan.__Array aSubgroups;
            Vulcan.__Array aSiblings;
            TenderGroup oGroup;
            int i, nLen;
            aSubgroups = new Vulcan.__Array();
            // Subgroups are siblings under the same parent rather than children of the tender;
            // without a parent the result is empty.
            if (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oParent))))
            {
                aSiblings = oParent.Children;
                nLen = (int)VulcanRTFuncs.Functions.ALen(aSiblings);
                for (i = 1; i <= nLen; i++)
                {
                    if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aSiblings[i - 1], "TENDERGROUP"))
                    {
                        oGroup = (TenderGroup)Vulcan.__Usual.ToObject(aSiblings[i - 1]);
                        // Only groups whose Type equals 4 are kept.
                        if (oGroup.Type == 4)
                        {
                            aSubgroups.Add(__Usual.op_Implicit(oGroup));
                        }
                    }
                }
            }
            result = aSubgroups;
            return result;
        }

        public override string Label
        {
            get
            {
                string result;
                if (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(SubGroupFilter))))
                {
                    // For example, number "T12", name "Doors" and subgroup number "3" give "T12 -
                    // Doors (<filter>: <subgroup> 3)" with the localized words filled in.
                    result = cNo + " - " + cName + " (" + Language.GetLang("LANG_FILTER") + ": " + Language.GetLang("LANG_SUBGROUP") + " " + SubGroupFilter.No + ")";
                }
                else
                {
                    result = cNo + " - " + cName;
                }
                return result;
            }
        }

        public virtual bool LoadValues(bool lForceReload)
        {
            bool result;
            bool lSuccess;
            string cSQL;
            SQLQuery oQuery;
            cSQL = "";
            // Returns one aggregate row over all purchase occurrences of this tender. The tender
            // value uses the tender_article price. Agreed and ordered values use offered prices
            // converted to base currency. The budget figures price the same agreement and order
            // quantities at the tender price of the offered article.
            cSQL = "SELECT sum(ta.price*oc.quantity) AS cost_tender, "
                 + " \tsum(ta.price*oc.quantity_option) AS cost_option,  "
                 + " \tsum(value_to_base_currency(oa.price, oa.currency)*ao.quantity) AS sum_quantity_agreement,"
                 + " \tsum(value_to_base_currency(oa.price, oa.currency)*ao.quantity_option) AS sum_option_agreement,"
                 + " \tsum(oata.price * ao.quantity) AS sum_quantity_agreement_budget,"
                 + " \tsum(oata.price * ao.quantity_option) AS sum_option_agreement_budget,"
                 + " \tsum(value_to_base_currency(oa.price, oa.currency)*oo.quantity) AS sum_quantity_order,"
                 + " \tsum(oata.price * oo.quantity) AS sum_quantity_order_budget,"
                 + " \tsum(value_to_base_currency(oa2.price, oa2.currency)*aoo.quantity) AS sum_quantity_addition_order " 
                 + " FROM"
                 + " \tpurchase_occurrence po "
                 + " \tLEFT JOIN tender_occurrence oc ON (oc.tender_id = po.article_tender_id AND oc.occurrence_id=po.occurrence_id) "
                 + " \tLEFT JOIN tender_article ta ON (po.article_tender_id = ta.tender_id AND po.article_id = ta.article_id)"
                 + " \tLEFT JOIN tender t ON (t.tender_id = ta.tender_id) " 
                 + " \tLEFT JOIN agreement_occurrence ao ON (po.occurrence_id=ao.occurrence_id)"
                 + " \tLEFT JOIN offered_article oa ON (ao.offered_article_id=oa.offered_article_id AND ao.tender_id=oa.tender_id)"
                 + " \tLEFT JOIN tender_article oata ON (oa.article_id=oata.article_id AND oa.tender_id=oata.tender_id)" 
                 + " \tLEFT JOIN order_occurrence oo ON (ao.occurrence_id=oo.occurrence_id)"
                 + " \tLEFT JOIN addition_order_occurrence aoo ON (po.occurrence_id=aoo.occurrence_id) "
                 + " \tLEFT JOIN offered_article oa2 ON (aoo.offered_article_id=oa2.offered_article_id AND aoo.tender_id=oa2.tender_id)"
                 + " WHERE po.article_tender_id = ? ";
            // Returns at once when the values are already loaded, unless a reload is forced. The
            // flag is set before the query runs.
            if (lValuesLoaded && !(lForceReload))
            {
                result = true;
                return result;
            }
            lValuesLoaded = true;
            lSuccess = true;
            oQuery = new SQLQuery(oProject.Connection, cSQL, new Vulcan.__Array(new Vulcan.__Usual[] { nID }));
            if (!(oQuery.Success))
            {
                oQuery.Close();
                result = false;
                return result;
            }
            nValue = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("cost_tender"));
            nValueOption = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("cost_option"));
            nAgreementValue = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity_agreement"));
            nAgreementValueOption = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_option_agreement"));
            nAgreementValueBudget = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity_agreement_budget"));
            nAgreementValueOptionBudget = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_option_agreement_budget"));
            nOrderValue = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity_order"));
            nOrderValueBudget = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity_order_budget"));
            nAdditionOrderValue = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity_addition_order"));
            oQuery.Close();
            // Agreement cost totals come from the agreement table's own sum_purchase and
            // sum_option columns, not from occurrences.
            cSQL = "SELECT sum(sum_purchase) as sum_purchase, sum(sum_option) as sum_option FROM agreement WHERE tender_id=?";
            oQuery = new SQLQuery(oProject.Connection, cSQL, new Vulcan.__Array(new Vulcan.__Usual[] { nID }));

            if (!(oQuery.Success) )
            {
                oQuery.Close();
                result = false;
                return result;
            }
            nSumAgreementCostValue = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_purchase"));
            nSumAgreementCostValueOption = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_option"));
            oQuery.Close();
            result = lSuccess;
            return result;
        }

        public virtual bool Locked
        {
            get
            {
                MakeValid();
                bool lLocked;
                lLocked = this.lLocked;
                return lLocked;
            }

            set
            {
                // Only a real change marks the record, so Save's UPDATE also writes the locked
                // column.
                if (!(value == lLocked))
                {
                    lLocked = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual string RestrictToOwner
        {
            get
            {
                string cRestrictToOwner;
                cRestrictToOwner = this.cRestrictToOwner;
                return cRestrictToOwner;
            }

            set
            {
                // Not marked as a change, because the owner restriction only filters
                // OccurrencesToPurchase and is never saved.
                cRestrictToOwner = value;
            }
        }

        public virtual string Note
        {
            set
            {
                if (!(global::Library.Functions.StrEquals(value, cNote)))
                {
                    cNote = value;
                    lHasChanged = true;
                }
            }
            get
            {
                MakeValid();
                string cNote;
                cNote = this.cNote;
                return cNote;
            }
        }

        public override int StateImageIndex
        {
            get
            {
                int result;
                // The state image is 1 when a subgroup filter is active and 0 otherwise.
                result = (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(SubGroupFilter))) ? 1 : 0);
                return result;
            }
        }

        public virtual string No
        {
            get
            {
                return cNo;
            }

            set
            {
                if (!(global::Library.Functions.StrEquals(value, cNo)))
                {
                    cNo = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual Vulcan.__VOFloat SumAgreementCostValues
        {
            get
            {
                Vulcan.__VOFloat nResult;
                // Goes through the properties, so the values are loaded first if needed.
                nResult = (SumAgreementCostValue + SumAgreementCostValueOption);
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat SumOrderValue
        {
            get
            {
                Vulcan.__VOFloat nResult;
                // Regular orders plus addition orders, both loaded on demand through their
                // properties.
                nResult = (OrderValue + AdditionOrderValue);
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat OrderValue
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nOrderValue;
                nOrderValue = this.nOrderValue;
                return nOrderValue;
            }

        }

        public override string ParentStrId
        {
            get
            {
                string result;
                // Identifier of the parent group, built from a prefix and the number; for example,
                // parent 7 gives "TenderGroup7", in the same way that StrId gives "Tender" plus
                // this ID.
                result = "TenderGroup" + VulcanRTFuncs.Functions.AsString(nParentID);
                return result;
            }

        }

        public virtual string PercentBought
        {
            get
            {
                MakeValid();
                string result;
                // Guards the division: a zero tender value gives "-".
                if ((nValue == 0))
                {
                    result = "-";
                    return result;
                }
                // For example, an agreement budget of 250 over a tender value of 1000 gives 25
                // followed by " %".
                result = VulcanRTFuncs.Functions.AsString(nAgreementValueBudget / nValue * 100) + " %";
                return result;
            }

        }

        public virtual string PercentBoughtOption
        {
            get
            {
                MakeValid();
                string result;
                if ((nValueOption == 0))
                {
                    result = "-";
                    return result;
                }
                result = VulcanRTFuncs.Functions.AsString(nAgreementValueOptionBudget / nValueOption * 100) + " %";
                return result;
            }

        }

        public virtual string PercentBoughtSum
        {
            get
            {
                MakeValid();
                string result;
                // Uses the combined totals; for example, (250 + 50) / (1000 + 200) * 100 gives 25
                // %.
                if ((nValueOption + nValue == 0))
                {
                    result = "-";
                    return result;
                }
                result = VulcanRTFuncs.Functions.AsString((nAgreementValueBudget + nAgreementValueOptionBudget) / (nValue + nValueOption) * 100) + " %";
                return result;
            }

        }

        public virtual Vulcan.__Array Priorities
        {
            get
            {
                Vulcan.__Array result;
                SQLQuery oQuery;
                if (VulcanRTFuncs.Functions.Empty(aPriorities) )
                {
                    // The RIGHT JOIN lists every priority from article_room_priority; the type is
                    // empty where this tender has none set.
                    oQuery = new SQLQuery(oProject.Connection, "SELECT a.priority, t.type FROM (SELECT priority, type FROM tender_priority WHERE tender_id=?) t RIGHT JOIN article_room_priority a ON (t.priority=a.priority) ORDER BY priority", new Vulcan.__Array(new Vulcan.__Usual[] { nID }), false);
                    if (!(oQuery.Success))
                    {
                        oQuery.Close();
                        result = null;
                        return result;
                    }
                    aPriorities = new Vulcan.__Array();
                    while (!(oQuery.EOF))
                    {
                        // Each entry is {trimmed priority, type}.
                        aPriorities.Add(new Vulcan.__Array(new Vulcan.__Usual[] { VulcanRTFuncs.Functions.Trim(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("priority"))), global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type")) }));
                        oQuery.Skip();
                    }
                    oQuery.Close();
                }
                // Cached until aPriorities becomes empty, so the setter's later edits are seen
                // without querying again.
                result = aPriorities;
                return result;
            }
            set
            {
                SQLQuery oQuery = null;
                uint i, nAlen;
                // value must be index-aligned with aPriorities. Only the type in column 2 is
                // compared; column 1 supplies the priority key.
                nAlen = VulcanRTFuncs.Functions.ALen(value);
                for (i = 1u; i <= nAlen; i += 1u)
                {
                    if (!global::Library.Functions.StrEquals((string) aPriorities[(int) i - 1, 1], (string) value[(int) i - 1, 1])
                        || (VulcanRTFuncs.Functions.Empty(value[(int) i - 1, 1]) && !VulcanRTFuncs.Functions.Empty(aPriorities[(int) i - 1, 1])))
                    {
                        // A cleared type deletes the row, a newly set type inserts one, and a
                        // changed type updates it. For example, old {"A",""} and new {"A","X"}
                        // inserts tender, "A", "X".
                        if (VulcanRTFuncs.Functions.Empty(value[(int) i - 1, 1])
                            && !VulcanRTFuncs.Functions.Empty(aPriorities[(int) i - 1, 1]))
                        {
                            oQuery = new SQLQuery(oProject.Connection, "DELETE FROM tender_priority WHERE tender_id=? AND priority=?", new Vulcan.__Array(new Vulcan.__Usual[] { nID, value[(int) i - 1, 0] }));
                        }
                        else
                        {
                            if (!VulcanRTFuncs.Functions.Empty(value[(int) i - 1, 1])
                                && VulcanRTFuncs.Functions.Empty(aPriorities[(int) i - 1, 1]))
                            {
                                oQuery = new SQLQuery(oProject.Connection, "INSERT INTO tender_priority (tender_id, priority, type) VALUES (?,?,?)", new Vulcan.__Array(new Vulcan.__Usual[] { nID, value[(int) i - 1, 0], value[(int) i - 1, 1] }));
                            }
                            else
                            {
                                if (!VulcanRTFuncs.Functions.Empty(value[(int) i - 1, 1])
                                    && !VulcanRTFuncs.Functions.Empty(aPriorities[(int) i - 1, 1]))
                                {
                                    oQuery = new SQLQuery(oProject.Connection, "UPDATE tender_priority SET type=? WHERE tender_id=? AND priority=?", new Vulcan.__Array(new Vulcan.__Usual[] { value[(int) i - 1, 1], nID, value[(int) i - 1, 0] }));
                                }
                            }
                        }
                        // The cache is updated so later comparisons and the getter see the type
                        // just written.
                        aPriorities[(int) i - 1, 1] = value[(int) i - 1, 1];
                        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
                        {
                            oQuery.Close();
                        }
                    }
                }
            }
        }

        public virtual string ProgressComment
        {
            get
            {
                MakeValid();
                string cProgressComment;
                cProgressComment = this.cProgressComment;
                return cProgressComment;
            }

            set
            {
                if (!(global::Library.Functions.StrEquals(value, cProgressComment)))
                {
                    cProgressComment = value;
                    lHasChanged = true;
                }
            }
        }

        public override string StrId
        {
            get
            {
                string result;
                result = "Tender" + VulcanRTFuncs.Functions.AsString(nID);
                return result;
            }

        }

        public virtual Vulcan.__VOFloat SumAgreementCostValue
        {
            get
            {
                LoadValues(false);
                // Purchase sums of the tender's agreements, loaded on first access.
                return nSumAgreementCostValue;
            }

        }

        public virtual Vulcan.__VOFloat SumAgreementValueBalance
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nResult;
                // Adds the regular and option agreement balances, both read after loading.
                nResult = (AgreementValueBalance + AgreementValueOptionBalance);
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat SumAgreementValueBudget
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nResult;
                nResult = (nAgreementValueBudget + nAgreementValueOptionBudget);
                return nResult;
            }

        }

        public virtual Vulcan.__VOFloat TenderAgreementBudgetBalanceSum
        {
            get
            {
                Vulcan.__VOFloat nResult;
                // Combined budget minus combined tender value, using the fields as last loaded;
                // for example, (1000 + 200) - (800 + 150) = 250.
                nResult = ((nBudgetPrice + nBudgetPriceOption) - (nValue + nValueOption));
                return nResult;
            }

        }

        public override int TreeImageIndex
        {
            get
            {
                int result;
                result = 4;
                return result;
            }

        }

        public override string TypeText
        {
            get
            {
                string result;
                result = Language.GetLang("LANG_TENDER");
                return result;
            }

        }

        public virtual Vulcan.__VOFloat ValueOption
        {
            get
            {
                LoadValues(false);
                Vulcan.__VOFloat nValueOption;
                nValueOption = this.nValueOption;
                return nValueOption;
            }

        }

        public virtual bool ValuesLoaded
        {
            set
            {
                // Setting it to false makes the next value getter run LoadValues again.
                lValuesLoaded = value;
            }
        }

        public override bool Load(SQLQuery oQuery)
        {
            bool result;
            // Reads the tender row by nID with a new query in place of the passed one. A missing
            // row or a failed query returns false.
            oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM tender WHERE tender_id = ?", new Vulcan.__Array(new Vulcan.__Usual[] { nID }));
            if (!(oQuery.Success) || oQuery.EOF )
            {
                oQuery.Close();
                result = false;
                return result;
            }

            // Clears the value cache so the sums are recomputed on next access after a reload.
            lValuesLoaded = false;
            cConclusion = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("conclusion"));
            cNote = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("note"));
            cProgressComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("progress_comment"));
            nBudgetPrice = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("budget_price"));
            nBudgetPriceOption = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("budget_price_option"));
            lLocked = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("locked"));
            cCreated = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created"));
            cCreatedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
            cChanged = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("last_changed"));
            cChangedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("last_changed_by"));
            cNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("tender_no"));
            oQuery.Close();
            // Freshly loaded data is marked as non-empty and unchanged.
            lIsEmpty = false;
            lHasChanged = false;
            result = true;
            return result;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override FileRecord NewFile(params Vulcan.__Usual[] a)
        {
            FileRecord result;
            TenderFile oTFile;
            FileServiceManager manager;
            manager = this.oProject.FileServiceManager;
            // ID 0 marks a new file linked to this tender, which receives the project's file
            // service manager.
            oTFile = new TenderFile(0, this, oProject);
            oTFile.FileServiceManager = manager;
            result = oTFile;
            return result;
        }

        /// <summary>
        /// Codeblock for AScan in AppendChild. It takes one argument and returns true for an Offer
        /// whose TenderId and SupplierId equal the agreement's, read late-bound through IVarGet.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        private sealed class OfferOfAgreementBlock : Vulcan.Codeblock
        {
            private readonly Agreement oAgreement;

            internal OfferOfAgreementBlock(Agreement oAgreement) : base(1)
            {
                this.oAgreement = oAgreement;
            }

            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] aArgs)
            {
                object oItem = Vulcan.__Usual.ToObject(Vulcan.Codeblock._BlockArg(aArgs, 0));
                return (Vulcan.__Usual)(VulcanRTFuncs.Functions.IsInstanceOf(oItem, "OFFER")
                    && (VulcanRTFuncs.Functions.IVarGet(oItem, "TenderId") == (Vulcan.__Usual)oAgreement.TenderId
                    && VulcanRTFuncs.Functions.IVarGet(oItem, "SupplierId") == (Vulcan.__Usual)oAgreement.SupplierId));
            }
        }
    }
}
