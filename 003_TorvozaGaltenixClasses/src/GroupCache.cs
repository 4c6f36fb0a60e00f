/*
 * Holds one group of a flag: an ordered array of GroupElementCache children plus frame, help text,
 * template and a grid position (PosColumn, PosRow) inside the owning FlagCache. The Add...Field
 * helpers each create an element, number it from a running counter and attach one field whose Type
 * and GuiNum choose the kind of input. Changing PosColumn or PosRow marks the owning flag for
 * resorting, and SortChildren orders the elements and recurses into them. SetNewParent moves the
 * group to another flag in the database first and only then updates the in-memory group number,
 * owner and field ids.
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
	public partial class GroupCache : WindowCacheObject
	{
		#region Private Declarations
		/// <summary>
		/// Children of the group in display order; Children and Elements return this live array.
		/// </summary>
		public Vulcan.__Array aElements;
		protected string cGroupNo;
		protected string cFrame;
		protected string cHelpText;
		protected string cTemplate;
		/// <summary>
		/// Grid slot inside the owning flag; FlagCache.SortChildren places the group by PosColumn
		/// and orders each column by PosRow.
		/// </summary>
		protected int nPosColumn;
		protected int nPosRow;
		protected FlagCache oFlagCache;
		/// <summary>
		/// Running counter the Add...Field helpers use to number elements in the order they are
		/// added.
		/// </summary>
		protected int nLastChildPos;
		#endregion
		#region class methods
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "cLabel", "cSymName", "cReturnName", "lEditableSLE" })]
		public virtual void AddButtonField(params __Usual[] a) {
			__Usual cLabel = default(__Usual), cSymName = default(__Usual), cReturnName = default(__Usual), lEditableSLE = default(__Usual);
			// The arguments are optional and read by position; missing ones stay as empty usuals.
			if (a != null && a.Length > 0)
			{
				cLabel = a[0];
				if (a.Length > 1)
				{
					cSymName = a[1];
					if (a.Length > 2)
					{
						cReturnName = a[2];
						if (a.Length > 3)
							lEditableSLE = a[3];
					}
				}
			}
			var oElement = NewGroupElement();
			// The counter value replaces the Position that NewChild assigned, so helper-built
			// elements count up one by one in call order.
			oElement.Position = ++nLastChildPos;
			oElement.Label	= (string) cLabel;

			var oSubObj = oElement.NewField();
			oSubObj.GuiChar = (string) cSymName;
			oSubObj.Type = "B";
			oSubObj.Label = (string) cReturnName;

			// Only a true value selects GuiNum 0; a missing or false argument gives 1.
			if (!Empty(lEditableSLE) && (bool) lEditableSLE)
				oSubObj.GuiNum = 0;
			else
				oSubObj.GuiNum = 1;
		}

		public virtual __Array Elements {
			get {
				__Array aRet;
				aRet = aElements;
				return aRet;
			}
		}
        public virtual void AddDropDownField(string cLabel, string cReturnName, __Array aChoices)
        {
            GroupElementCache oElement;
            oElement = this.NewGroupElement();
            oElement.Position = ++nLastChildPos;
            oElement.Label = cLabel;
            var oSubObj = oElement.NewField();
            oSubObj.Type 		= "R";        
            oSubObj.GuiNum      = 5;  //Drop-down combobox
            oSubObj.DataEnum	= aChoices;
            oSubObj.Label       = cReturnName;
        }
		public virtual void AddSLEField(string cLabel, string cReturnName)
		{
			GroupElementCache oElement;
			oElement = this.NewGroupElement();
			oElement.Position = ++nLastChildPos;
			oElement.Label = cLabel;
			var oSubObj = oElement.NewField();
			oSubObj.Type 		= "C";
			oSubObj.Label       = cReturnName;
		}                
        public virtual void AddLogicField(string cLabel, string cReturnName)
		{
			GroupElementCache oElement;
			oElement = this.NewGroupElement();
			oElement.Position = ++nLastChildPos;
			oElement.Label = cLabel;
			var oSubObj = oElement.NewField();
			oSubObj.Type 		= "l";
			oSubObj.Label       = cReturnName;
		}
		public override WindowCacheObject CopyCache(uint nCopyIndex, DynamicCacheManager oManager) {
			WindowCacheObject oReturn;
			GroupCache oCache;
			string cOldLabel="";
			// The copy is created in the owning flag, so it joins that flag's first column before
			// CopyFrom gives it the source's PosColumn.
			oCache = oFlagCache.NewGroup();
			oCache.CopyFrom(this,oManager);
			cOldLabel = cLabel;
			// Label "Address" with index 3 becomes "Address 3"; an empty label stays empty.
			oCache.Label = (!Empty(cOldLabel) ? cOldLabel + " " + AsString(nCopyIndex) : "");
			oReturn = oCache;
			return oReturn;
		}

		/// <summary>
		/// Unlike FlagCache.Children, this returns the live element array rather than a new one.
		/// </summary>
		public override __Array Children {
			get {
				return	aElements;
			}
		}
		public override void CopyFrom(WindowCacheObject oCache, DynamicCacheManager oManager) {
			__Array aChildren;
			GroupElementCache oOldElem, oNewElem;
			uint nGroup, nMax;

			var oUsual = __UsualInit.Create(oCache);
			
			// A source that is not a GroupCache is only logged and nothing is copied.
			if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(oUsual, "GROUPCACHE"))
			{
				DebugOutput("ERROR: Empty cache - unable to copy from",
				oCache);
			}
			else
			{
				var oGroup = (GroupCache) oCache;
				// Fields are assigned directly, bypassing the setters, so neither lHasChanged nor
				// the flag's MustSort is raised; GroupNo and PosRow keep this group's own values.
				cFrame = AllTrim(oGroup.Frame);
				cHelpText = oGroup.HelpText;
				cLabel = oGroup.Label;
				cTemplate = oGroup.Template;
				nPosColumn = oGroup.PosColumn;
				aChildren = oGroup.Elements; // Gets all the elements for one group in an array
				nMax = ALen(aChildren);
				for (nGroup = 1; nGroup <= nMax; nGroup++)
				{
					oOldElem = (GroupElementCache) __Usual.ToObject(aChildren.__GetElement((int) nGroup - 1)); // Access the individual element
					oNewElem = NewGroupElement(); // Makes a new element to copy the values into
					oNewElem.CopyFrom(oOldElem,oManager); // Puts values into new element
				}
			}
		}
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void debug(params __Usual[] a) {
			int nIndex;
			int nMax = (int) ALen(aElements);
			for (nIndex = 1; nIndex <= nMax; nIndex++)
			{
				// Prints each element's label and then has the element print its own details.
				QOut((__Usual) ("      Element # " + AsString(nIndex) + " label = '") + IVarGet(__Usual.ToObject(aElements.__GetElement(nIndex - 1)), "Label") + "'");
				__InternalSend(aElements.__GetElement(nIndex - 1), "debug", new __Usual[0]);
			}
		}
        /// <summary>
		/// The ElementsAsArray property.<br/>
		/// Method that get al children of this cache out
		/// </summary>
		public virtual object[] ElementsAsArray {
			get {
				object[] aRet;
				aRet = ToDotNetArray(aElements); // Gets all the elements for one group in an array
				return aRet;
			}
		}
		/// <summary>
		/// The Frame property.<br/>
		/// Method that set and gets if this groupcache show a frame around it
		/// </summary>
		public virtual string Frame {
			get {
				string cRet;
				cRet = cFrame;
               	return cRet;
			}
			set {
				// Trimming first means a value that differs from the stored frame only by
				// surrounding spaces is not treated as a change.
				value = AllTrim(value);
				if (!StrEquals(value, cFrame))
				{
					lHasChanged = true;
					cFrame = value;
				}
			}
		}
		/// <summary>
		/// The Flag property.<br/>
		/// Method that gets the object off the corresponded flag of this group
		/// </summary>
		public virtual FlagCache Flag {
			get {
				FlagCache oRet;
				oRet = oFlagCache;
                return oRet;
			}
		}
		/// <summary>
		/// The GroupNo property.<br/>
		/// Method that sets and gets the group number
		/// </summary>
		public virtual string GroupNo {
            get {
				string cRet;
                cRet = cGroupNo;
				return cRet;

			}
			set {

                cGroupNo = value;

			}

		}
		/// <summary>
		/// The HasFrame property.<br/>
		/// Method that sets and gets if this group has a frame around it
		/// </summary>
		public virtual bool HasFrame {
			get {
				bool lRet;
				// Only a trimmed "F" counts as framed; any other value, including an empty frame,
				// reads as false.
				if (AllTrim(cFrame) == "F")
					lRet = true;
				else
					lRet = false;
				return lRet;
			}
			set {
				// Writes "F" or "N" and marks a change only when the trimmed frame differs.
				if (value)
				{
					if (AllTrim(cFrame) != "F")
					{
						cFrame = "F";
						lHasChanged = true;
					}
				}
				else
				{
					if (AllTrim(cFrame) != "N")
					{
						cFrame = "N";
						lHasChanged = true;
					}
				}
			}
		}
		/// <summary>
		/// The HelpText property.
		/// </summary>
		public virtual string HelpText  {
			get {
				string cRet;
				cRet = cHelpText;
				return cRet;
			}
			set {
				if (!StrEquals(value, cHelpText))
				{
					lHasChanged = true;
					cHelpText = value;
				}
			}
		}
		/// <summary>
		/// The Parent property.<br/>
		/// Method which should always returning the parent so using groupcache should alway return flagcache.
		/// </summary>
		public override WindowCacheObject Parent {
			get {
				WindowCacheObject oRet;
				oRet = oFlagCache;
				return oRet;
			}
		}
		public virtual GroupElementCache NewGroupElement() {
			return (GroupElementCache) this.NewChild(); 
		}
		public override WindowCacheObject NewChild() {
			WindowCacheObject oReturn;
			GroupElementCache oElement;
			uint i,nLen,nMax=0;

			// The element is added before the scan, then numbered one past the highest Position
			// found: positions 1, 2 and 5 give 6.
			oElement = new GroupElementCache(this, "", "", "", 0, "element", 0) { IsNew = true };
			AAdd(aElements,oElement);

			nLen = ALen(aElements);
			nMax = 0;
			for (i = 1; i <= nLen; i++)
			{
				GroupElementCache x = (GroupElementCache) __Usual.ToObject(aElements.__GetElement((int) i - 1));
				nMax = (uint) Math.Max(nMax,x.Position);
			}
			oElement.Position = (int) (nMax + (uint) 1);
			oReturn = oElement;
			return oReturn;
		}
		/// <summary>
		/// The No property.<br/>
		/// Overrides parent property to give back an unique key so that when added to a collection there is no conflict.
		/// </summary>
		public override string No {
			get {
				string cRet;
                // The key is the flag number followed by the group number: flag "3" and group "12"
                // give "312".
                cRet = oFlagCache.FlagNo + cGroupNo;
                return cRet;
			}
		}
		public virtual int PosColumn {
			get {
				int nRet;
				nRet = nPosColumn;
				return nRet;
			}
			set {
				// A real change marks the group changed and sets MustSort on the owning flag,
				// whose column layout depends on this value.
				if (value != nPosColumn)
				{
					lHasChanged = true;
					this.Flag.MustSort = true;
					nPosColumn = value;
				}
			}
		}
		public virtual int PosRow {
			get {
				int nRet;
				nRet = nPosRow;
				return nRet;
			}
			set {
				// Same as PosColumn: only a different row marks the group changed and sets
				// MustSort on the owning flag.
				if (value != nPosRow)
				{
					lHasChanged = true;
					this.Flag.MustSort = true;
					nPosRow = value;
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
			uint nAt;
			// AScan returns a 1-based index or 0; only the first match is removed, and ADel plus
			// ASize close the gap and shorten the array by one.
			if ((nAt = AScan(aElements, oChild)) > 0)
			{
				ADel(aElements,nAt);
				ASize(aElements,ALen(aElements)-1);
			}
		}
		public override void SetNewParent(WindowCacheObject oNewParent, DynamicCacheManager oManager, Project oProject) {
			SQLQuery oSQLQuery;
			FlagCache oFlag;
			int nCount;
			string cNewFlag="", cNewGroupNo="",cOldFlagNo="", cOldGroupNo="";
			uint i,nLena,nLene,j;
			GroupElementCache oCache;
			FieldCache oField;
			
			oFlag = (FlagCache)oNewParent;
			cNewFlag = oFlag.FlagNo;
			// Checks whether the target flag already has a relation row with this group's number;
			// any failed query is closed and the method returns with the cache untouched.
			oSQLQuery = new SQLQuery(oProject.Connection,"SELECT * FROM "+oManager.GroupRelation+" WHERE flag_no=? AND group_no=?",new __Array(new __Usual[] {cNewFlag,cGroupNo}),false);
			if (!(oSQLQuery.Success))
			{
				oSQLQuery.Close();
				return;
			}
			nCount = oSQLQuery.RowCount;
			oSQLQuery.Close();
			if (nCount > 0) // We found allready an exsisting combination
			{
				// On a clash the new number is one above the highest group_no under the target
				// flag, read as an integer, or 10 when that maximum is null: existing 10 and 12
				// give "13".
				oSQLQuery = new SQLQuery(oProject.Connection,"SELECT COALESCE(MAX(group_no::integer)+1,10)::text AS group_no FROM "+oManager.GroupRelation+" WHERE flag_no=?",new __Array(new __Usual[] {cNewFlag}),false);
				if (!(oSQLQuery.Success))
				{
					oSQLQuery.Close();
					return;
				}
				cNewGroupNo = (string) oSQLQuery.FieldGetByName("group_no");
				oSQLQuery.Close();
			}
			else
			{
				cNewGroupNo = cGroupNo;
			}
			// The old ids are captured before the fields are overwritten, because both the UPDATE
			// and the field notifications need them.
			cOldFlagNo = oFlagCache.FlagNo;
			cOldGroupNo = cGroupNo;
			oSQLQuery = new SQLQuery(oProject.Connection,"UPDATE "+oManager.GroupRelation+" SET flag_no=?, group_no=? WHERE flag_no=? AND group_no=?",new __Array(new __Usual[] {cNewFlag,cNewGroupNo,cOldFlagNo,cOldGroupNo}),false);
			if (!(oSQLQuery.Success))
			{
				oSQLQuery.Close();
				return;
			}
			oSQLQuery.Close();
			// Memory changes only after the UPDATE succeeded, so a database failure leaves the
			// group number and owner as they were.
			cGroupNo = cNewGroupNo;
			oFlagCache = (FlagCache) oNewParent;
			nLena = ALen(aElements);
			for (i = 1; i <= nLena; i++)
			{
				oCache = (GroupElementCache) __Usual.ToObject(aElements.__GetElement((int) i - 1));
				nLene = ALen(oCache.Fields);
				for (j = 1; j <= nLene; j++)
				{
					oField = (FieldCache) __Usual.ToObject(oCache.Fields.__GetElement((int) j - 1));
					// Each field of each element receives the previous flag and group numbers
					// together with its element number.
					oField.NotifyIdToChanged(cOldFlagNo,cOldGroupNo,oCache.GroupElementNo,oManager);
				}
			}
		}
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void SortChildren(params __Usual[] a) {
			uint i;
			// Elements are reordered only when lMustSort is set, but each element is asked to sort
			// its own children every time.
			if (lMustSort)
			{
				SortCacheObjectsArray(aElements);
				lMustSort = false;
			}
			for (i = 1; i <= ALen(aElements); i++)
				((WindowCacheObject) __Usual.ToObject(aElements.__GetElement((int) i - 1))).SortChildren();
		}
		#endregion
	}
}
