/*
 * A list column that carries a select expression, a get expression and an optional table-join
 * fragment with its parameters. GetFromJoinClause and GetFromLeftJoinClause split columns by
 * lLeftJoin: only the method matching the flag returns the fragment, and the other returns an
 * empty string. Whichever method returns the fragment also hands the column's join parameters to
 * the caller's array. When each method is called once per column, the parameters are therefore
 * gathered only once.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes

{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class DBRecordListColumnExtra : DBRecordListColumn
	{
		/// <summary>
		/// Backing field of DataColIndex. It starts at 0 and is changed only through that property.
		/// </summary>
		protected uint nDataColIndex;

		public string cSelectDataAttribute = "";

		public string cGetDataAttribute = "";

		protected string cTableAndJoin = "";

		/// <summary>
		/// Decides which of the two join methods returns cTableAndJoin and its parameters.
		/// </summary>
		protected bool lLeftJoin = false;

		protected __Array aJoinParams = new __Array();

		/// <summary>
		/// Passes a fixed 3 and two NILs to the base column. The join values are stored as given.
		/// </summary>
		public DBRecordListColumnExtra(string cName, __Symbol sUniqueNameSym, int nWidth, string cType, int nIncludeOption, int nPermissionGroup, string cSelectDataAttribute, string cGetDataAttribute, string cTableAndJoin, bool lLeftJoin, __Array aJoinParams) : base(cName, sUniqueNameSym, 3, __Usual._NIL, __Usual._NIL, nWidth, cType, nIncludeOption, nPermissionGroup)
		{
			this.cSelectDataAttribute = cSelectDataAttribute;
			this.cGetDataAttribute = cGetDataAttribute;
			this.cTableAndJoin = cTableAndJoin;
			this.lLeftJoin = lLeftJoin;
			this.aJoinParams = aJoinParams;
		}

		/// <summary>VO's form without the join (cTableAndJoin, lLeftJoin, aJoinParams left out): 021 DependentEquipmentListWindow's subselect columns.</summary>
		public DBRecordListColumnExtra(string cName, __Symbol sUniqueNameSym, int nWidth, string cType, int nIncludeOption, int nPermissionGroup, string cSelectDataAttribute, string cGetDataAttribute) : this(cName, sUniqueNameSym, nWidth, cType, nIncludeOption, nPermissionGroup, cSelectDataAttribute, cGetDataAttribute, "", false, new __Array())
		{
		}

		public virtual uint DataColIndex
		{
			get
			{
				return this.nDataColIndex;
			}
			set
			{
				this.nDataColIndex = value;
			}
		}

		public virtual string GetFromJoinClause(__Array aParams)
		{
			string r;
			if (this.lLeftJoin)
			{
				r = "";
			}
			else
			{
				// An empty aJoinParams adds nothing; otherwise AAppend puts it onto the caller's
				// aParams alongside the fragment returned below.
				if (!VulcanRTFuncs.Functions.Empty(this.aJoinParams))
				{
					global::Library.Functions.AAppend(aParams, this.aJoinParams);
				}
				r = this.cTableAndJoin;
			}
			return r;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override DBRecordListColumn Clone(params __Usual[] a)
		{
			// When the class-name check fails, a debug message is written; either way the copy is
			// built as this class with the same field values.
			if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(this), "DBRECORDLISTCOLUMNEXTRA"))
			{
				global::Library.Functions.DebugOutput("ERROR - must be overwritten by all subclasses");
			}
			return new DBRecordListColumnExtra(this.cName, (__Symbol) this.cVar, this.nWidth, this.cType, this.nIncludeOption, this.nPermissionGroup, this.cSelectDataAttribute, this.cGetDataAttribute, this.cTableAndJoin, this.lLeftJoin, this.aJoinParams);
		}

		/// <summary>
		/// Mirror of GetFromJoinClause. Example: with lLeftJoin true, cTableAndJoin "X" and one
		/// join parameter, GetFromJoinClause returns "" and leaves aParams alone. This method
		/// returns "X" and appends the parameter.
		/// </summary>
		public virtual string GetFromLeftJoinClause(__Array aParams)
		{
			string r;
			if (this.lLeftJoin)
			{
				if (!VulcanRTFuncs.Functions.Empty(this.aJoinParams))
				{
					global::Library.Functions.AAppend(aParams, this.aJoinParams);
				}
				r = this.cTableAndJoin;
			}
			else
			{
				r = "";
			}
			return r;
		}
	}
}
