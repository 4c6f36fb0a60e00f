/*
 * Decides which dynamic GUI cache objects (flags, groups, group elements and fields) are included
 * for a user view type, based on the rows a table holds for that type. BuildCacheFilter loads
 * those rows into a set of "flag|group|element" keys and a list of distinct flag numbers. Include
 * then sends each cache object, by its runtime class, to a key lookup or a flag check. Rows are
 * loaded only while the view type is non-empty, so SetViewType fills the filter and RebuildFilter
 * reloads it.
 */
using System.Collections.Generic;
using Domain.DynGui;
using VulcanRTFuncs;
using Library;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Classes;

using Vulcan;
using __Usual = global::Vulcan.__Usual;
namespace Vo.ProjectLibrary
{
	public partial class DynamicCacheFilter : IDynamicCacheFilter
	{
		#region Internal variables

		protected DBItem oItem;
		protected Project oProject;
		protected string cTable = "";

		/// <summary>
		/// Keys and values hold the same string and only key membership is used; Add throws on a
		/// duplicate key, so one type must not have two rows with the same triple.
		/// </summary>
		protected Dictionary<string, string> oUserViewElements;
		protected __Array aFlags;
		protected string cUserViewType = "";
		protected string cViewType = "";

		#endregion

		public DynamicCacheFilter(Project oProject, string cTable)
		{
			cUserViewType = "";
			cViewType = "";

			this.oProject = oProject;
			this.cTable = cTable;

			oUserViewElements = new Dictionary<string, string>();

			// The view type is still empty here, so this build only clears the key set.
			BuildCacheFilter();
		}

		public virtual bool SetItem(DBItem oItem)
		{
			global::Library.Functions.DebugOutput("WARNING: Method should be overwritten. Forcing redraw.");
			this.oItem = oItem;

			return true;
		}

		public virtual string ViewType
		{
			get
			{
				return cUserViewType;
			}
		}

		protected virtual void BuildCacheFilter()
		{
			SQLQuery oQuery;
			string cFlagNo = "";
			string cKey = "";
			string cSQLStmnt = "";

			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oProject)))
			{
				global::Library.Functions.DebugOutput("ERROR: Project must be set. Not building filter");
				oUserViewElements.Clear();
			}
			else
			{
				if (VulcanRTFuncs.Functions.Empty(cUserViewType))
				{
					oUserViewElements.Clear();
				}
				else
				{
					// Only the type is a bound parameter; the table name is joined into the
					// statement text.
					cSQLStmnt = "SELECT * FROM " + cTable + " u WHERE u.type=? ORDER BY 1";
					oQuery = new SQLQuery(oProject.Connection, cSQLStmnt, new __Array(new __Usual[] { cUserViewType }), false);
					// On a failed query the keys and flags from the previous build stay in place.
					if (!oQuery.Success)
					{
						global::Library.Functions.DebugOutput("ERROR: Unable to build filter");
						oQuery.Close();
					}
					else
					{
						oUserViewElements.Clear();
						aFlags = new __Array(new __Usual[0]);

						while (!oQuery.EOF)
						{
							cFlagNo = oQuery.FieldGetStringByName("flag_no");
							// Key is flag, group and element numbers joined with "|" between them;
							// Include builds its key the same way and must stay in step.
							cKey = cFlagNo + "|" + oQuery.FieldGetStringByName("group_no") + "|" + oQuery.FieldGetStringByName("group_element_no");
							oUserViewElements.Add(cKey, cKey);

							// AScan returns 0 when the value is absent, so flags 1, 1, 2 across
							// three rows give aFlags {1, 2}.
							if ((VulcanRTFuncs.Functions.AScan(aFlags, cFlagNo) == 0))
							{
								VulcanRTFuncs.Functions.AAdd(aFlags, cFlagNo);
							}

							oQuery.Skip(1);
						}
						oQuery.Close();
					}
				}
			}
		}

		public virtual bool Include(DynDataCache oC)
		{
			bool result;
			GroupElementCache oElement;
			FieldCache oField;
			string cKey = "";

			// Flags and groups are answered by flag and child checks; elements and fields by key
			// lookup.
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oC), "FLAGCACHE"))
			{
				result = IncludeFlag((FlagCache)(oC));
			}
			else
			{
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oC), "GROUPCACHE"))
				{
					result = IncludeGroup((GroupCache)(oC));
				}
				else
				{
					if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oC), "GROUPELEMENTCACHE"))
					{
						oElement = (GroupElementCache)(oC);
					}
					else
					{
						if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oC), "FIELDCACHE"))
						{
							oField = (FieldCache)(oC);
							// GUI fields are excluded whatever rows were loaded.
							if (oField.IsGui)
							{
								result = false;
								return result;
							}
							oElement = oField.GroupElement;
						}
						else
						{
							global::Library.Functions.DebugOutput("ERROR: Windowcache object is not valid cache - not including object", __Usual.op_Implicit(oC));
							result = false;
							return result;
						}
					}

					// A field is judged by its group element, so flag 3, group 2, element 5 gives
					// "3|2|5".
					cKey = oElement.Group.Flag.FlagNo + "|" + oElement.Group.GroupNo + "|" + oElement.GroupElementNo;
					result = oUserViewElements.ContainsKey(cKey);
				}
			}

			return result;
		}

		private bool IncludeGroup(GroupCache oGroup)
		{
			if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oGroup)) || !IncludeFlag(oGroup.Flag))
			{
				return false;
			}
			// The group is included when its flag is listed and any child passes Include, which
			// recurses; a group with no children is excluded.
			foreach (DynDataCache oChild in oGroup.Children)
			{
				if (Include(oChild))
				{
					return true;
				}
			}
			return false;
		}

		private bool IncludeFlag(FlagCache oFlag)
		{
			bool result;
			if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oFlag)))
			{
				result = false;
			}
			else
			{
				result = VulcanRTFuncs.Functions.AScan(aFlags, oFlag.FlagNo) != 0;
			}
			return result;
		}

		public void RebuildFilter()
		{
			BuildCacheFilter();
		}

		public virtual bool SetViewType(string cNewViewType)
		{
			bool result;
			bool ret = false;
			// Rebuilds only on a real change; the return value says whether one happened.
			if (global::Library.Functions.StrEquals(cUserViewType, cNewViewType) == false)
			{
				cUserViewType = cNewViewType;
				BuildCacheFilter();
				ret = true;
			}
			result = ret;
			return result;
		}
	}
}
