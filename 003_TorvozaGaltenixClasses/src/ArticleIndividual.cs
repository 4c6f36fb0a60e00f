/*
 * Represents one individual article row from article_individual, with its number, barcode, note,
 * alternative id, owner and serial number added to the occurrence state inherited from
 * PurchaseOccurrence. Load copies a query row into the fields. Each property setter raises
 * lHasChanged only when the new text differs. Save turns that flag into an UPDATE, or runs a
 * DELETE when the item is marked deleted. ArticleNo is read-only and is read back from the
 * database after every successful update.
 */
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan.Internal;
using Vulcan;
using Vulcan.VO;
using Library;
using Vo.Library;
using Languages;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class ArticleIndividual : PurchaseOccurrence
    {
        protected int nTenderId;

        /// <summary>
        /// Like the other string setters here, assigning an equal value leaves lHasChanged
        /// untouched, so only a real change leads to an update.
        /// </summary>
        public virtual string AlternativID
        {
            get
            {
                return cAlternativID;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, cAlternativID))
                {
                    cAlternativID = value;
                    lHasChanged = true;
                }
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
                if (!global::Library.Functions.StrEquals(value, cNo))
                {
                    cNo = value;
                    lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// This combined number is built by the database, not by this class. It has no setter and
        /// changes only through Load or after a successful update in Save.
        /// </summary>
        public virtual string ArticleNo
        {
            get
            {
                return cArticleNo;
            }
        }

        public virtual string BarCode
        {
            get
            {
                return cBarCode;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, cBarCode))
                {
                    cBarCode = value;
                    lHasChanged = true;
                }
            }
        }

        protected string cNo = "";
        protected string cNote = "";
        protected string cBarCode = "";
        protected string cArticleNo = "";
        protected string cAlternativID = "";
        protected string cSerialNo = "";

        public ArticleIndividual(DBItem oItem, DBItem oOccursIn, Project oProject, SQLQuery oQuery) : base(oItem, oOccursIn, oProject, oQuery, null)
        {
        }

        /// <summary>
        /// Reads every field by column name. The editable number comes from column ai_no, while
        /// ArticleNo comes from article_individual_no. nID is overwritten here with individual_id,
        /// which is the key Save uses in its WHERE clauses.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            nID = (int) oQuery.FieldGetByName("individual_id");
            cNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("ai_no"));
            cBarCode = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("barcode"));
            cNote = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("note"));
            cArticleNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_individual_no"));
            cAlternativID = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("alt_id"));
            cOwner = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("owner"));
            cSerialNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("serial_no"));
            StatusIndex = 99;
            return true;
        }

        public virtual string Note
        {
            get
            {
                return cNote;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, cNote))
                {
                    cNote = value;
                    lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order: a new item returns before anything else, deletion wins
        /// over pending edits, and an update is sent only when lHasChanged is set. Returns false
        /// only when the DELETE or UPDATE query reports failure.
        /// </summary>
        public override bool Save()
        {
            SQLQuery oQuery;
            if (lNew)
            {
                VulcanRTFuncs.Functions.QOut("ArticleIndividual:Save new NA");
                return true;
            }
            if (lDeleted)
            {
                oQuery = new SQLQuery(oProject.Connection, "DELETE FROM article_individual WHERE individual_id=?", new Vulcan.__Array(new Vulcan.__Usual[] { nID }));
                // The query is closed on both the success and the failure branch before returning.
                if (((CSQLQuery) (oQuery)).Success)
                {
                    ((CSQLQuery) (oQuery)).Close();
                    return true;
                }
                ((CSQLQuery) (oQuery)).Close();
                return false;
            }
            if (lHasChanged)
            {
                // The seven values match the seven placeholders in order, with nID last for the
                // WHERE clause. The second array holds one flag per value and is false only for
                // the id.
                var aValues = new Vulcan.__Array(new Vulcan.__Usual[] { cNo, cNote, cBarCode, cAlternativID, cOwner, cSerialNo, nID });
                oQuery = new SQLQuery(oProject.Connection, "UPDATE article_individual SET no=?, note=?, barcode=?, alt_id=?, owner=?, serial_no=? WH" +
                "ERE individual_id=?", aValues, new Vulcan.__Array(new Vulcan.__Usual[] { true, true, true, true, true, true, false }));
                // On failure lHasChanged stays set, so a later Save sends the same update again.
                if (!((CSQLQuery) (oQuery)).Success)
                {
                    ((CSQLQuery) (oQuery)).Close();
                    return false;
                }
                ((CSQLQuery) (oQuery)).Close();
                // Rereads the combined number after the update, because it depends on the saved
                // no. With article_func_no "12" and no "3" the concatenation yields "12.3".
                oQuery = new SQLQuery(oProject.Connection, "SELECT article_func_no||'.'||ai.no FROM article_individual ai JOIN purchase_occurren" +
                "ce p USING (occurrence_id) LEFT JOIN article a USING (article_id) WHERE individu" +
                "al_id=? ", new Vulcan.__Array(new Vulcan.__Usual[] { nID }));
                cArticleNo = global::Library.Functions.FromDBToString(oQuery.FieldGet(1));
                ((CSQLQuery) (oQuery)).Close();
                // Cleared only after both the update and the reread have run.
                lHasChanged = false;
            }
            return true;
        }

        public virtual string SerialNo
        {
            get
            {
                return cSerialNo;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, cSerialNo))
                {
                    cSerialNo = value;
                    lHasChanged = true;
                }
            }
        }
    }
}
