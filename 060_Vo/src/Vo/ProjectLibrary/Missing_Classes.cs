/*
 * Lets the user pick which group elements belong to a view type, and steps through database
 * records from a list window. DynamicViewFilterSelectionWindow shows cached group elements in a
 * left tree. It moves those that a DynamicCacheFilter includes for the chosen type into the right
 * tree. SaveType writes the right tree back to the view table and then rebuilds the filter.
 * DataWindowDynamicNextPrevContainer passes control and menu events to a next/previous container,
 * which its ListWindow setter picks. The two container classes move the list view's selection to
 * the row at nListIndex and send that row's DBRecord to the owning window's FillDataSavingFirst.
 */
using System;
using System.Data;
using Vulcan;
using Vulcan.VO;
using Domain.DynGui;
using Library;
using Vo.Library;
using Torvoza.Galtenix.ProjectLibrary;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace Vo.ProjectLibrary{
	public class DynamicViewFilterSelectionWindow : DynamicGUIElemsTreeSelectionWindow{
		/// <summary>
		/// VO's Init(oOwner, oProject, oCache, cViewTable, cTypeTable), as the view filter admin window makes it:
		/// the window cache's group elements on the left (oFieldTree), those the filter over cViewTable holds
		/// for the chosen type on the right; empty and disabled until a type is chosen (UserViewTypeChanged).
		/// </summary>
		public DynamicViewFilterSelectionWindow(params Vulcan.__Usual[] args) : base(args) {
			this.cViewTable = (string)args[3];
			this.cTypeTable = (string)args[4];
			this.oFilter = new DynamicCacheFilter(this.oProject, this.cViewTable);
			// Each tree gets half the window width minus a 20-pixel gap; for example, a width of
			// 600 gives nW = 300 and a left tree 280 wide at the origin.
			int nW = (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Size), "Width") / (__Usual)2);
			int nH = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Size), "Height");
			this.oFieldTree = new GroupElementTreeWindow(this, this.oProject, new Point(0, 0), new Dimension(nW - 20, nH), (WindowCache)__Usual.ToObject(args[2]));
			this.oFieldTree.BuildTreeView();
			this.oFieldTree.Show();
		}

		/// <summary>
		/// Holds the saved rows of cViewTable for the current type; both SaveType and
		/// UserViewTypeChanged use Include to ask whether a group element is already stored.
		/// </summary>
		protected DynamicCacheFilter oFilter;
		private IViewFilterManager oViewFilterManager;
		protected string cViewTable;
		protected string cTypeTable;
		
		public virtual void SaveType(string cViewType){
			string cWhere;
			String cInsert;
			__Array arViewItems;
			uint i;
			uint uiLastIndex;
			TreeViewItem oTreeViewItem;
			__Usual oValue;
			GroupElementCache GroupElement;
			SQLQuery oQuery;
			Boolean lAdded;
			cWhere = "";
			cInsert = "";
			if(VulcanRTFuncs.Functions.Empty((__Usual)cViewType)){
				global::Library.Functions.DebugOutput((__Usual)("ERROR empty type - not saving"));
				return;
			}
			// The DELETE removes every row of this type except the ones the loop excludes below:
			// elements still in the right tree that the filter already holds.
			cWhere = "DELETE FROM "+cViewTable+" WHERE type =? ";
			__Array arParams = new __Array((__Usual)(cViewType));
			cInsert = "INSERT INTO "+cViewTable+" (flag_no, group_no, group_element_no, type) VALUES ";
			__Array arParamsIns = new __Array(new __Usual[0]);
			lAdded = false;
			arViewItems = global::Library.Functions.TreeView_AsArray(this.oSelectedTree.TreeView);
			uiLastIndex = VulcanRTFuncs.Functions.ALen(arViewItems);
			// The loop index runs from 1 to the array length, and the element is read at i-1, the
			// zero-based position.
			for(i=1;i<=uiLastIndex;i++){
				oTreeViewItem = (TreeViewItem)__Usual.ToObject(arViewItems.__GetElement((int)i-1));
				oValue = oTreeViewItem.Value;
				if(VulcanRTFuncs.Functions.IsInstanceOfUsual(oValue,"GROUPELEMENTCACHE")){
					GroupElement = (GroupElementCache)__Usual.ToObject(oValue);
					// Already stored: keep the row by adding an exclusion to the DELETE. Not yet
					// stored: add a row to the INSERT. For example, if the filter holds A and B
					// and the right tree holds B and C, A is deleted, B is kept and C is inserted.
					if(this.oFilter.Include(GroupElement)){
						// Each exclusion adds three placeholders, matched by the flag, group and
						// element numbers appended to the parameters.
						cWhere += " AND NOT(flag_no = ? AND group_no = ? AND group_element_no = ?)";
						global::Library.Functions.AAppend(arParams,
							new __Array(
								(__Usual)(GroupElement.Group.Flag.FlagNo),
								(__Usual)(GroupElement.Group.GroupNo),
								(__Usual)(GroupElement.GroupElementNo)));
					} else {
						// lAdded puts a comma before each row after the first, and it later
						// decides whether the INSERT runs at all.
						if(lAdded){
							cInsert += ", ";
						} else {
							lAdded = true;
						}
						cInsert += "(?,?,?,?)";
						global::Library.Functions.AAppend(arParamsIns,
							new __Array(
								(__Usual)(GroupElement.Group.Flag.FlagNo),
								(__Usual)(GroupElement.Group.GroupNo),
								(__Usual)(GroupElement.GroupElementNo),
								(__Usual)(cViewType)));
					}
				}
			}
			// If the DELETE fails, the method returns before inserting, so the filter is not
			// rebuilt and lHasChanged is not cleared.
			oQuery = new SQLQuery(this.oProject.Connection,cWhere,arParams,(__Usual)false);
			if(!oQuery.Success){
				oQuery.Close();
				return;
			}
			
			oQuery.Close();
			// The INSERT is skipped when every element in the right tree was already stored; then
			// only the DELETE changes the table.
			if(lAdded){
				oQuery = new SQLQuery(this.oProject.Connection,cInsert,arParamsIns,(__Usual)false);
				if(!oQuery.Success){
					oQuery.Close();
					return;
				}
				oQuery.Close();
			}
			// The filter is reloaded only after both statements succeed, so the managers notified
			// next see the new rows.
			this.oFilter.RebuildFilter();
			this.lHasChanged = false;
			if(this.oViewFilterManager != null){
				this.oViewFilterManager.NotifyViewFilterChanged(this.oFilter);
			}
			return;
		}
		
		
		
		// Properties
		public virtual IViewFilterManager ViewFilterManager{
			set{
				this.oViewFilterManager = value;
			}
		}
		
		
		
		// Methods
		public override __Usual Disable(params __Usual[] p) {
			base.Disable();
			// Besides the base call, this disables both tree views, so no elements can be moved
			// while no type is chosen.
			this.oFieldTree.TreeView.Disable();
			this.oSelectedTree.TreeView.Disable();
			return __Usual._NIL; 
		}
		
		
		public override __Usual Enable(params __Usual[] p) {
			base.Enable();
			this.oFieldTree.TreeView.Enable();
			this.oSelectedTree.TreeView.Enable();
			return __Usual._NIL; 
		}


		public override __Usual Resize(params __Usual[] p) {
			__Usual oRE = default(__Usual);
			if(p != null && p.Length > 0) {
				oRE = p[0];
			}
			base.Resize(oRE); 
			int canLayOut;
			// The layout runs only when the new width is over 40 and both trees exist; otherwise
			// only the base resize applies.
			if((VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Width") > (__Usual)40)) {
				if(this.oFieldTree != null) {
					canLayOut = this.oSelectedTree != null ? 1 : 0;
				} else {
					canLayOut = 0;
				}
			} else {
				canLayOut = 0;
			}
			if(canLayOut != 0) {
				// For example, width 600 and height 400 give halfWidth 300. The left tree is 280
				// by 400 at the origin. The four buttons sit at x 285 and y 360, 330, 300 and 270.
				// The right tree is 280 wide at x 320.
				int halfWidth = (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Width") / (__Usual)2);
				this.oFieldTree.Size = (__Usual)new Dimension((__Usual)(halfWidth - 20), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Height"));
				this.oFieldTree.Origin = (__Usual)new Point((__Usual)0, (__Usual)0);
				int buttonX = halfWidth - 15;
				this.oPB1.Origin = (__Usual)new Point((__Usual)buttonX, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Height") - (__Usual)40 - (__Usual)0);
				this.oPB2.Origin = (__Usual)new Point((__Usual)buttonX, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Height") - (__Usual)40 - (__Usual)30);
				this.oPB3.Origin = (__Usual)new Point((__Usual)buttonX, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Height") - (__Usual)40 - (__Usual)60);
				this.oPB4.Origin = (__Usual)new Point((__Usual)buttonX, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Height") - (__Usual)40 - (__Usual)90);
				this.oSelectedTree.Size = (__Usual)new Dimension((__Usual)(halfWidth - 20), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oRE), "Height"));
				this.oSelectedTree.Origin = (__Usual)new Point((__Usual)(halfWidth + 20), (__Usual)0);
			}
			return __Usual._NIL; 
		}


		public virtual void SaveCurrentType(params __Usual[] p) {
			// Saves under the type last set on the filter by UserViewTypeChanged; SaveType does
			// nothing when that type is empty.
			SaveType(this.oFilter.ViewType); 
		}

		
		public virtual void UserViewTypeChanged(string cViewType){
			this.RemoveAll();
			if(VulcanRTFuncs.Functions.Empty((__Usual)cViewType)) {
				// An empty type leaves the window disabled, so no elements can be moved until a
				// real type is chosen.
				this.Disable();
				this.lHasChanged = false;
			} else {
				this.Enable();
				// The filter must switch type before the loop, because Include answers for the
				// filter's current type.
				this.oFilter.SetViewType(cViewType);
				uint i;
				uint uiLastIndex;
				__Array arViewItems = global::Library.Functions.TreeView_AsArray(this.oFieldTree.TreeView);
				uiLastIndex = VulcanRTFuncs.Functions.ALen(arViewItems);
				for(i = 1;i <= uiLastIndex;i++) {
					TreeViewItem oTreeViewItem = (TreeViewItem)__Usual.ToObject(arViewItems.__GetElement((int)i-1));
					if(VulcanRTFuncs.Functions.IsInstanceOfUsual(oTreeViewItem.Value,"GROUPELEMENTCACHE")) {
						GroupElementCache GroupElement = (GroupElementCache)__Usual.ToObject(oTreeViewItem.Value);
						if(this.oFilter.Include(GroupElement)) {
							// Moves each left-tree element that is stored for the new type into
							// the right tree.
							this.AddRemove(oTreeViewItem,this.oFieldTree,this.oSelectedTree);
						}
					}
				}//end for
				// Cleared after the moves, so the state just loaded counts as unchanged.
				this.lHasChanged = false;
			}
		}
	}
	public class DataWindowDynamicNextPrevContainer : DataWindow{
		public DataWindowDynamicNextPrevContainer(params Vulcan.__Usual[] args) : base(args) { }

		protected NextPrevContainer oContainer;
		protected Project oProject;
		
		
		public virtual Boolean CheckListItemDesc(ListItemDesc oLID){
			// Always passes 0 to IncludeItem.
			return oLID.IncludeItem(0);
		}
		
		
		// Properties
		public virtual Project Project{
			get{
				return this.oProject;
			}
		}
		
		
		
		public virtual Vo.Library.ListWindowCommon ListWindow{
			set{
				// Each set makes a new container: a DBRecordNextPrevContainer for a
				// DBRECORDLISTWINDOW, otherwise a plain NextPrevContainer.
				if(VulcanRTFuncs.Functions.IsInstanceOf(value,"DBRECORDLISTWINDOW")) {
					this.oContainer = new DBRecordNextPrevContainer(this);
				} else {
					this.oContainer = new NextPrevContainer(this);
				}
				this.oContainer.ListWindow = value;
			}
			get{
				// Returns null until a list window has been set.
				return this.oContainer != null ? this.oContainer.ListWindow : null;
			}
		}
		// Methods
		
		
		
		public override __Usual ControlNotify(params __Usual[] p) {
			__Usual oEvent = default(__Usual);
			if(p != null && p.Length > 0) {
				oEvent = p[0];
			}
			// The base handler runs first; the container sees the event afterwards, and only if a
			// list window has been set.
			base.ControlNotify(oEvent); 
			if(this.oContainer != null) {
				this.oContainer.ControlNotify((ControlNotifyEvent)__Usual.ToObject(oEvent));
			}
			return __Usual._NIL; 
		}
		
		
		public virtual __Usual FillDataSavingFirst(params __Usual[] p) {
			__Usual nItemID = default(__Usual);
			if(p != null && p.Length > 0) {
				nItemID = p[0];
			}
			// This base version only prints an error and returns false.
			VulcanRTFuncs.Functions.QOut((__Usual)"ERROR: FillDataSavingFirst must be subclassed by all classes inheriting ChildAppWindowNextPrevContainer");
			return (__Usual)(false); 
		}
		
		
		public virtual void DeleteViewWindowPointer(params __Usual[] p) {
			// Uses oContainer without a null check, so ListWindow must have been set before this
			// is called.
			this.oContainer.ListWindow = null;
			this.DisableEnableToolBarItems();
		}
		
		
		public virtual void DisableEnableToolBarItems(params __Usual[] p) {
			if(this.oContainer != null) {
				this.oContainer.DisableEnableToolBarItems();
			}
		}
		
		
		public virtual void EnableAccelerators(params __Usual[] p) {
			this.Accelerator = (global::Vulcan.VO.Accelerator)__Usual.ToObject((__Usual)new _Accelerator((__Usual)(8)));
		}
		
		
		public override __Usual MenuCommand(params __Usual[] p) {
			__Usual oEvent = default(__Usual);
			if(p != null && p.Length > 0) {
				oEvent = p[0];
			}
			base.MenuCommand(oEvent); 
			// Only non-empty events reach the container.
			if(!VulcanRTFuncs.Functions.Empty(oEvent)) {
				if(this.oContainer != null) {
					this.oContainer.MenuCommand(oEvent);
				}
			}
			return __Usual._NIL; 
		}
	}
	public class DBRecord2NextPrevContainer : NextPrevContainer{
		public DBRecord2NextPrevContainer(params Vulcan.__Usual[] args) : base(args) { }
		public override void NextItem() {
			// Returns before the wait cursor is shown, so no cursor has to be restored on this
			// path.
			if(this.oListWindow == null) {
				return;
			}
			global::Library.Functions.ShowWaitCursor();
			ListView lv = this.oListWindow.ListView;
			// The cast requires the list window to be a DBRecordListWindow2, whose GetDBRecord
			// turns the row into a record.
			DBRecordListWindow2 _DBRecordListWindow2 = (DBRecordListWindow2)this.oListWindow;
			__Usual[] pars = new __Usual[1];
			// nListIndex is read but not changed here, so it must already point at the row to
			// show.
			pars[0] = (__Usual)this.nListIndex;
			ListViewItem lvi = (ListViewItem)__Usual.ToObject(lv.GetItemAttributes(pars));
			if(lvi == null) {
				new ErrorBox(__Usual._NIL,(__Usual)"Error when fetching next element").Show();
				global::Library.Functions.ShowNormalCursor();
				return;
			}
			DBRecord dbr = _DBRecordListWindow2.GetDBRecord(lvi);
			if(dbr == null) {
				global::Library.Functions.ShowNormalCursor();
				return;
			}
			// The old row is deselected and written back before the new row is selected, so the
			// list view ends with only the target row selected and focused.
			ListViewItem lviOldSelected = (ListViewItem)__Usual.ToObject(lv.GetSelectedItem());
			if(lviOldSelected != null) {
				lviOldSelected.Selected = (__Usual)false;
				lviOldSelected.Focused = (__Usual)false;
				__Usual[] parsOldSelected = new __Usual[1];
				parsOldSelected[0] = lviOldSelected;
				lv.SetItemAttributes(parsOldSelected);
			}
			lvi.Selected = (__Usual)true;
			lvi.Focused = (__Usual)true;
			__Usual[] parsNewSelected = new __Usual[1];
			parsNewSelected[0] = lvi;
			lv.SetItemAttributes(parsNewSelected);
			// Hands the record to the owning window's FillDataSavingFirst, which is sent by symbol
			// so any window that has the method can receive it.
			VulcanRTFuncs.Functions.Send(this.oWin,(__Usual)new __Symbol("FILLDATASAVINGFIRST"),__Usual.op_Implicit(dbr));
			global::Library.Functions.ShowNormalCursor();
		}
	}
	public class DBRecordNextPrevContainer : NextPrevContainer{
		public DBRecordNextPrevContainer(params Vulcan.__Usual[] args) : base(args) { }
		// Methods
		
		
		public virtual __Usual FillDataSavingFirst(params __Usual[] p) {
			__Usual oItem = default(__Usual);
			if(p != null && p.Length > 0) {
				oItem = p[0];
			}
			// Ignores its argument and returns NIL.
			return __Usual._NIL; 
		}
		
		public override void NextItem() {
			DBRecord dbr=null;
			// The wait cursor is shown before the null check, so every early return restores the
			// normal cursor.
			global::Library.Functions.ShowWaitCursor();
			if(this.oListWindow == null) {
				global::Library.Functions.ShowNormalCursor();
				return;
			}
			ListView lv = this.oListWindow.ListView;
			ListViewItem lvi;
			lvi = (ListViewItem)__Usual.ToObject(lv.GetItemAttributes((__Usual)this.nListIndex));
			if(lvi == null) {
				new ErrorBox(__Usual._NIL,(__Usual)"Error when fetching next element").Show();
				global::Library.Functions.ShowNormalCursor();
				return;
			} else {
				// The row's ITEM value must be a DBRecordListItemDesc; its Item is the record
				// passed on below.
				dbr = ((DBRecordListItemDesc)__Usual.ToObject(lvi.GetValue((__Usual)new __Symbol("ITEM")))).Item;
			}
			if(dbr == null) {
				global::Library.Functions.ShowNormalCursor();
				return;
			}
			ListViewItem lviOldSelected = (ListViewItem)__Usual.ToObject(lv.GetSelectedItem());
			if(lviOldSelected != null) {
				lviOldSelected.Selected = (__Usual)false;
				lviOldSelected.Focused = (__Usual)false;
				__Usual[] parsOldSelected = new __Usual[1];
				parsOldSelected[0] = lviOldSelected;
				lv.SetItemAttributes(parsOldSelected);
			}
			lvi.Selected = (__Usual)true;
			lvi.Focused = (__Usual)true;
			__Usual[] parsNewSelected = new __Usual[1];
			parsNewSelected[0] = lvi;
			lv.SetItemAttributes(parsNewSelected);
			VulcanRTFuncs.Functions.Send(this.oWin,(__Usual)new __Symbol("FILLDATASAVINGFIRST"),__Usual.op_Implicit(dbr));
			global::Library.Functions.ShowNormalCursor();
		}
	}
}
