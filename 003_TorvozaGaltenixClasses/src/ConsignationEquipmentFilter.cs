/*
 * Builds the SQL condition and its parameter list for searching consignation equipment from the
 * values a caller sets on the public fields. Build turns each non-empty field into a DbFilter term
 * over fixed column aliases. It then adds an OR group for the statuses recorded through
 * SetIncludeStatus and for units with no consignation record. GetQuery and GetParams return the
 * condition text and parameters, so Build must run before either is read. The aliases match those
 * in ConsignationManager's search queries, which run the condition twice in a UNION ALL.
 */
using System.Linq;
using System.Runtime.InteropServices;

using Vo.Library;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ConsignationEquipmentFilter : DBRecord
	{
		#region Data

		/// <summary>
		/// Build skips a text field left empty; a filled one becomes a term over the columns Build
		/// lists for it.
		/// </summary>
		public string Supplier = "";
		public string Order = "";
		public string Agreement = "";
		public string TenderGroup = "";
		public string Room = "";
		public string Article = "";
		public string BarCode = "";
		public string SerialNo = "";
		public string AltID = "";
		public string BimID = "";
        /// <summary>
        /// Empty treats false as empty, so this adds a condition only when it is true.
        /// </summary>
        public bool FollowUp = false;
        public string FollowUpBy = "";
        /// <summary>
        /// Build adds the follow-up deadline term when either bound is set, and it passes both
        /// bounds to DbFilter.
        /// </summary>
        public __VODate DeadlineFrom = new __VODate();
        public __VODate DeadlineTo = new __VODate();
        /// <summary>
        /// Holds {status, include flag} pairs. Build reads element 0 as the status value and
        /// element 1 as the flag.
        /// </summary>
        public Vulcan.__Array aIncludeStatus = new Vulcan.__Array(new Vulcan.__Usual[0]);
        public bool NotInConsignation = false;
        /// <summary>
        /// Holds the condition text without the WHERE keyword, which Build appends to and GetQuery
        /// returns; GetEquipmentWithFilter wraps it in its own WHERE clause.
        /// </summary>
        protected string cWhere = "";
        /// <summary>
        /// Holds the values for the ? placeholders in cWhere, in the order they appear: the
        /// DbFilter values first, then one value per included status.
        /// </summary>
        protected Vulcan.__Array aParams = new Vulcan.__Array(new Vulcan.__Usual[0]);

		#endregion Data

		#region Constructors

		/// <summary>
		/// Passes 0 and null to DBRecord; the filter starts with every field at its empty default.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public ConsignationEquipmentFilter(params __Usual[] a)
            : base(0, null)
        {
        }

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Returns the text Build produced, which is the empty string until Build has run.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual string GetQuery(params __Usual[] a)
        {
            return cWhere;
        }

		/// <summary>
		/// Returns false without reading oQuery; a filter is not loaded from a row.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
        {
            return false;
        }

		/// <summary>
		/// Returns false without writing anything.
		/// </summary>
		public override bool Save()
        {
            return false;
        }

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void Build(params __Usual[] a)
        {
            int nCount = 0;
            string cStatus = "";
            DbFilter oDbFilter = new DbFilter();
            // Each non-empty field adds one term over its columns, for example Order over o.no and
            // o.name, with NIL as the second argument.
            if (VulcanRTFuncs.Functions.Empty(this.Order) == false)
            {
                oDbFilter.Add(this.Order, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[] { "o.no", "o.name" }), false);
            }
            if (VulcanRTFuncs.Functions.Empty(this.Agreement) == false)
            {
                oDbFilter.Add(this.Agreement, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[] { "a.no", "a.name" }), false);
            }
            if (VulcanRTFuncs.Functions.Empty(this.Supplier) == false)
            {
                oDbFilter.Add(this.Supplier, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[] { "s.name" }), false);
            }
            if (VulcanRTFuncs.Functions.Empty(this.Room) == false)
            {
                oDbFilter.Add(this.Room, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[] { "r.room_func_no", "r.name", "r.description", "r.arcitect_no", "r.user_room_no" }), false);
            }
            if (VulcanRTFuncs.Functions.Empty(this.Article) == false)
            {
                oDbFilter.Add(this.Article, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[] { "art.article_func_no", "art.name" }), false);
            }
            if (VulcanRTFuncs.Functions.Empty(this.BimID) == false)
            {
                oDbFilter.Add(this.BimID, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[] { "art.bim_id" }), false);
            }
            if (VulcanRTFuncs.Functions.Empty(this.BarCode) == false)
            {
                oDbFilter.Add(this.BarCode, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[] { "barcode" }), true);
            }
            if (VulcanRTFuncs.Functions.Empty(this.SerialNo) == false)
            {
                oDbFilter.Add(this.SerialNo, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[] { "serial_no" }), true);
            }
            if (VulcanRTFuncs.Functions.Empty(this.AltID) == false)
            {
                oDbFilter.Add(this.AltID, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[] { "alt_id" }), false);
            }
            if (VulcanRTFuncs.Functions.Empty(this.FollowUp) == false)
            {
                oDbFilter.Add(this.FollowUp, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[] { "ce.followup" }), false);
            }
            if (VulcanRTFuncs.Functions.Empty(this.FollowUpBy) == false)
            {
                oDbFilter.Add(this.FollowUpBy, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[] { "ce.followup_by" }), false);
            }
            // This is the only field that passes a second value, DeadlineTo, in place of NIL.
            if (VulcanRTFuncs.Functions.Empty(this.DeadlineFrom) == false || VulcanRTFuncs.Functions.Empty(this.DeadlineTo) == false)
            {
                oDbFilter.Add(this.DeadlineFrom, this.DeadlineTo, new Vulcan.__Array(new Vulcan.__Usual[] { "ce.followup_deadline" }), false);
            }
            // Parameters are taken before the status loop so that the status values come after the
            // DbFilter values, the same order as the placeholders in cWhere.
            aParams = oDbFilter.GetParams();
            // Build appends to whatever cWhere already holds, so each Build call adds its
            // conditions to that text.
            cWhere = cWhere + oDbFilter.GetWhereCondition();
            // For each pair whose flag is true, the loop adds "ce.status = ? " and its status
            // value. With statuses A and B both included, cStatus becomes "ce.status = ?  OR
            // ce.status = ? " and aParams gains A and then B.
            nCount = (int)VulcanRTFuncs.Functions.ALen(aIncludeStatus);
            for (int nItem = 1; nItem <= nCount; nItem++)
            {
                if ((bool)aIncludeStatus.__GetElement(new int[] { nItem - 1, 1 }))
                {
                    if (nItem > 1)
                    {
                        cStatus = cStatus + " OR ";
                    }
                    cStatus = cStatus + "ce.status = ? ";
                    VulcanRTFuncs.Functions.AAdd(aParams, aIncludeStatus.__GetElement(new int[] { nItem - 1, 0 }));
                }
            }
            // NotInConsignation adds "ce.id IS NULL", which through the left join to
            // consignation_equipment matches units that have no record; it is ORed with any status
            // terms.
            if ((VulcanRTFuncs.Functions.Empty(cStatus) == false || this.NotInConsignation == true))
            {
                if (this.NotInConsignation == true)
                {
                    cStatus = cStatus + (VulcanRTFuncs.Functions.Empty(cStatus) == false ? "OR" : "") + " ce.id IS NULL ";
                }
                // When other conditions exist, the status group is bracketed and ANDed to them; on
                // its own it becomes the whole condition.
                if (VulcanRTFuncs.Functions.Empty(cWhere) == false)
                {
                    cWhere = cWhere + " AND (" + cStatus + ")";
                }
                else
                {
                    cWhere = cWhere + cStatus;
                }
            }

        }

		/// <summary>
		/// Stores {uParam, uVal} only when uVal is true, so every pair added here carries a true
		/// flag.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "uParam", "uVal" })]
        public virtual void SetIncludeStatus(params __Usual[] a)
        {
            __Usual uParam, uVal;
            #region Argument initialisation

            uParam = default(__Usual);
            uVal = default(__Usual);

            if (a != null && a.Length > 0)
            {
                uParam = a[0];
                if (a.Length > 1)
                {
                    uVal = a[1];
                }
            }

            #endregion Argument initialisation

            if ((bool)(uVal))
            {
                VulcanRTFuncs.Functions.AAdd(aIncludeStatus, new Vulcan.__Array(new Vulcan.__Usual[] { uParam, uVal }));
            }

		}

		/// <summary>
		/// Returns the parameters Build collected; GetEquipmentWithFilter passes them twice, once
		/// for each half of its union.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual Vulcan.__Array GetParams(params __Usual[] a)
        {
            return aParams;
        }

		#endregion Methods
	}
}
