/*
 * Edits a cached window layout in a split window: pane 1 holds a tree of window, flags, groups,
 * group elements and fields, pane 2 the property window for the selected node, and pane 3 a
 * preview of a flag. RefreshTreeView rebuilds both the tree and aObjects from the cache. Each tree
 * item's name symbol is its 1-based position in aObjects, and every handler uses that index to map
 * the selected item back to its cache object. Add, copy, paste, delete, move and drag-and-drop
 * change the cache objects and rebuild the tree. Because the rebuild renumbers every item,
 * handlers find the changed object again with AScan and select it by its new position. Closing
 * offers to save pending changes and then invalidates the manager's cache.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Domain.DynGui;
using Torvoza.Galtenix.Library;
using VulcanVOWin32APILibrary;
using Functions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary {
	#pragma warning disable 219

	/// <summary>
	/// Serves as a legacy dialog through GetHandle, GetCaption, Focus and DialogClosingEvent;
	/// everything else works on the tree and panes that Init sets up.
	/// </summary>
	public class DynamicTabWindowEditor : FixedSplitWindow, Desktop.Common.Dialogs.Legacy.IVulcanDialog {
		/// <summary>
		/// Item where a left-button drag started. TreeViewItemDrag sets it only for flag, group,
		/// element or field nodes, and sets it to null for any other left-button drag.
		/// </summary>
		protected TreeViewItem oTVItemDrag;
		/// <summary>
		/// Item under the pointer during a drag, kept only while MouseDrag judges the drop allowed.
		/// MouseButtonUp does nothing unless this item, oTVItemDrag and the drop highlight are all
		/// set.
		/// </summary>
		protected TreeViewItem oTVItemDrop;
		protected Boolean lDragging;
		protected unsafe void *hImageList;
		protected Explorer_TreeView oTreeView;
		protected TabEditorWindowNew oFlagWindow;
		protected TabEditorWindowNew oGroupWindow;
		protected TabEditorWindowNew oGroupElementWindow;
		protected TabEditorWindowNew oWelcomeWindow;
		/// <summary>
		/// Property window shown in pane 2 for the selected node; SetCurrentWindow chooses it, and
		/// it is sent SAVE before the selection moves.
		/// </summary>
		protected Window oCurrentWindow;
		/// <summary>
		/// Width and height from which Init sizes the window and its three panes.
		/// </summary>
		protected int nX;
		protected int nY;
		protected Window oPreviewWindow;
		protected FieldPropDrawer oFieldPropDrawer;
		protected TabEditorWindowNew olFieldWindow;
		protected TabEditorWindowNew osdFieldWindow;
		protected TabEditorWindowNew oNFieldWindow;
		protected TabEditorWindowNew oDFieldWindow;
		protected TabEditorWindowNew oCFieldWindow;
		protected TabEditorWindowNew oRFieldWindow;
		protected TabEditorWindowNew oBFieldWindow;
		protected TabEditorWindowNew oPFieldWindow;
		protected Domain.DynGui.WindowCache oWindowCache;
		protected Desktop.Common.DynGui.Manager.DynamicCacheManager oCacheManager;
		protected Torvoza.Galtenix.Classes.Project oProject;
		/// <summary>
		/// Cache objects in tree order, rebuilt by RefreshTreeView. A tree item's name symbol is
		/// the text of its 1-based position here, so symbol "5" maps to aObjects[4]; positions hold
		/// only until the next rebuild.
		/// </summary>
		protected __Array aObjects;
		/// <summary>
		/// Copy source set by Copy and read by Paste. Paste never clears it, so one copy can be
		/// pasted several times.
		/// </summary>
		protected Domain.DynGui.DynDataCache oCopyFromElement;

		private Domain.DynGui.EnableDisableManager oEnableDisableManager;
		private EventHandler<Int32> eDialogClosingEvent;

		/// <summary>
		/// Asks the manager for the cache of the project's VOAppData. The fields are set before
		/// Init because Init builds the tree from oWindowCache and uses oProject and oCacheManager.
		/// </summary>
		public DynamicTabWindowEditor(IntPtr oOwner, Torvoza.Galtenix.Classes.Project oProject, Desktop.Common.DynGui.Manager.DynamicCacheManager oCacheManager)
			: base(oOwner, true, true, 1) {
			this.oProject = oProject;
			this.oCacheManager = oCacheManager;
			this.oWindowCache = oCacheManager.GetCache(oProject.VOAppData);
			this.oEnableDisableManager = this.oCacheManager.EnableDisableManager;
			this.Init();
		}

		/// <summary>
		/// Same as the other constructor, but edits the cache passed in instead of asking the
		/// manager for one.
		/// </summary>
		public DynamicTabWindowEditor(IntPtr oOwner, Torvoza.Galtenix.Classes.Project oProject, Desktop.Common.DynGui.Manager.DynamicCacheManager oCacheManager, Domain.DynGui.WindowCache oWindowCache) 
			: base(oOwner, true, true, 1) {
			this.oProject = oProject;
			this.oCacheManager = oCacheManager;
			this.oWindowCache = oWindowCache;
			this.oEnableDisableManager = this.oCacheManager.EnableDisableManager;
			this.Init();
		}

		public virtual Desktop.Common.DynGui.Manager.DynamicCacheManager CacheManager {
			get {
				return this.oCacheManager;
			}
		}

		/// <summary>
		/// Only remembers the selected node as the paste source; nothing is duplicated until Paste
		/// runs.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void Copy(params __Usual[] a) {
			this.oCopyFromElement = this.GetSelectedObject ();
		}

		/// <summary>
		/// Returns the native window handle as an IntPtr for the dialog interface.
		/// </summary>
		public override unsafe IntPtr GetHandle() {
			IntPtr gethandleRet = default(IntPtr);
			gethandleRet = (IntPtr)this.Handle();
			return gethandleRet;
		}

		public override EventHandler<Int32> DialogClosingEvent {
			get {
				EventHandler<Int32> getdialogclosingeventRet = default(EventHandler<Int32>);
				getdialogclosingeventRet = this.eDialogClosingEvent;
				return getdialogclosingeventRet;
			}
			set {
				this.eDialogClosingEvent = value;
			}
		}

		/// <summary>
		/// The pane is saved into the cache before the change check, so its unsaved edits count as
		/// changes. The base result is taken first but only returned at the end.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual QueryClose(params __Usual[] a) {
			__Usual oE = default(__Usual);
			if (a != null && a.Length > 0) {
				oE = a[0];
			}
			Boolean lClose = default(Boolean);
			Int32 nRet = default(Int32);
			lClose = (Boolean) base.QueryClose(oE);
			this.Save ();
			if(this.oCacheManager.HasAnyChildrenChanged(oWindowCache)) {
				nRet = global::Library.Functions.YesNoCancelBox(Languages.Language.GetLang( "LANG_DATA_CHANGED_CAPTION" ), Languages.Language.GetLang( "LANG_DATA_CHANGED_DESC" ), this);
				// A result of 1 stores everything through TabEditorSaveCache, and 3 keeps the
				// window open by returning false. Any other result closes without saving.
				if(nRet == 1) {
					this.TabEditorSaveCache ();
				}
				else if(nRet == 3) {
					return false;
				}
			}
			// Reached on every path except cancel, so the manager drops this app data's cache
			// whether the changes were saved or discarded.
			this.oCacheManager.InvalidateCache(oProject.VOAppData);
			return lClose;
		}

		public override void Focus() {
			SetFocus();
		}

		public override String GetCaption() {
			String getcaptionRet = default(String);
			getcaptionRet = (String)this.Caption;
			return getcaptionRet;
		}

		/// <summary>
		/// Moves the selected node one place among its siblings through MoveChildBefore. Example
		/// with siblings A, B, C: moving A down inserts it before C, giving B, A, C. Moving B down
		/// finds no sibling after C and gives A, C, B. Moving up inserts before the previous
		/// sibling, and the first or last node does not move.
		/// </summary>
		public virtual void _DoMoveSelectedItem(Boolean lUp) {
			TreeViewItem oTVItemSelected = default(TreeViewItem);
			DynDataCache oData = default(DynDataCache);
			TreeViewItem oTVItemNext = default(TreeViewItem);
			DynDataCache oDataNext = default(DynDataCache);
			oTVItemSelected = (TreeViewItem)this.oTreeView.GetSelectedItem();
			if(Functions.Empty(oTVItemSelected)) {
				return;
			}
			if(lUp) {
				oTVItemNext = (TreeViewItem)oTVItemSelected.PreviousSibling;
				if(Functions.Empty(oTVItemNext)) {
					return;
				}
			}
			else {
				oTVItemNext = (TreeViewItem)oTVItemSelected.NextSibling;
				if(Functions.Empty(oTVItemNext)) {
					return;
				}
				// MoveChildBefore inserts before its target, so moving down means inserting before
				// the sibling two places ahead.
				oTVItemNext = (TreeViewItem)oTVItemNext.NextSibling;
			}
			oData = (DynDataCache)__Usual.ToObject(this.aObjects[(int) (Functions.Val(Functions.Symbol2String(oTVItemSelected.NameSym)) - 1)]);
			if(Functions.Empty(oTVItemNext)) {
				// With no sibling two ahead the target is null, which puts the node at the end of
				// its parent's children, as the drop handler's comment also relies on.
				oDataNext = null;
			}
			else {
				oDataNext = (DynDataCache)__Usual.ToObject(this.aObjects[(int) (Functions.Val(Functions.Symbol2String(oTVItemNext.NameSym)) - 1)]);
			}
			if(Functions.Empty(__Usual.op_Implicit(oData))) {
				return;
			}
			oData.Parent.MoveChildBefore(oData, oDataNext);
			// The move changes the cache only in memory; no save is made here. The rebuild
			// renumbers the items, so the moved object is found again by AScan and its position
			// turned into the symbol to select.
			this.RefreshTreeView();
			uint nScan = Functions.AScan(this.aObjects, __Usual.op_Implicit(oData));
			oTreeView.SelectItem(Functions.String2Symbol(Functions.AsString(nScan)));
			oTreeView.EnsureVisible(Functions.String2Symbol(Functions.AsString(nScan)));
		}

		/// <summary>
		/// Updates only the selected node's value, text and icon from its cache object, without
		/// rebuilding the tree.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void RefreshCurrentItem(params __Usual[] a) {
			this.RefreshTreeViewItem((TreeViewItem)this.oTreeView.GetSelectedItem());
		}

		/// <summary>
		/// Adds an element to the selected group with three fields: a check box, a percentage
		/// numeric field (default 100) that the check box enables, and a read-only numeric field
		/// with two decimals. Only a group can take it.
		/// </summary>
		public virtual void AddSurfaceTreatmentGE() {
			DynDataCache oDataCache = default(DynDataCache);
			GroupCache oGroup = default(GroupCache);
			GroupElementCache oGroupEl = default(GroupElementCache);
			FieldCache oFieldCache = default(FieldCache);
			uint nScan = default(UInt32);
			FieldCache oFieldArea = default(FieldCache);
			// An empty selection returns quietly; a selection that is not a group shows an error
			// box instead.
			oDataCache = this.GetSelectedObject();
			if(Functions.Empty(__Usual.op_Implicit(oDataCache))) {
				return;
			}
			if(!Functions.IsInstanceOf(oDataCache, "GROUPCACHE")) {
				global::Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), "Must be added to a group", this);
				return;
			}
			oGroup = (GroupCache)oDataCache;
			oGroupEl = oGroup.CreateGroupElement();
			// Every new child goes through ConfigureNewChild right after it is created and before
			// its properties are set here, so the values set below override anything the hook set.
			this.ConfigureNewChild(oGroupEl);
			oGroupEl.Template = "element";
			oGroupEl.Label = "undefined";
			oFieldCache = oGroupEl.CreateField();
			this.ConfigureNewChild(oFieldCache);
			oFieldCache.Position = 1;
			oFieldCache.Type = Infrastructure.FieldDataType.Logic;
			FieldCache oFieldCheck = oFieldCache;
			oFieldArea = oGroupEl.CreateField();
			this.ConfigureNewChild(oFieldArea);
			oFieldArea.Position = 2;
			oFieldArea.Label = "%";
			oFieldArea.Type = Infrastructure.FieldDataType.Numeric;
			oFieldArea.GuiText = "{3,0}";
			oFieldArea.LabelShow = 2;
			oFieldArea.DefaultNumber = 100;
			oFieldCache = oGroupEl.CreateField();
			this.ConfigureNewChild(oFieldCache);
			oFieldCache.Position = 3;
			oFieldCache.Label = "m2";
			oFieldCache.Type = Infrastructure.FieldDataType.Numeric;
			oFieldCache.GuiText = "{6,2}";
			oFieldCache.LabelShow = 2;
			oFieldCache.ReadOnly = true;
			// Saved before the link key is read, so FieldNo, GroupElementNo and GroupNo are taken
			// as they stand after this save. The second save stores the key.
			this.TabEditorSaveCache();
			// The link key is the field, element and group number of the check box at position 1.
			// It is assigned to the percentage field.
			oFieldArea.EnabledDisabledBy = new string[] { oFieldCheck.FieldNo, oFieldCheck.GroupElement.GroupElementNo, oFieldCheck.GroupElement.Group.GroupNo };
			this.TabEditorSaveCache();
			// After the rebuild, the new element is scrolled into view and expanded to show its
			// fields, and then its group is selected.
			this.RefreshTreeView();
			nScan = Functions.AScan(this.aObjects, __Usual.op_Implicit(oGroupEl));
			oTreeView.EnsureVisible(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
			oTreeView.Expand(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
			nScan = Functions.AScan(this.aObjects, __Usual.op_Implicit(oGroup));
			oTreeView.SelectItem(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
		}

		/// <summary>
		/// Follows the same flow as AddSurfaceTreatmentGE but creates two fields: a logic field at
		/// position 1 and a text field at position 2. The logic field's key makes it control the
		/// text field, and neither field gets a label.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void AddYesNoCommentGE(params __Usual[] a) {
			DynDataCache oDataCache = default(DynDataCache);
			GroupCache oGroup = default(GroupCache);
			GroupElementCache oGroupEl = default(GroupElementCache);
			FieldCache oFieldCache = default(FieldCache);
			uint nScan = default(UInt32);
			FieldCache oFieldComment = default(FieldCache);
			oDataCache = this.GetSelectedObject();
			if(Functions.Empty(__Usual.op_Implicit(oDataCache))) {
				return;
			}
			if(!Functions.IsInstanceOf(oDataCache, "GROUPCACHE")) {
				global::Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), "Must be added to a group", this);
				return;
			}
			oGroup = (GroupCache)oDataCache;
			oGroupEl = oGroup.CreateGroupElement();
			this.ConfigureNewChild(oGroupEl);
			oGroupEl.Template = "element";
			oGroupEl.Label = "undefined";
			oFieldCache = oGroupEl.CreateField();
			this.ConfigureNewChild(oFieldCache);
			oFieldCache.Position = 1;
			oFieldCache.Type = Infrastructure.FieldDataType.Logic;
			oFieldComment = oGroupEl.CreateField();
			this.ConfigureNewChild(oFieldComment);
			oFieldComment.Position = 2;
			oFieldComment.Type = Infrastructure.FieldDataType.Text;
			// The save comes before the key is read, for the same reason as in
			// AddSurfaceTreatmentGE.
			this.TabEditorSaveCache();
			oFieldComment.EnabledDisabledBy = new string[] { oFieldCache.FieldNo, oFieldCache.GroupElement.GroupElementNo, oFieldCache.GroupElement.Group.GroupNo };
			this.TabEditorSaveCache();
			this.RefreshTreeView();
			nScan = Functions.AScan(this.aObjects, __Usual.op_Implicit(oGroupEl));
			oTreeView.EnsureVisible(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
			oTreeView.Expand(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
			nScan = Functions.AScan(this.aObjects, __Usual.op_Implicit(oGroup));
			oTreeView.SelectItem(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
		}

		/// <summary>
		/// Follows the same flow with three unlabeled fields: a logic field, a numeric field using
		/// "{3,0}" and a text field. The logic field controls both of the others.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void AddYesNoCountCommentGE(params __Usual[] a) {
			DynDataCache oDataCache = default(DynDataCache);
			GroupCache oGroup = default(GroupCache);
			GroupElementCache oGroupEl = default(GroupElementCache);
			FieldCache oFieldCache = default(FieldCache);
			uint nScan = default(UInt32);
			FieldCache oFieldArea = default(FieldCache);
			FieldCache oFieldComment = default(FieldCache);
			oDataCache = this.GetSelectedObject();
			if(Functions.Empty(__Usual.op_Implicit(oDataCache))) {
				return;
			}
			if(!Functions.IsInstanceOf(oDataCache, "GROUPCACHE")) {
				global::Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), "Must be added to a group", this);
				return;
			}
			oGroup = (GroupCache)oDataCache;
			oGroupEl = oGroup.CreateGroupElement();
			this.ConfigureNewChild(oGroupEl);
			oGroupEl.Template = "element";
			oGroupEl.Label = "undefined";
			oFieldCache = oGroupEl.CreateField();
			this.ConfigureNewChild(oFieldCache);
			oFieldCache.Position = 1;
			oFieldCache.Type = Infrastructure.FieldDataType.Logic;
			oFieldArea = oGroupEl.CreateField();
			this.ConfigureNewChild(oFieldArea);
			oFieldArea.Position = 2;
			oFieldArea.Type = Infrastructure.FieldDataType.Numeric;
			oFieldArea.GuiText = "{3,0}";
			oFieldComment = oGroupEl.CreateField();
			this.ConfigureNewChild(oFieldComment);
			oFieldComment.Position = 3;
			oFieldComment.Type = Infrastructure.FieldDataType.Text;
			this.TabEditorSaveCache();
			// Both dependent fields get the same key, built from the logic field's numbers after
			// the first save.
			oFieldArea.EnabledDisabledBy = new string[] { oFieldCache.FieldNo, oFieldCache.GroupElement.GroupElementNo, oFieldCache.GroupElement.Group.GroupNo };
			oFieldComment.EnabledDisabledBy = new string[] { oFieldCache.FieldNo, oFieldCache.GroupElement.GroupElementNo, oFieldCache.GroupElement.Group.GroupNo };
			this.TabEditorSaveCache();
			this.RefreshTreeView();
			nScan = Functions.AScan(this.aObjects, __Usual.op_Implicit(oGroupEl));
			oTreeView.EnsureVisible(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
			oTreeView.Expand(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
			nScan = Functions.AScan(this.aObjects, __Usual.op_Implicit(oGroup));
			oTreeView.SelectItem(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
		}

		/// <summary>
		/// Asks for a count in a one-field dialog (type "I", default "1") and makes that many
		/// copies of the selected node. Nothing happens without a selection or when the dialog does
		/// not return 1.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void CopyMultiple(params __Usual[] a) {
			DynDataCache oData = default(DynDataCache);
			if(!Functions.Empty(__Usual.op_Implicit(oData = this.GetSelectedObject()))) {
				DynamicGUIDialog oDialog = new DynamicGUIDialog(__Usual.op_Implicit(this), 1, Languages.Language.GetLang( "LANG_COPY" ), new __Array(new __Usual[] { Languages.Language.GetLang( "LANG_COUNT" ) }), new __Array(new __Usual[] { "I" }), new __Array(new __Usual[] { "1" }));
				oDialog.Show(3);
				if(oDialog.Result == 1) {
					Int32 nNoCopies = (Int32)oDialog.Values [0];
					// CopyCache receives i + 1, so a count of 3 calls it with 2, 3 and 4. Each
					// copy is saved and the tree rebuilt before the next one. The first empty
					// result stops the loop, and copies made before it stay saved.
					for(Int32 i = 1; i <= nNoCopies; i++) {
						DynDataCache oNew = oData.CopyCache(i + 1, this.oEnableDisableManager);
						if(Functions.Empty(__Usual.op_Implicit(oNew))) {
							break;
						}
						this.TabEditorSaveCache();
						this.RefreshTreeView();
						Int32 nScan = (Int32) Functions.AScan(this.aObjects, __Usual.op_Implicit(oNew));
						oTreeView.EnsureVisible(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
						oTreeView.SelectItem(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
					}
				}
			}
		}

		/// <summary>
		/// Element of the selection: a field gives its group element, an element gives itself, and
		/// the window, a flag, a group or no selection gives null.
		/// </summary>
		public virtual GroupElementCache CurrentElement {
			get {
				GroupElementCache oGroup = default(GroupElementCache);
				FieldCache oField = default(FieldCache);
				TreeViewItem oTVItem = default(TreeViewItem);
				oTVItem = (TreeViewItem)this.oTreeView.GetSelectedItem();
				if(Functions.Empty(oTVItem)) {
					return null;
				}
				Object oObject = this.aObjects[(int) (Functions.Val(Functions.Symbol2String(oTVItem.NameSym)) - 1)];
				if(Functions.IsInstanceOf(oObject, "FIELDCACHE")) {
					oField = (FieldCache)oObject;
					oGroup = oField.GroupElement;
				}
				else if(Functions.IsInstanceOf(oObject, "GROUPELEMENTCACHE")) {
					oGroup = (GroupElementCache)oObject;
				}
				else if(Functions.IsInstanceOf(oObject, "WINDOWCACHE")) {
					return null;
				}
				else {
					return null;
				}
				return oGroup;
			}
		}

		/// <summary>
		/// Rebuilds the tree and aObjects in depth-first order: the window first, then each flag,
		/// its groups column by column, each group's elements and each element's fields. With no
		/// cache loaded it only shows an error box and leaves the tree and aObjects as they were.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual unsafe void RefreshTreeView(params __Usual[] a) {
			if(Functions.Empty(__Usual.op_Implicit(this.oWindowCache))) {
				global::Library.Functions.ErrorMsgBox("No cache", "No cache loaded. Check userrights for loading the cache", this);
			}
			else {
				TreeViewItem oTVItem = default(TreeViewItem);
				__Symbol nSym = default(__Symbol);
				__Symbol nSymFlag = default(__Symbol);
				__Symbol nSymGroup = default(__Symbol);
				__Symbol nSymField = default(__Symbol);
				// Cleared first because each symbol comes from ALen right after its AAdd. The root
				// gets "1", the first flag "2", that flag's first group "3", and so on.
				this.aObjects = new __Array();
				// Tree redraws are held back until LockWindowUpdate(null) after the last item is
				// added.
				VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.oTreeView.Handle());
				this.oTreeView.DeleteAll();
				Functions.AAdd(this.aObjects, __Usual.op_Implicit(this.oWindowCache));
				nSym = Functions.String2Symbol (Functions.AllTrim (Functions.Str (Functions.ALen (this.aObjects))));
				oTVItem = new TreeViewItem(nSym, ((DynDataCache)this.oWindowCache).Label, "0", 0, 0);
				oTVItem.ImageIndex = 99;
				oTVItem.Bold = true;
				this.oTreeView.AddItem(new __Symbol("ROOT"), oTVItem);
				// Deleted flags, groups, elements and fields are left out of both the tree and
				// aObjects, together with everything beneath them, so they can no longer be
				// selected or dragged.
				foreach(FlagCache oFlag in oWindowCache.Flags) {
					if(oFlag.IsDeleted) {
						continue;
					}
					Functions.AAdd(this.aObjects, __Usual.op_Implicit(oFlag));
					nSymFlag = Functions.String2Symbol (Functions.AllTrim (Functions.Str (Functions.ALen (this.aObjects))));
					oTVItem = new TreeViewItem(nSymFlag, oFlag.Name, oFlag.FlagNo);
					oTVItem.Bold = true;
					this.RefreshTreeViewItem(oTVItem);
					this.oTreeView.AddItem(nSym, oTVItem);
					// A flag keeps its groups in columns; the tree puts all of them directly under
					// the flag, in column order.
					foreach(IList<GroupCache> oColumn in oFlag.Columns) {
						foreach(GroupCache oGroup in oColumn) {
							if(oGroup.IsDeleted) {
								continue;
							}
							Functions.AAdd(this.aObjects, __Usual.op_Implicit(oGroup));
							nSymGroup = Functions.String2Symbol (Functions.AllTrim (Functions.Str (Functions.ALen (this.aObjects))));
							// An item's value joins the numbers along its path from the flag down,
							// so a field's value is its flag, group, element and field numbers in
							// that order. MouseDrag compares the lengths of these values.
							oTVItem = new TreeViewItem(nSymGroup, oGroup.Label, oFlag.FlagNo + oGroup.GroupNo);
							this.oTreeView.AddItem(nSymFlag, oTVItem);
							this.RefreshTreeViewItem(oTVItem);
							foreach(GroupElementCache oGroupElement in oGroup.GroupElements) {
								if(oGroupElement.IsDeleted) {
									continue;
								}
								Functions.AAdd(this.aObjects, __Usual.op_Implicit(oGroupElement));
								__Symbol nSymGroupElement = Functions.String2Symbol(Functions.AllTrim(Functions.Str (Functions.ALen (this.aObjects))));
								oTVItem = new TreeViewItem(nSymGroupElement, oGroupElement.Label, oFlag.FlagNo + oGroup.GroupNo + oGroupElement.GroupElementNo);
								this.oTreeView.AddItem(nSymGroup, oTVItem);
								this.RefreshTreeViewItem(oTVItem);
								foreach(FieldCache oField in oGroupElement.Fields) {
									if(oField.IsDeleted) {
										continue;
									}
									Functions.AAdd(this.aObjects, __Usual.op_Implicit(oField));
									nSymField = Functions.String2Symbol (Functions.AllTrim(Functions.Str (Functions.ALen (this.aObjects))));
									oTVItem = new TreeViewItem(nSymField, oField.Label, oFlag.FlagNo + oGroup.GroupNo + oGroupElement.GroupElementNo + oField.FieldNo);
									this.oTreeView.AddItem(nSymGroupElement, oTVItem);
									this.RefreshTreeViewItem(oTVItem);
								}
							}
						}
					}
				}
				VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
				// Only the root is expanded, so after a rebuild the flags are shown collapsed
				// unless a caller expands more.
				this.oTreeView.Expand(nSym);
			}
		}

		/// <summary>
		/// Flag that owns the selection: a group, element or field is walked up through its parents
		/// to its flag. The window or no selection gives null.
		/// </summary>
		public virtual FlagCache CurrentFlag {
			get {
				FlagCache oFlag = default(FlagCache);
				FieldCache oField = default(FieldCache);
				GroupElementCache oGroup = default(GroupElementCache);
				GroupCache oColumn = default(GroupCache);
				TreeViewItem oTVItem = default(TreeViewItem);
				Object oObject = default(Object);
				oTVItem = (TreeViewItem)this.oTreeView.GetSelectedItem();
				if(Functions.Empty(oTVItem)) {
					return null;
				}
				oObject = this.aObjects[(int) (Functions.Val (Functions.Symbol2String (oTVItem.NameSym)) - 1)];
				if(Functions.IsInstanceOf(oObject, "FLAGCACHE")) {
					oFlag = (FlagCache)oObject;
				}
				else if(Functions.IsInstanceOf(oObject, "GROUPCACHE")) {
					oColumn = (GroupCache)oObject;
					oFlag = oColumn.Flag;
				}
				else if(Functions.IsInstanceOf(oObject, "GROUPELEMENTCACHE")) {
					oGroup = (GroupElementCache)oObject;
					oFlag = oGroup.Group.Flag;
				}
				else if(Functions.IsInstanceOf(oObject, "FIELDCACHE")) {
					oField = (FieldCache)oObject;
					oFlag = oField.GroupElement.Group.Flag;
				}
				else if(Functions.IsInstanceOf(oObject, "WINDOWCACHE")) {
					return null;
				}
				else {
					return null;
				}
				return oFlag;
			}
		}

		/// <summary>
		/// Virtual hook that every add method calls on each newly created child before setting its
		/// properties; it does nothing here.
		/// </summary>
		protected virtual void ConfigureNewChild(DynDataCache oChild) {
			return;
		}

		/// <summary>
		/// Runs while a drag moves over the tree. It highlights the item under the pointer, decides
		/// whether the dragged node may land there, and restarts the drag image to match.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oEvt" })]
		public override __Usual MouseDrag(params __Usual[] a) {
			__Usual oEvt = default(__Usual);
			if (a != null && a.Length > 0) {
				oEvt = a[0];
			}
			TreeViewItem oTVItem = default(TreeViewItem); Point oPoint = default(Point); __Symbol nSymDrag = default(__Symbol);
			__Symbol nSymDrop = default(__Symbol);
			bool lDrop = false;
			oPoint = (Point)Functions.IVarGet(__Usual.ToObject(oEvt), "Position");
			// The event position is relative to this window, so the tree's origin is subtracted
			// before hit-testing items.
			oPoint.X = (int)(oPoint.X - Functions.IVarGet(this.oTreeView.Origin, "X"));
			oPoint.Y = (int)(oPoint.Y - Functions.IVarGet(this.oTreeView.Origin, "Y"));
			oTVItem = (TreeViewItem)this.oTreeView.GetItemAtPosition(oPoint);
			if(oTVItem != null && this.DragImageList != null) {
				Functions.__InternalSend(this.DragImageList, "DragLeave");
				this.oTreeView.SelectItem(oTVItem, new __Symbol("DROPHIGHLIGHT"));
				if(!Functions.Empty(this.oTVItemDrag)) {
					if(!Functions.Empty(this.oTVItemDrag.Value) && Functions.Len(this.oTVItemDrag.Value) != 0) {
						// The hovered item is expanded when it has no value or when its value is
						// at least two characters shorter than the dragged item's. For example, a
						// dragged value of length 8 expands targets of length 6 or less.
						if(Functions.Empty(oTVItem.Value) || Functions.Len(this.oTVItemDrag.Value) - 2 >= Functions.Len(oTVItem.Value)) {
							oTVItem.Expand();
							oTreeView.EnsureVisible(oTVItem.NameSym);
						}
					}
					nSymDrag = (__Symbol)Functions.ClassName(this.aObjects[(int) (Functions.Val(Functions.Symbol2String(this.oTVItemDrag.NameSym)) - 1)]);
					nSymDrop = (__Symbol)Functions.ClassName(this.aObjects[(int) (Functions.Val(Functions.Symbol2String(oTVItem.NameSym)) - 1)]);
					// A drop is allowed onto a node of the same class, or onto a node one level
					// up: a group onto a flag, an element onto a group, or a field onto an
					// element. A flag can only be dropped on a flag.
					if(nSymDrag == nSymDrop
						|| (nSymDrag == new __Symbol("GROUPCACHE") && nSymDrop == new __Symbol("FLAGCACHE"))
						|| (nSymDrag == new __Symbol("GROUPELEMENTCACHE") && nSymDrop == new __Symbol("GROUPCACHE"))
						|| (nSymDrag == new __Symbol("FIELDCACHE") && nSymDrop == new __Symbol("GROUPELEMENTCACHE"))) {
						lDrop = true;
					}
				}
				// The drag image is ended and begun again with 1 when the drop is allowed and 2
				// when it is not, and oTVItemDrop is updated to match.
				Functions.__InternalSend(this.DragImageList, "EndDrag");
				if(lDrop) {
					Functions.__InternalSend(this.DragImageList, "BeginDrag", 1);
					this.oTVItemDrop = oTVItem;
				}
				else {
					Functions.__InternalSend(this.DragImageList, "BeginDrag", 2);
					this.oTVItemDrop = null;
				}
				Functions.__InternalSend(this.DragImageList, "DragEnter", Functions.IVarGet(__Usual.ToObject(oEvt), "Position"), this);
			}
			return base.MouseDrag(oEvt);
		}

		/// <summary>
		/// Adds a child of the type that the selected node's CreateChild makes and selects it after
		/// the rebuild. No save is made here.
		/// </summary>
		public void DynamicTabEditorAddCacheObject() {
			DynDataCache oNew = default(DynDataCache);
			DynDataCache oData = default(DynDataCache);
			uint nScan = default(UInt32);
			oData = this.GetSelectedObject ();
			if(Functions.Empty(__Usual.op_Implicit(oData))) {
				return;
			}
			oNew = oData.CreateChild();
			if(Functions.Empty(__Usual.op_Implicit(oNew))) {
				return;
			}
			this.ConfigureNewChild(oNew);
			this.RefreshTreeView();
			nScan = Functions.AScan(this.aObjects, __Usual.op_Implicit(oNew));
			oTreeView.EnsureVisible(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
			oTreeView.SelectItem(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
		}

		/// <summary>
		/// With Ctrl held, key code 67 calls Copy and 86 calls Paste. Every other key is ignored,
		/// and the method always returns NIL.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
		public virtual __Usual OnKey(params __Usual[] a) {
			__Usual oCon = default(__Usual); __Usual wKeyCode = default(__Usual);
			if (a != null && a.Length > 0) {
				oCon = a[0];
				if (a.Length > 1) {
					wKeyCode = a[1];
				}
			}

			// GetKeyState returns a negative value while the key is down.
			if(VulcanVOWin32APILibrary.Functions.GetKeyState(VulcanVOWin32APILibrary.Constants.VK_CONTROL) < 0) {
				if(wKeyCode == 67) {
					this.Copy();
				}
				else if(wKeyCode == 86) {
					this.Paste();
				}
			}

			return __Usual._NIL;
		}

		/// <summary>
		/// Marks the selected node deleted in the cache, rebuilds the tree without it, then shows,
		/// selects and expands the node's former parent item. No save is made here.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void DynamicTabEditorDeleteCacheObject(params __Usual[] a) {
			DynDataCache oData = default(DynDataCache);
			TreeViewItem oTVItemParent = default(TreeViewItem);
			oData = this.GetSelectedObject ();
			if(Functions.Empty(__Usual.op_Implicit(oData))) {
				return;
			}
			oData.Delete();
			// The parent item is read after Delete but before the rebuild, while the selection
			// still points at the deleted node.
			oTVItemParent = (TreeViewItem)this.oTreeView.GetSelectedItem();
			oTVItemParent = (TreeViewItem)oTVItemParent.Parent;
			this.RefreshTreeView();
			this.oTreeView.EnsureVisible(oTVItemParent);
			this.oTreeView.SelectItem(oTVItemParent);
			this.oTreeView.Expand(oTVItemParent);
		}

		/// <summary>
		/// Maps the selected tree item to its cache object through the name-symbol index into
		/// aObjects, or returns null when nothing is selected.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual DynDataCache GetSelectedObject(params __Usual[] a) {
			DynDataCache getselectedobjectRet = default(DynDataCache);
			TreeViewItem oTVItem = default(TreeViewItem);
			oTVItem = (TreeViewItem)this.oTreeView.GetSelectedItem();
			if(!Functions.Empty(oTVItem)) {
				getselectedobjectRet = (DynDataCache)__Usual.ToObject(this.aObjects[(int) (Functions.Val(Functions.Symbol2String(oTVItem.NameSym)) - 1)]);
			}
			else {
				getselectedobjectRet = null;
			}
			return getselectedobjectRet;
		}

		/// <summary>
		/// Before the pane switches, the old property window's edits are written to the cache and
		/// the old item's text is refreshed. With no new item, oData stays null and
		/// SetCurrentWindow takes its last branch.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oTreeViewSelectionEvent" })]
		public override __Usual TreeViewSelectionChanged(params __Usual[] a) {
			__Usual oTreeViewSelectionEvent = default(__Usual);
			if (a != null && a.Length > 0) {
				oTreeViewSelectionEvent = a[0];
			}
			TreeViewItem oTVItemNew = default(TreeViewItem);
			TreeViewItem oTVItemOld = default(TreeViewItem);
			DynDataCache oData = null;
			base.TreeViewSelectionChanged(oTreeViewSelectionEvent);
			oTVItemNew = (TreeViewItem)Functions.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "NewTreeViewItem");
			oTVItemOld = (TreeViewItem)Functions.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "OldTreeViewItem");
			if(!Functions.Empty(oTVItemNew)) {
				oData = (DynDataCache)__Usual.ToObject(this.aObjects[(int) (Functions.Val(Functions.Symbol2String(oTVItemNew.NameSym)) - 1)]);
			}
			// SAVE goes to the outgoing window so that its edits are not lost when the pane is
			// filled for the new node.
			if(!Functions.Empty(this.oCurrentWindow)) {
				Functions.Send(this.oCurrentWindow, new __Symbol("SAVE"));
			}
			// The old item's label or numbers may have changed in the save just made, so it is
			// redrawn from its cache object.
			this.RefreshTreeViewItem(oTVItemOld);
			this.SetCurrentWindow(oData);
			this.oTreeView.SetFocus();
			return __Usual._NIL;
		}

		/// <summary>
		/// Builds the menu, panes, property windows and tree, then fills the tree. It needs
		/// oProject, oCacheManager and oWindowCache to be set already.
		/// </summary>
		private void Init() {
			this.Icon = new ICONROFUS();
			this.Layout = new Dimension (2, 2);
			this.Origin = new Point(10, 10);
			this.Size = new Dimension(this.nX, this.nY);
			this.Menu = new DynamicEditorMenu(this.oProject, 888);
			this.ToolBar = (global::Vulcan.VO.ToolBar)__Usual.ToObject(Functions.IVarGet(this.Menu, "Toolbar"));
			Functions.__InternalSend(this.ToolBar, "DisableItem", 1086);
			this.Accelerator = (global::Vulcan.VO.Accelerator)__Usual.ToObject(Functions.IVarGet(this.Menu, "Accelerator"));
			// The pane sizes use integer division before multiplying. With nX 1003 and nY 800,
			// pane 1 is 400 by 400, pane 2 is 600 by 400 and pane 3 is 1003 by 400.
			this.SetPaneSize(new Dimension(this.nX / 5 * 2, this.nY / 2), 1);
			this.SetPaneSize(new Dimension(this.nX / 5 * 3, this.nY / 2), 2);
			this.SetPaneSize(new Dimension(this.nX, this.nY / 2), 3);
			global::Library.Functions.ShowWaitCursor();
			VulcanVOGUIClasses.Functions.ApplicationExec(1);
			this.oFlagWindow = new FlagEditorPropWindow(this, oProject, oCacheManager.UsePlacement);
			this.oGroupWindow = new GroupEditorPropWindow(this, __Usual.op_Implicit(oProject));
			this.oGroupElementWindow = new GroupElementEditorPropWindow(this, oProject);
			this.oWelcomeWindow = new TabEditorWindowNew(this, __Usual.op_Implicit(oProject));
			VulcanVOGUIClasses.Functions.ApplicationExec(1);
			// Choice list for the numeric field window. It starts with a blank entry of value 0,
			// followed by one entry per data_type row with a symbol, in id order, labeled as the
			// translated ifc_value_type, " - ", then the symbol, with the row's id as its value.
			__Array aDataEnumValue = new __Array();
			Functions.AAdd(aDataEnumValue, new __Array(new __Usual[] { "", 0 }));
			CSQLQuery cSql = new SQLQuery( oProject.Connection, "SELECT * FROM data_type WHERE symbol IS NOT NULL ORDER BY id", null );
			if(cSql.Success) {
				while(!cSql.EOF) {
					aDataEnumValue.Add(new __Array(new __Usual[] {
						Languages.Language.GetLang(global::Library.Functions.FromDBToString(cSql.FieldGetByName( "ifc_value_type" ))) + " - " + global::Library.Functions.FromDBToString(cSql.FieldGetByName("symbol")), global::Library.Functions.FromDBToInt(cSql.FieldGetByName( "id" ))
					}));
					cSql.Skip(1);
				}
			}
			// The query is closed whether or not it succeeded; on failure the list keeps only its
			// blank entry.
			cSql.Close();
			VulcanVOGUIClasses.Functions.ApplicationExec(1);
			// Each field window gets its own FieldPropDrawer, so no drawer state is shared between
			// the field types.
			this.olFieldWindow = new LogicalFieldPropertyWindow(this, oProject, new FieldPropDrawer(__Usual._NIL, __Usual.op_Implicit(oProject)));
			this.osdFieldWindow = new DescFieldPropertyWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(new FieldPropDrawer(__Usual._NIL, __Usual.op_Implicit(oProject))));
			this.oNFieldWindow = new NumericFieldPropertyWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(new FieldPropDrawer(__Usual._NIL, __Usual.op_Implicit(oProject))), aDataEnumValue);
			this.oDFieldWindow = new MultiLineFieldPropertyWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(new FieldPropDrawer(__Usual._NIL, __Usual.op_Implicit(oProject))));
			this.oCFieldWindow = new TextFieldPropertyWindow(this, oProject, new FieldPropDrawer(__Usual._NIL, __Usual.op_Implicit(oProject)));
			this.oRFieldWindow = new RadioFieldPropertyWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(new FieldPropDrawer(__Usual._NIL, __Usual.op_Implicit(oProject))));
			this.oBFieldWindow = new ButtonFieldPropertyWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(new FieldPropDrawer(__Usual._NIL, __Usual.op_Implicit(oProject)))); 
			this.oPFieldWindow = new DateFieldPropertyWindow(this, oProject, new FieldPropDrawer(__Usual._NIL, __Usual.op_Implicit(oProject)));
			VulcanVOGUIClasses.Functions.ApplicationExec(1);
			this.oTreeView = new Explorer_TreeView(this, 234, new Point(), new Dimension());
			this.oTreeView.SetStyle(32);
			this.oTreeView.SetStyle(8, false);
			this.oTreeView.EnableDragDrop(true);
			ImageList oIL = default(ImageList);
			// The drag image list holds two icons, which the numbers 1 and 2 passed to BeginDrag
			// in MouseDrag choose between.
			oIL = new ImageList(2, new Dimension (16, 16), __Usual._NIL, 33);
			oIL.Add(new Icon(new Resource_IDT_Y()));
			oIL.Add(new Icon(new Resource_IDT_X()));
			this.oTreeView.DragImageList = oIL;
			// The order of the adds matters: ImageIndex 1 to 4 in RefreshTreeViewItem pick the
			// flag, group, element and field icons.
			oIL = new ImageList(4, new Dimension(16, 16), __Usual._NIL, 33);
			oIL.Add(new Icon(new Resource_IDT_FLAG ()));
			oIL.Add(new Icon(new Resource_IDT_GROUP ()));
			oIL.Add(new Icon(new Resource_IDT_GROUP_ELEMENT ()));
			oIL.Add(new Icon(new Resource_IDT_FIELD ()));
			this.oTreeView.ImageList = oIL;
			this.oTreeView.ContextMenu = new DynamicTabEditorTreeViewContextMenu(this.oProject, 1);
			this.SetPaneClient(this.oTreeView, 1);
			this.oTreeView.Show();
			this.SetPaneClient(this.oWelcomeWindow, 2);
			this.oWelcomeWindow.Show();
			// The tree is filled only after oTreeView exists and has its image lists, context menu
			// and pane.
			this.RefreshTreeView();
			this.oPointer = new Pointer(6);
			this.Caption = "Dynamic GUI editor - " + oWindowCache.Name;
			global::Library.Functions.CenterWin(this);
			return;
		}

		/// <summary>
		/// Builds a fresh preview window for the selected node's flag and puts it in pane 3.
		/// Nothing happens when the selection belongs to no flag.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void RefreshTab(params __Usual[] a) {
			FlagCache oFlag = default(FlagCache);
			oFlag = this.CurrentFlag;
			if(!Functions.Empty(__Usual.op_Implicit(oFlag))) {
				TabWindowDrawerProperties oProps = new TabWindowDrawerProperties();
				// Group labels are aligned only when the cache manager's class is one of the two
				// names checked.
				if(Functions.IsInstanceOfUsual(__Usual.op_Implicit(this.oCacheManager), "RFPCACHEMANAGER") || Functions.IsInstanceOfUsual(__Usual.op_Implicit(this.oCacheManager), "ARTICLECACHEMANAGER")) {
					oProps.AlignGroupsToMaxLabel = true;
				}
				this.oPreviewWindow = new DynamicFlagWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject), __Usual.op_Implicit(oFlag), __Usual.op_Implicit(oProps));
				this.SetPaneClient(this.oPreviewWindow, 3);
				this.oPreviewWindow.Show();
				Functions.Send(this.oPreviewWindow, new __Symbol("DRAWCONTROLS"));
			}
		}

		/// <summary>
		/// After the base handling, item 1092 moves focus to the tree and item 1091 to the current
		/// property window.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual MenuCommand(params __Usual[] a) {
			__Usual oEvent = default(__Usual);
			if (a != null && a.Length > 0) {
				oEvent = a[0];
			}
			base.MenuCommand(oEvent);
			if(Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1092) {
				this.oTreeView.SetFocus();
			}
			else if(Functions.IVarGet(__Usual.ToObject(oEvent), "ItemID") == 1091) {
				this.oCurrentWindow.SetFocus();
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// Sets menu items by the selected node's type. Items 1087 and 1270 are always enabled; the
		/// others start disabled and are enabled per type below. With no selection, only those two
		/// stay enabled.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual MenuInit(params __Usual[] a) {
			__Usual oEvent = default(__Usual);
			if (a != null && a.Length > 0) {
				oEvent = a[0];
			}
			Menu oMenu = default(Menu);
			DynDataCache oData = default(DynDataCache);
			base.MenuInit(oEvent);
			if(!Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"), "_MENU")) {
				return __Usual._NIL;
			}
			oMenu = (Menu)Functions.IVarGet(__Usual.ToObject(oEvent), "Menu");
			oMenu.DisableItem(1085);
			oMenu.DisableItem(1086);
			oMenu.DisableItem(1087);
			oMenu.DisableItem(1270);
			oMenu.DisableItem(1324);
			oMenu.DisableItem(1325);
			oMenu.DisableItem(1326);
			oMenu.DisableItem(1192);
			oMenu.DisableItem(1191);
			oMenu.DisableItem(1179);
			oMenu.EnableItem(1087);
			oMenu.EnableItem(1270);
			oData = this.GetSelectedObject ();
			if(Functions.Empty(__Usual.op_Implicit(oData))) {
				return __Usual._NIL;
			}
			// Example: a selected field enables 1086, 1324 and 1325; a selected group enables all
			// the items checked here, plus 1326 once a copy source is set.
			if(Functions.IsInstanceOfUsual(__Usual.op_Implicit(oData), "FLAGCACHE") || Functions.IsInstanceOfUsual(__Usual.op_Implicit(oData), "GROUPCACHE") || Functions.IsInstanceOfUsual(__Usual.op_Implicit(oData), "GROUPELEMENTCACHE") || Functions.IsInstanceOfUsual(__Usual.op_Implicit(oData), "WINDOWCACHE")) {
				oMenu.EnableItem(1085);
				if(!Functions.Empty(__Usual.op_Implicit(this.oCopyFromElement))) {
					oMenu.EnableItem(1326);
				}
			}
			if(Functions.IsInstanceOfUsual(__Usual.op_Implicit(oData), "FLAGCACHE") || Functions.IsInstanceOfUsual(__Usual.op_Implicit(oData), "GROUPCACHE") || Functions.IsInstanceOfUsual(__Usual.op_Implicit(oData), "GROUPELEMENTCACHE") || Functions.IsInstanceOfUsual(__Usual.op_Implicit(oData), "FIELDCACHE")) {
				oMenu.EnableItem(1086);
				oMenu.EnableItem(1324);
				oMenu.EnableItem(1325);
			}
			if(Functions.IsInstanceOfUsual(__Usual.op_Implicit(oData), "GROUPCACHE")) {
				oMenu.EnableItem(1192);
				oMenu.EnableItem(1191);
				oMenu.EnableItem(1179);
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// Finishes a drag started in TreeViewItemDrag, in one of three ways: a reorder among
		/// siblings, a move to the end of the current parent, or a move to a new parent that is
		/// also written to the database and followed by a rebuild of the cache.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oEvt" })]
		public override __Usual MouseButtonUp(params __Usual[] a) {
			__Usual oEvt = default(__Usual);
			if (a != null && a.Length > 0) {
				oEvt = a[0];
			}
			__Usual oRet = default(__Usual);
			TreeViewItem oTVItem = default(TreeViewItem); Point oPoint = default(Point);
			oRet = base.MouseButtonUp(oEvt);
			oPoint = (Point)Functions.IVarGet(__Usual.ToObject(oEvt), "Position");
			oPoint.X = (int)(oPoint.X - Functions.IVarGet(this.oTreeView.Origin, "X"));
			oPoint.Y = (int)(oPoint.Y - Functions.IVarGet(this.oTreeView.Origin, "Y"));
			global::Library.Functions.ShowWaitCursor();
			oTVItem = (TreeViewItem)this.oTreeView.GetDropHighlight();
			if(!(oTVItem == null) && !(this.oTVItemDrop == null) && !(this.oTVItemDrag == null)) {
				__Symbol nSym = default(__Symbol); DynDataCache oData = default(DynDataCache); DynDataCache oDrop = default(DynDataCache);
				// Clears the drop highlight before the cache is changed.
				this.oTreeView.SelectItem(oTVItem, new __Symbol("DROPHIGHLIGHT"), false);
				nSym = this.oTVItemDrag.NameSym;
				oData = (DynDataCache)__Usual.ToObject(this.aObjects[(int) (Functions.Val (Functions.Symbol2String (nSym)) - 1)]);
				nSym = this.oTVItemDrop.NameSym;
				oDrop = (DynDataCache)__Usual.ToObject(this.aObjects[(int) (Functions.Val (Functions.Symbol2String (nSym)) - 1)]);
				// Same parent: the dragged node is placed just before the drop target.
				if((object)oData.Parent == (object)oDrop.Parent) {
					DynDataCache oMoveTo = default(DynDataCache);
					oMoveTo = oData.Parent;
					oMoveTo.MoveChildBefore(oData, oDrop);
				}
				else if((object)oData.Parent == (object)oDrop) {
					DynDataCache oMoveTo = default(DynDataCache);
					oMoveTo = oData.Parent;
					oMoveTo.MoveChildBefore(oData, null);
				}
				else {
					DynDataCache oDropNewParent = default(DynDataCache);
					MovedDynDataCache oMovedDynDataCache = default(MovedDynDataCache);
					CSQLQuery cSql = default(CSQLQuery);

					// Any other drop moves the node to a new parent. On a node of the same class
					// it joins that node's parent just before it; on a node one level up it is
					// appended to that node.
					if(Functions.ClassName(oData) == Functions.ClassName(oDrop)) {
						oDropNewParent = oDrop.Parent;
					}
					else {
						oDropNewParent = oDrop;
						// Dropped straight onto the new parent, so the item goes to the end of its children
						oDrop = null;
					}

					// Pending edits are saved before the move, so the later save and rebuild start
					// from stored data.
					this.TabEditorSaveCache();
					oData.Parent.RemoveChild(oData);
					oDropNewParent.AppendChild(oData);
					oData.SetNewParent(oDropNewParent, this.oEnableDisableManager);
					oDropNewParent.MoveChildBefore(oData, oDrop);

					// The manager records the move when SetNewParent runs, and its SQL and
					// parameters are run here against the project connection.
					oMovedDynDataCache = this.oEnableDisableManager.MovedDynDataCache;
					cSql = new SQLQuery( oProject.Connection, oMovedDynDataCache.UpdateSqlQuery, global::Library.Functions.ToVoArray(oMovedDynDataCache.UpdateSqlQueryParams), __Usual.op_Implicit((object)null), false );
					if(!(cSql.Success)) {
						cSql.Close();
						// A failed update returns false at once, without the second save, the
						// rebuild or the reselection.
						return false;
					}
					this.TabEditorSaveCache();

					// The cache is rebuilt from the database after the move is saved, and the tree
					// is refilled from the new cache below.
					this.oWindowCache = (WindowCache)this.oCacheManager.Build(new Torvoza.Galtenix.Library.SqlExecuter() );
				}
				this.RefreshTreeView();
				// The dragged object is looked up again so that it stays selected at its new
				// position.
				uint nScan = Functions.AScan(this.aObjects, __Usual.op_Implicit(oData));
				this.oTreeView.SelectItem(Functions.String2Symbol(Functions.AsString(nScan)));
				this.oTreeView.EnsureVisible(Functions.String2Symbol(Functions.AsString(nScan)));
				global::Library.Functions.ShowWaitCursor();
			}
			return oRet;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void MoveSelectedItemDown(params __Usual[] a) {
			this._DoMoveSelectedItem(false);
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void MoveSelectedItemUp(params __Usual[] a) {
			this._DoMoveSelectedItem(true);
		}

		/// <summary>
		/// Pastes the copy source into the selected node through PasteCache. A null result means
		/// the paste does not fit there and shows an error box; otherwise the result is saved and
		/// selected.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void Paste(params __Usual[] a) {
			DynDataCache oDataCache = default(DynDataCache);
			DynDataCache oDataCacheNew = default(DynDataCache);
			uint nScan = default(UInt32);
			if(!Functions.Empty(__Usual.op_Implicit(this.oCopyFromElement))) {
				oDataCache = this.GetSelectedObject ();
				if(!Functions.Empty(__Usual.op_Implicit(oDataCache))) {
					oDataCacheNew = oDataCache.PasteCache(this.oCopyFromElement, this.oEnableDisableManager);
					if(Functions.Empty(__Usual.op_Implicit(oDataCacheNew))) {
						global::Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_PASTE"), Languages.Language.GetLang("LANG_PASTE_DYNFIELD_INVALID"), this);
						return;
					}
					this.TabEditorSaveCache();
					this.RefreshTreeView();
					nScan = Functions.AScan(this.aObjects, __Usual.op_Implicit(oDataCacheNew));
					oTreeView.EnsureVisible(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
					oTreeView.SelectItem(Functions.String2Symbol(Functions.AllTrim(Functions.Str(nScan))));
				}
			}
		}

		/// <summary>
		/// The order matters: pane 2 is written into the cache, removed choice values are resolved,
		/// the cache is stored, and pane 2 is then reloaded from the stored data.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void TabEditorSaveCache(params __Usual[] a) {
			global::Library.Functions.ShowWaitCursor();
			this.Save();
			this.CheckFieldsWithDataEnumChanges();
			this.oCacheManager.Save(this.oWindowCache, new Torvoza.Galtenix.Library.SqlExecuter());
			Functions.Send(this.GetPaneClient(2), new __Symbol("RELOAD"));
			global::Library.Functions.ShowNormalCursor();
		}

		/// <summary>
		/// Copies value, text and icon from the item's cache object onto the tree item, and sorts
		/// the children of that object's parent. The root window item matches none of the types and
		/// returns unchanged.
		/// </summary>
		public virtual void RefreshTreeViewItem(TreeViewItem oTreeViewItem) {
			if(Functions.Empty(oTreeViewItem)) {
				return;
			}
			DynDataCache oDrodDownItem = (DynDataCache)__Usual.ToObject(this.aObjects[(int) (Functions.Val(Functions.Symbol2String(oTreeViewItem.NameSym)) - 1)]);
			if(Functions.IsInstanceOf(oDrodDownItem, "FLAGCACHE")) {
				FlagCache oFlag = (FlagCache)oDrodDownItem;
				oTreeViewItem.Value = oFlag.FlagNo;
				oTreeViewItem.TextValue = oFlag.Name;
				oTreeViewItem.ImageIndex = 1;
				oTreeViewItem.SelectedImageIndex = 1;
				// Each branch sorts the siblings of the object: a flag's window, a group's flag,
				// an element's group or a field's element.
				oFlag.Window.SortChildren();
			}
			else if(Functions.IsInstanceOf(oDrodDownItem, "GROUPCACHE")) {
				GroupCache oGroup = (GroupCache)oDrodDownItem;
				oTreeViewItem.Value = oGroup.Flag.FlagNo + oGroup.GroupNo;
				oTreeViewItem.TextValue = oGroup.Label;
				oTreeViewItem.ImageIndex = 2;
				oTreeViewItem.SelectedImageIndex = 2;
				oGroup.Flag.SortChildren();
			}
			else if(Functions.IsInstanceOf(oDrodDownItem, "GROUPELEMENTCACHE")) {
				GroupElementCache oGroupElement = (GroupElementCache)oDrodDownItem;
				oTreeViewItem.Value = oGroupElement.Group.Flag.FlagNo + oGroupElement.Group.GroupNo + oGroupElement.GroupElementNo;
				oTreeViewItem.TextValue = oGroupElement.Label;
				oTreeViewItem.ImageIndex = 3;
				oTreeViewItem.SelectedImageIndex = 3;
				oGroupElement.Group.SortChildren();
			}
			else if(Functions.IsInstanceOf(oDrodDownItem, "FIELDCACHE")) {
				FieldCache oField = (FieldCache)oDrodDownItem;
				oTreeViewItem.Value = oField.GroupElement.Group.Flag.FlagNo + oField.GroupElement.Group.GroupNo + oField.GroupElement.GroupElementNo + oField.FieldNo;
				// Fields show LabelWithPostfix rather than Label.
				oTreeViewItem.TextValue = oField.LabelWithPostfix;
				oTreeViewItem.ImageIndex = 4;
				oTreeViewItem.SelectedImageIndex = 4;
				oField.GroupElement.SortChildren();
			}
			else {
				return;
			}
			oTreeView.SetItemAttributes(oTreeViewItem);
		}

		/// <summary>
		/// Writes the property window in pane 2 back into the cache; other methods rely on this
		/// before saving or switching windows.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void Save(params __Usual[] a) {
			Functions.Send(this.GetPaneClient(2), new __Symbol("SAVE"));
		}

		/// <summary>
		/// Picks pane 2's property window by the node's class and, for fields, by field type. It
		/// then shows the window filled with the node wrapped as a CacheAsDBRecord.
		/// </summary>
		public virtual void SetCurrentWindow(DynDataCache oObj) {
			bool lToolbar = true;
			if(Functions.IsInstanceOf(oObj, "FLAGCACHE")) {
				this.oCurrentWindow = this.oFlagWindow;
			}
			else if(Functions.IsInstanceOf(oObj, "GROUPCACHE")) {
				this.oCurrentWindow = this.oGroupWindow;
			}
			else if(Functions.IsInstanceOf(oObj, "GROUPELEMENTCACHE")) {
				this.oCurrentWindow = this.oGroupElementWindow;
			}
			else if(Functions.IsInstanceOf(oObj, "FIELDCACHE")) {
				FieldCache oField = (FieldCache)oObj;
				// Each kind's property window by its stored code: yes/no "l", description "d",
				// number "N", multi-line "D", text "C", radio "R", button "B", date "P".
				switch(oField.Type) {
				case Infrastructure.FieldDataType.Logic: this.oCurrentWindow = this.olFieldWindow; break;
				case Infrastructure.FieldDataType.Gui: this.oCurrentWindow = this.osdFieldWindow; break;
				case Infrastructure.FieldDataType.Numeric: this.oCurrentWindow = this.oNFieldWindow; break;
				case Infrastructure.FieldDataType.MultiLineText: this.oCurrentWindow = this.oDFieldWindow; break;
				case Infrastructure.FieldDataType.Text: this.oCurrentWindow = this.oCFieldWindow; break;
				case Infrastructure.FieldDataType.ComboBox: this.oCurrentWindow = this.oRFieldWindow; break;
				case Infrastructure.FieldDataType.Button: this.oCurrentWindow = this.oBFieldWindow; break;
				case Infrastructure.FieldDataType.DateTime: this.oCurrentWindow = this.oPFieldWindow; break;
				// A field type without its own window is shown in the logic field window.
				default: this.oCurrentWindow = this.olFieldWindow; break;
				}
			}
			else if(Functions.IsInstanceOf(oObj, "WINDOWCACHE")) {
				this.oCurrentWindow = this.oWelcomeWindow;
				lToolbar = false;
			}
			else {
				// Unknown objects, including null, only print a message and keep the previous
				// window, which is still refilled and shown below.
				Functions.QOut("DynamicTabWindowEditor:TreeViewSelectionChanged() Unknown class: " + Functions.AsString(__Usual.op_Implicit(oObj)));
				lToolbar = false;
			}
			// Toolbar item 1086 is enabled for flags, groups, elements and fields, and disabled
			// for the window and unknown objects.
			if(lToolbar) {
				Functions.__InternalSend(this.ToolBar, "EnableItem", 1086);
			}
			else {
				Functions.__InternalSend(this.ToolBar, "DisableItem", 1086);
			}
			this.SetPaneClient(this.oCurrentWindow, 2);
			Functions.Send(this.oCurrentWindow, new __Symbol("FILL"), __Usual.op_Implicit(new CacheAsDBRecord(oObj)));
			this.oCurrentWindow.Show();
			return;
		}

		/// <summary>
		/// For each field the manager reports with changed choice values that IsDependant confirms,
		/// asks for a replacement for every old value that was removed. Example: old A, B, C and
		/// new A, C, D give one combo box for B, offering A, C, D and a blank entry.
		/// </summary>
		private void CheckFieldsWithDataEnumChanges() {
			__Array aFields = default(__Array);
			__Array aEnums = default(__Array);
			DrawerProperties oProp = default(DrawerProperties);
			aFields = global::Library.Functions.ToVoArray(this.oCacheManager.GetAllFieldsWithDataEnumChanges(this.oWindowCache));
			if(Functions.Empty(aFields)) {
				return;
			}
			for(Int32 i = 1; i <= (Int32) Functions.ALen(aFields); i++) {
				String cOldValue = "";
				FieldCache oField = (FieldCache)__Usual.ToObject(aFields[i - 1]);
				// Fields that are not dependants are skipped without a prompt, and their
				// OldDataEnum is left as it is.
				if(!this.oCacheManager.IsDependant(oField, new Torvoza.Galtenix.Library.SqlExecuter())) {
					continue;
				}

				aEnums = null;
				DynamicGUIDrawer oDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oProp));
				__Array aDraw = new __Array();
				foreach(System.Object oOldValue in oField.OldDataEnum) {
					cOldValue = (String)oOldValue;
					// Blank old values are ignored, as are values still present in the new list.
					if(Functions.Empty (cOldValue.Trim())) {
						continue;
					}
					if(Functions.AScan(global::Library.Functions.ToVoArray (oField.DataEnum), new StringMatchCodeblock(cOldValue)) != 0u) {
						continue;
					}
					// The choice list is built once per field from its options at that time. A
					// blank entry is added if there is none, so "no value" can be chosen.
					if(aEnums == null) {
						aEnums = global::Library.Functions.ToVoArray (Infrastructure.Utils.CloneObjectArray(oField.DataEnum));
						if(Functions.AScan(aEnums, new StringMatchCodeblock("")) == 0u) {
							aEnums.Add("");
						}
						oProp = new DrawerProperties();
					}
					GUIElementComboBox oComboBox = new GUIElementComboBox(aEnums, 4);
					oComboBox.OwnerAlignment = 1152u;
					oDrawer.Add(String.Format(Languages.Language.GetLang("LANG_CHOOSE_REPLACEMENT_VALUE"), cOldValue), __Usual.op_Implicit(oComboBox));
					aDraw.Add(cOldValue);
				}
				// When no old value was removed, no dialog is shown for this field.
				if(Functions.Empty (aDraw)) {
					continue;
				}
				// The dialog title joins the flag label and FieldGroupName, then removes every
				// colon.
				String cField = Functions.StrTran(oField.GroupElement.Group.Flag.Label + " - " + oField.FieldGroupName, ":", "");
				var oDiag = new DynamicGUIDialog(__Usual.op_Implicit(this), 1, Languages.Language.GetLang("LANG_FIELD") + ":  " + cField, __Usual.op_Implicit(oDrawer), __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, true);
				oDiag.ElementAlignment = new __Array(new __Usual[] { 1 });
				oDiag.Show(3);
				// The dialog values are in the same order as aDraw, so the j-th combo box gives
				// the replacement for the j-th removed value.
				if(oDiag.Result == 1) {
					for(Int32 j = 1; j <= (Int32) Functions.ALen(aDraw); j++) {
						cOldValue = (String)aDraw[j - 1];
						String cNewValue = (String)oDiag.Values [j - 1];
						this.oCacheManager.AddDependantObject(oField, cOldValue, cNewValue);
					}
				}
				else {
					// Cancel puts the old choice list back and clears OldDataEnum.
					oField.DataEnum = oField.OldDataEnum;
					oField.OldDataEnum = null;
				}
			}
		}

		/// <summary>
		/// Records which item a left-button drag starts on. The window root and non-cache objects
		/// are refused by setting oTVItemDrag to null, and other buttons leave it unchanged.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual TreeViewItemDrag(params __Usual[] a) {
			__Usual oE = default(__Usual);
			if (a != null && a.Length > 0) {
				oE = a[0];
			}
			base.TreeViewItemDrag(oE);
			if(Functions.Empty(oE)) {
				return __Usual._NIL;
			}
			else {
				TreeViewDragEvent oDragEvent = default(TreeViewDragEvent);
				oDragEvent = (TreeViewDragEvent)__Usual.ToObject(oE);
				if(oDragEvent.IsLeftButton == true && !Functions.Empty(oDragEvent.TreeViewItem)) {
					DynDataCache oDataCache = default(DynDataCache);
					oDataCache = (DynDataCache)__Usual.ToObject(this.aObjects[(int) (Functions.Val(Functions.Symbol2String(oDragEvent.TreeViewItem.NameSym)) - 1)]);
					if(Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDataCache), "FLAGCACHE") || Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDataCache), "GROUPCACHE") || Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDataCache), "GROUPELEMENTCACHE") || Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDataCache), "FIELDCACHE")) {
						this.oTVItemDrag = oDragEvent.TreeViewItem;
					}
					else {
						this.oTVItemDrag = null;
					}
				}
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// One-argument codeblock for AScan that compares each element with a fixed string using
		/// the __Usual equality operator. AScan then returns the 1-based position of the first
		/// match, or 0 when no element matches.
		/// </summary>
		private sealed class StringMatchCodeblock : Codeblock {
			private readonly String cValue;

			internal StringMatchCodeblock(String cValue) : base(1) {
				this.cValue = cValue;
			}

			public override __Usual Eval(params __Usual[] a) {
				__Usual oValue = Codeblock._BlockArg(a, 0);
				return (__Usual)(oValue == (__Usual)this.cValue);
			}
		}
	}
}
#pragma warning restore 219
