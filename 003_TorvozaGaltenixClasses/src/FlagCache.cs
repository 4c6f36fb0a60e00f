/*
 * Keeps the groups of one flag in a two-level array of columns, each column an array of GroupCache
 * objects, and belongs to a WindowCache. New groups enter the first column below its lowest row,
 * and the layout stays unsorted until SortChildren rebuilds the columns by each group's PosColumn
 * and orders each column by PosRow. Groups flattens the columns in column-then-row order, and
 * Children, GroupsAsArray and CopyFrom read that flat copy. Property setters mark the cache
 * changed only when a value really differs.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Languages;
using static VulcanRTFuncs.Functions;
using static Library.Functions;


namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public partial class FlagCache : WindowCacheObject
	{
#region Private Declarations
		/// <summary>
		/// The outer array is indexed by column; after SortChildren, element i (0-based) holds the
		/// groups whose PosColumn is i+1, each column ordered by PosRow.
		/// </summary>
		public Vulcan.__Array aColumns; 
		protected string cFlagNo;
		protected string cTemplate;
		protected string cPlacement;
		protected bool lEnable;
		/// <summary>
		/// Owning window; returned by Parent and Window, and used by CopyCache to create the new
		/// flag.
		/// </summary>
		protected WindowCache oWindowCache;
#endregion
		// Methods
		public override void AppendChild(WindowCacheObject oChild) {
			__Array aColumn;
			
			// With no columns yet, one empty column is created so the child has somewhere to go;
			// otherwise children are appended to the last column.
			if (Empty(aColumns))
			{
				aColumn = new __Array(new __Usual[0]);
				aColumns = new __Array(new __Usual[] { aColumn });
			}
			else
				aColumn = (__Array) aColumns.__GetElement((int) ALen(aColumns) - 1);
			
			AAdd(aColumn,oChild);
			
			// Position is set from the length after the add, so the first child in a column gets
			// 1.
			oChild.Position = (int) ALen(aColumn);
			
			return;
        }

		public override WindowCacheObject CopyCache(uint nCopyIndex, DynamicCacheManager oManager) {
			WindowCacheObject oReturn;
			FlagCache oCache;
			string cOldName="";
			
			// The copy is created by the owning window, then filled from this flag.
			oCache = oWindowCache.NewFlag();
			oCache.CopyFrom(this,oManager);
			cOldName = cName;
			// A name "Flag A" with index 2 becomes "Flag A 2"; an empty name stays empty rather
			// than becoming just the index.
			oCache.Name =  (!Empty(cOldName) ? cOldName + " " + AsString(nCopyIndex) : "");
			oReturn = oCache;
			return oReturn;
		}

		/// <summary>
		/// Groups builds a new flat array on each call, so adding to or removing from the result
		/// leaves the columns unchanged.
		/// </summary>
		public override __Array Children {
			get {
				var arr = Groups;
				return (__Array) arr;
			}

		}

		/// <summary>
		/// Returns the live column array, so changes to it alter this flag's layout directly.
		/// </summary>
		public virtual __Array Columns {
			get {
				__Array aRet;
				aRet = aColumns;
                return aRet;
			}

		}

		public override void CopyFrom(WindowCacheObject oCache, DynamicCacheManager oManager) {
			FlagCache oFlagCache=default(FlagCache);
			__Array aGroups;
			GroupCache oOldGroup, oNewGroup;
			uint nGroup, nMax;
			
			var oUsual = __UsualInit.Create(oCache);
			// Anything that is not a FlagCache is only logged, and this cache keeps its values.
			if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(oUsual, "FLAGCACHE"))
			{
				DebugOutput("ERROR: Empty cache - unable to copy from", oCache);
			}
			else
			{
				oFlagCache = (FlagCache) oCache;
				// Only Name, Enable, Template and the groups are copied; FlagNo and Placement keep
				// their current values.
				cName = oFlagCache.Name;
				lEnable = oFlagCache.Enable;
				cTemplate = oFlagCache.Template;
				aGroups = oFlagCache.Groups; // Gets all the groups for one flag in an array
				nMax = ALen(aGroups);
				// Each new group is created in the first column by NewGroup and then takes the
				// source's PosColumn in GroupCache.CopyFrom, which assigns the field directly and
				// so does not raise a resort.
				for (nGroup = 1; nGroup <= nMax; nGroup++)
				{
					oOldGroup = (GroupCache) __Usual.ToObject(aGroups.__GetElement((int) nGroup - 1)); // Access the individual group
					oNewGroup = NewGroup(); // Makes a new group to copy the values into
					oNewGroup.CopyFrom(oOldGroup,oManager); // Puts values into new group
				}
				// Forcing the sort moves every copied group from the first column into the column
				// its PosColumn names.
				lMustSort = true;
				SortChildren();
			}
		}

		public override string Name {
			get {
                return cName;
			}
			set {
				// Changing the name also replaces the label, keeping both in step; an equal value
				// changes nothing.
				if (!StrEquals(value,cName))
				{
					lHasChanged =true;
					cName = value;
                    cLabel = value;
				}
			}
		}

		public virtual bool Enable {
			get {
				bool lRet;
				lRet = lEnable;
                return lRet;
			}
			set {
				if (value != lEnable)
				{
					lHasChanged = true;
					lEnable = value;
				}
            }

		}
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void debug(params __Usual[] a) {
			int nIndex;
			// Prints one line per column with the GroupNo of its first group and the number of
			// groups in that column.
			int nMax = (int) ALen(aColumns);

			for (nIndex = 1; nIndex <= nMax; nIndex++)
			{
				__Array aColumn = (__Array) aColumns.__GetElement(nIndex - 1);
				QOut("   Group # "+AsString(nIndex)+" Group: "+AsString(IVarGet(__Usual.ToObject(aColumn.__GetElement(0)), "GroupNo"))+" "+AsString(ALen(aColumn)));
			}
			return;
		}
		/// <summary>
		/// The FlagNo property.
		/// </summary>
		public virtual string FlagNo {
			get {
				string cRet;
                cRet = cFlagNo;
				return cRet;

			}
			set {

                cFlagNo = value;

			}

		}

		/// <summary>
		/// Walks columns left to right and rows top to bottom: columns [[A,B],[C]] give [A,B,C].
		/// </summary>
		public virtual __Array Groups {
			get {
				__Array aRet;
				__Array aGroups = new __Array(new __Usual[0]);
				__Array aColumn;
				int nCol, nRow;
				for (nCol = 1; nCol <= (int) ALen(aColumns); nCol++)
				{
					aColumn = (__Array) aColumns.__GetElement(nCol - 1);
					for (nRow = 1; nRow <= (int) ALen(aColumn); nRow++)
						AAdd(aGroups, aColumn.__GetElement(nRow - 1));
				}
				aRet = aGroups;
                return aRet;
			}

		}

		public virtual object[] GroupsAsArray {
			get {
				object[] aGroups;
				aGroups = ToDotNetArray(Groups); // Gets all the groups for one flag in an array
				return aGroups;
			}
		}

		public virtual GroupCache NewGroup() {
			GroupCache oChild;
			oChild = (GroupCache) this.NewChild();
			return oChild;
		}

		public override WindowCacheObject NewChild() {
			WindowCacheObject oReturn=default(WindowCacheObject);
			uint i, nLen, nMax = 0;
			GroupCache oCache;
			__Array aFirstColumn;
			// Every new group is placed below all groups already in the first column.
			oCache = new GroupCache(this, "", "", "", "", 1, 1, "group") { IsNew = true };
			// With an empty layout a first column is made and the group gets row 1.
			if (ALen(aColumns) == 0)
			{
				AAdd(aColumns,new __Array(new __Usual[0]));
				oCache.PosRow = 1;
			}
			else
			{
				aFirstColumn = (__Array) aColumns.__GetElement(0);
				nLen = ALen(aFirstColumn);
				nMax = 0;
				// Uses the largest PosRow rather than the count, so gaps are kept: rows 1, 2 and 5
				// give the new group row 6.
				for (i = 1; i <= nLen; i++)
				{
					GroupCache x = (GroupCache) __Usual.ToObject(aFirstColumn.__GetElement((int) i - 1));
					nMax = (uint) Math.Max(nMax, x.PosRow);
				}
				oCache.PosRow = (int) (nMax + (uint) 1);
			}
			// The group is appended to the first column; SortChildren later moves it if its
			// PosColumn names another column.
			AAdd((__Array) aColumns.__GetElement(0), oCache);
			oReturn = oCache;
			return oReturn;
		}

		public override string No {
			get {
				string cRet=default(string);
				cRet = FlagNo;
                return cRet;
			}
		}

		public override WindowCacheObject Parent {
			get {
				WindowCacheObject oRet;
				oRet = oWindowCache;
				return oRet;
			}
		}

		public virtual string Placement {
			get {
				string cRet; 
				cRet = cPlacement;
				return cRet;
			}
			set {
				if (!StrEquals(value, cPlacement))
				{
					lHasChanged = true;
					cPlacement = value;
				}
			}

		}

		public virtual string Template {
			get {
				string cRet;
				cRet = cTemplate;
               	return cRet;
			}
			set {
				if (!StrEquals(value, cTemplate))
				{
					lHasChanged = true;
					cTemplate = value;
				}
			}

		}

		public override void RemoveChild(WindowCacheObject oChild) {
            __Array aCol;
			uint cCol,nAt;

			// Searches every column and removes only the first match, shifting later groups up and
			// shrinking that column by one; an unknown child leaves all columns as they were.
			var nMax = ALen(aColumns);
			for (cCol = 1; cCol <= nMax; cCol++)
			{
				aCol = (__Array) aColumns.__GetElement((int) cCol - 1);
                nAt = AScan(aCol, oChild);
				if (nAt > 0)
				{
                	ADel(aCol, nAt);
					ASize(aCol, ALen(aCol) - 1);
					break;
				}
			}
		}

		public override void SetNewParent(WindowCacheObject oNewParent, DynamicCacheManager oManager, Project oProject) {
			oWindowCache = (WindowCache) oNewParent;
			DebugOutput("ERROR : Flag cache can not be given a new parent!");
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void SortChildren(params __Usual[] a) {
			uint i,j,g;
			int l;
			uint nMaxRow,nMaxCol,nPosCol;
			__Array aColumns2,aCurColumn,aColumn;
			GroupCache oTempCache = default(GroupCache);

			// The column rebuild runs only when lMustSort is set; the recursive sort of each group
			// below runs every time.
			if (lMustSort)
			{
				nMaxRow = ALen(aColumns);
				// The column count starts at the current number of columns and grows to the
				// highest PosColumn, so existing columns survive even when empty: two columns
				// holding groups with PosColumn 1 and 4 give four columns.
				nMaxCol = nMaxRow;
				for (i = 1; i <= nMaxRow; i++)
				{
					aColumn = (__Array) aColumns.__GetElement((int) i - 1);
					for (j = 1; j <= ALen(aColumn); j++)
					{
						nPosCol = (uint) ((GroupCache) __Usual.ToObject(aColumn.__GetElement((int) j - 1))).PosColumn;
						if (nPosCol > nMaxCol)
							nMaxCol = nPosCol;
					}
				}
				aColumns2 = ArrayCreate(nMaxCol);
				for (i = 1; i <= nMaxCol; i++)
					aColumns2.__SetElement(new __Array(new __Usual[0]), (int) i - 1);
				for (i = 1; i <= ALen(aColumns); i++)
				{
					aColumn = (__Array) aColumns.__GetElement((int) i - 1);
					for (j = 1; j <= ALen(aColumn); j++)
					{
						oTempCache = (GroupCache) __Usual.ToObject(aColumn.__GetElement((int) j - 1));
						// Each group lands in the column named by its 1-based PosColumn.
						AAdd((__Array) aColumns2.__GetElement(oTempCache.PosColumn - 1),oTempCache);
					}
				}
				for (g = 1; g <= ALen(aColumns2); g++) // run through each column to sort the rows
				{
					aCurColumn = (__Array) aColumns2.__GetElement((int) g - 1);
					l = (int) ALen(aCurColumn);
					l -= 1;
					if (l < 1)
						continue;
					// Insertion sort on PosRow: an element lower than its left neighbour is lifted
					// out and larger rows shift right until its slot is found. Rows [2,3,1] give
					// [1,2,3]: at the third element, 3 and 2 shift right and 1 goes to the front.
					for (i = 1; i <= (uint) l; i++)
					{
						if (((GroupCache) __Usual.ToObject(aCurColumn.__GetElement((int) i - 1))).PosRow > ((GroupCache) __Usual.ToObject(aCurColumn.__GetElement((int) i))).PosRow)
						{
							oTempCache = (GroupCache) __Usual.ToObject(aCurColumn.__GetElement((int) i));
							j = i;
							while (j != 0 && ((GroupCache) __Usual.ToObject(aCurColumn.__GetElement((int) j - 1))).PosRow > oTempCache.PosRow)
							{
								aCurColumn.__SetElement(aCurColumn.__GetElement((int) j - 1), (int) j);
								j--;
							}
							aCurColumn.__SetElement(oTempCache, (int) j);
						}
					}
				}
				aColumns = aColumns2;
				lMustSort = false;
			}
			// Each group then sorts its own elements, whether or not the columns were rebuilt.
			for (i = 1; i <= ALen(aColumns); i++)
			{
				aColumn = (__Array) aColumns.__GetElement((int) i - 1);
				for (j = 1; j <= ALen(aColumn); j++)
				{
					oTempCache = (GroupCache) __Usual.ToObject(aColumn.__GetElement((int) j - 1));
					oTempCache.SortChildren();
				}
			}
		}

		public virtual WindowCache Window {
			get {
				WindowCache oRet;
				oRet = oWindowCache;
				return oRet;
			}
		}



	}

}
