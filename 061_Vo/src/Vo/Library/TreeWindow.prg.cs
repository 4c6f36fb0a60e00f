/*
 * Shows a tree of levels in the only pane of a fixed split window and passes every level change to
 * a late-bound manager object reached through Manager. BuildTreeView fills the tree by calling the
 * manager in a fixed order: GetLevels, then Has, the Get* calls and Skip for each row, then
 * EndGet. AddLevel, RenameLevel and DeleteLevel first ask the user, then call the manager, and
 * change the tree only when the manager reports success. Each level item keeps its id as the text
 * of its NameSym and shows its text as "number - name", a form that AddLevel builds and that
 * RenameLevel and GetSelectedLevelName split apart again. Selection changes, key presses and
 * double-clicks are passed on to the owner, but only when the owner has the matching method.
 */
using System;
using VulcanInternal = global::Vulcan.Internal;

namespace Vo.Library
{
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto,CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public partial class TreeWindow : FixedSplitWindow
	{
		/// <summary>
		/// VO's Init (owner [, point, dimension]), lost: the tree view, in the window's one pane. (SetCustomLayout, the
		/// subclasses' other pane layouts, reads fields their own constructors set only after this one has run: not
		/// called here.)
		/// </summary>
		public TreeWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// A 1 by 1 dimension gives the window a single pane, and index 1 names that pane when
			// the tree view is attached below.
			this.oCustomLayout = new global::Vulcan.VO.Dimension(1, 1);
			this.nTreeWiewPaneIndex = 1;
			this.Layout = this.oCustomLayout;
			// The tree view is created with control id 100 and zero origin and size, and is then
			// handed to the pane on the next line.
			this.oTreeView = new global::Vulcan.VO.TreeView(this, 100, new global::Vulcan.VO.Point(0, 0), new global::Vulcan.VO.Dimension(0, 0));
			this.SetPaneClient(this.oTreeView, this.nTreeWiewPaneIndex);
		}
		
		/// <summary>
		/// The tree view that every selection, edit and search method in this class reads; the
		/// TreeView property returns it.
		/// </summary>
		protected global::Vulcan.VO.TreeView oTreeView ;

		/// <summary>
		/// The late-bound target of every database call (GetLevels, AddLevelToDB, UpdateLevelInDB,
		/// DeleteLevelFromDB and the row cursor calls); the code reads it only through Manager.
		/// </summary>
		protected global::Vulcan.__Usual oManager ;

		/// <summary>
		/// Level id last stored by TreeViewSelectionChanged and returned by CurrentLevel; it stays
		/// zero until that store happens.
		/// </summary>
		protected int nLevelID ;

		/// <summary>
		/// Last search text: it fills the search dialog, it is searched again by SearchNext, and
		/// the repeat keys in OnKeyDown do nothing while it is empty.
		/// </summary>
		protected string cSearchString ;

		protected global::Vulcan.VO.TreeViewItem oLastFound ;

		/// <summary>
		/// The pane layout that the constructor assigns to Layout.
		/// </summary>
		protected global::Vulcan.VO.Dimension oCustomLayout ;

		/// <summary>
		/// The pane that holds the tree view, passed to SetPaneClient.
		/// </summary>
		protected int nTreeWiewPaneIndex ;

		protected bool lEnableHorizontalDrag ;

/// <summary>
/// Opens the search dialog filled with the previous text, and searches only when the dialog's
/// Result is 1.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual void _ShowSearchBox(params global::Vulcan.__Usual[] uaArgs ) 
{
			SimpleSearchDialogStarter oSearchDialog = new SimpleSearchDialogStarter() ;
			oSearchDialog.Start(this.cSearchString ) ;
			if ( ((global::Vulcan.__Usual)oSearchDialog.Window.Result ) == ((global::Vulcan.__Usual)1 ) ) 
			{
				// The stored text is emptied before Search gets the new text from the dialog.
				this.cSearchString = "" ;
				this.Search(oSearchDialog.Window.SearchString ) ;
			}
		}
		
/// <summary>
/// Asks for a number and a name in a two-field dialog and adds the new level under the selected
/// item, but only after the manager returns a non-zero id for it.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual void AddLevel(params global::Vulcan.__Usual[] uaArgs) {
			global::Vulcan.VO.TreeView oTreeV ;

			global::Vulcan.VO.TreeViewItem oParentItem ;

			_DialogWindow oCodeBlockWizard ;


			string cName = "" ;

			string cValue = "" ;

			int nID ;


			// The nine dialog arguments are: owner, field count, title, captions, types, defaults
			// (none here), NIL, widths and limits; each array holds one entry per field.
			global::Vulcan.__Usual[] aDialogArgs = new global::Vulcan.__Usual[9];// Initialize the array.

			aDialogArgs[0] = global::Vulcan.__Usual.op_Implicit((object)this) ;
			aDialogArgs[1] = (global::Vulcan.__Usual)2 ;
			aDialogArgs[2] = (global::Vulcan.__Usual)Languages.Language.GetLang("LANG_ADD_LEVEL") ;
			global::Vulcan.__Array aCaptions = new global::Vulcan.__Array(new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)Languages.Language.GetLang("LANG_NUMBER"),(global::Vulcan.__Usual)Languages.Language.GetLang("LANG_NAME")});

			aDialogArgs[3]=(global::Vulcan.__Usual)aCaptions;
			global::Vulcan.__Array aTypes = new global::Vulcan.__Array(new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)"C",(global::Vulcan.__Usual)"C"});

			aDialogArgs[4]=(global::Vulcan.__Usual)aTypes;
			aDialogArgs[5]= (global::Vulcan.__Usual)new global::Vulcan.__Array(new global::Vulcan.__Usual[]{});
			aDialogArgs[6]= global::Vulcan.__Usual._NIL ;
			global::Vulcan.__Array aWidths = new global::Vulcan.__Array(new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)25,(global::Vulcan.__Usual)120});

			aDialogArgs[7]=(global::Vulcan.__Usual)aWidths;
			global::Vulcan.__Array aLimits = new global::Vulcan.__Array(new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)2,(global::Vulcan.__Usual)100});

			aDialogArgs[8]=(global::Vulcan.__Usual)aLimits;
			// Result and Values are read straight after Show returns, and a Result of 1 counts as
			// confirmation.
			oCodeBlockWizard = new _DialogWindow(aDialogArgs);oCodeBlockWizard.Show(new global::Vulcan.__Usual[]{});// Create a new instance.


			oTreeV = this.TreeView ;
			// The selected item is read after the dialog closes, and the new level becomes its
			// child.
			oParentItem = (global::Vulcan.VO.TreeViewItem)global::Vulcan.__Usual.ToObject(oTreeV.GetSelectedItem(new global::Vulcan.__Usual[]{})) ;
			if ( ((global::Vulcan.__Usual)oCodeBlockWizard.Result ) == ((global::Vulcan.__Usual)1 ) ) {

				global::Vulcan.__Array parameters = oCodeBlockWizard.Values ;


				// The first field (the number caption) goes into cName; a blank entry shows an
				// error and adds nothing.
				cName = global::VulcanRTFuncs.Functions.AllTrim((string)global::VulcanRTFuncs.Functions.AsString(parameters.__GetElement(0))) ;
				if ( ((bool) (global::VulcanRTFuncs.Functions.Empty((global::Vulcan.__Usual)(cName))))) {

					((global::Vulcan.VO.TextBox)new global::Vulcan.VO.ErrorBox(global::Vulcan.__Usual._NIL,(global::Vulcan.__Usual)(Languages.Language.GetLang("LANG_YOU_MUST_ENTER_NUMBER")))).Show(new global::Vulcan.__Usual[]{}) ;
					return;

				}  
				cValue = global::VulcanRTFuncs.Functions.AllTrim((string)global::VulcanRTFuncs.Functions.AsString(parameters.__GetElement(1))) ;
				// A parent whose NameSym is #NULL is sent to the manager as an empty parent id;
				// any other parent is sent as the text of its symbol.
				if ( oParentItem.NameSym == (global::Vulcan.__Usual)new global::Vulcan.__Symbol("NULL") ) {

					nID = (int)global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"AddLevelToDB", new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)("") , (global::Vulcan.__Usual)(cValue) , (global::Vulcan.__Usual)(cName) }) ;

				}
				else {

					nID = (int)global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"AddLevelToDB", new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)global::VulcanRTFuncs.Functions.Symbol2String((global::Vulcan.__Symbol)oParentItem.NameSym) , (global::Vulcan.__Usual)(cValue) , (global::Vulcan.__Usual)(cName) }) ;

				}  
				// When AddLevelToDB returns zero, the tree stays unchanged.
				if ( !((bool) (nID == 0))) {

					// The text is the number, " - " and the name, so number 12 and name Sales give
					// "12 - Sales".
					global::Vulcan.VO.TreeViewItem oCurr = new global::Vulcan.VO.TreeViewItem(new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)(cName) , (global::Vulcan.__Usual)(cName + " - " + cValue) , global::Vulcan.__Usual._NIL , (global::Vulcan.__Usual)(1) , (global::Vulcan.__Usual)(1) }) ;
					// The symbol is built from the text of the new id, and GetSelectedLevelID
					// reads it back with Val.
					oCurr.NameSym = (global::Vulcan.__Usual)global::VulcanRTFuncs.Functions.String2Symbol(global::VulcanRTFuncs.Functions.Str((global::Vulcan.__Usual)nID)) ;
					if ( oParentItem.NameSym == (global::Vulcan.__Usual)new global::Vulcan.__Symbol("NULL") ) {

						// Only items added under a #NULL parent are shown in bold.
						oCurr.Bold = (global::Vulcan.__Usual)true ;

					}  
					oTreeV.AddItem(oParentItem.NameSym , global::Vulcan.__Usual.op_Implicit((object)oCurr)) ;
					this.oTreeView.EnsureVisible(global::Vulcan.__Usual.op_Implicit((object)oCurr)) ;

				}  

			}  
		} 

		/// <summary>
		/// Rebuilds the tree from the manager's rows: a #PROJECT item titled cRootName goes under
		/// #ROOT, then each row is attached under its parent's symbol in the order the manager
		/// gives the rows.
		/// </summary>
		public virtual void BuildTreeView(string cRootName) 
{
				// When GetLevels returns false, the method returns before adding anything, the
				// root included, and before EndGet.
				if ( !((bool)global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"GetLevels", new global::Vulcan.__Usual[]{})) ) 
				return;
			
				global::Vulcan.VO.TreeViewItem oCurrentTreeItem= new global::Vulcan.VO.TreeViewItem(new global::Vulcan.__Usual[]{}) ;
				oCurrentTreeItem.NameSym = (global::Vulcan.__Usual)new global::Vulcan.__Symbol("PROJECT") ;
				// The root gets a TreeItemDesc built with 3 as its Value, while each level row
				// takes its Value from the manager.
				oCurrentTreeItem.Value = global::Vulcan.__Usual.op_Implicit((object)new TreeItemDesc((global::Vulcan.__Usual)3)) ;
				oCurrentTreeItem.TextValue = (global::Vulcan.__Usual)cRootName ;
				oCurrentTreeItem.StateImageIndex = (global::Vulcan.__Usual)3 ;
				this.oTreeView.AddItem((global::Vulcan.__Usual)new global::Vulcan.__Symbol("ROOT") , global::Vulcan.__Usual.op_Implicit((object)oCurrentTreeItem)) ;
				// Has and Skip(1) step through the manager's current rows, so each Get* call
				// inside the loop reads the same row.
				while ( (bool)global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"Has", new global::Vulcan.__Usual[]{})) 
				{
					oCurrentTreeItem = new global::Vulcan.VO.TreeViewItem(new global::Vulcan.__Usual[]{}) ;

					global::Vulcan.__Symbol oParent ;


					// A parent id that compares inexactly equal to "NIL" attaches the row straight
					// under #PROJECT; any other parent id is turned into a symbol after the
					// manager is asked again.
					if ( global::Vulcan.__Usual.__InexactEquals(global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"GetParentLevelId", new global::Vulcan.__Usual[]{}), "NIL")) {

						oParent = new global::Vulcan.__Symbol("PROJECT") ;

					}
					else {

						oParent = global::VulcanRTFuncs.Functions.String2Symbol((string)global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"GetParentLevelId", new global::Vulcan.__Usual[]{})) ;

					}  
					// Every level loaded here is bold, which differs from AddLevel, where only
					// items under a #NULL parent are bold.
					oCurrentTreeItem.Bold = (global::Vulcan.__Usual)true ;
					oCurrentTreeItem.NameSym = (global::Vulcan.__Usual)global::VulcanRTFuncs.Functions.String2Symbol((string)global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"GetLevelId", new global::Vulcan.__Usual[]{})) ;
					oCurrentTreeItem.Value = global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"GetLevelValue", new global::Vulcan.__Usual[]{}) ;
					oCurrentTreeItem.TextValue = global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"GetLevelTextValue", new global::Vulcan.__Usual[]{}) ;
					oCurrentTreeItem.StateImageIndex = (global::Vulcan.__Usual)3 ;
					this.oTreeView.AddItem((global::Vulcan.__Usual)(oParent) , global::Vulcan.__Usual.op_Implicit((object)oCurrentTreeItem)) ;
					global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"Skip", new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)1});

				}  
				// EndGet closes the row pass, and it is reached only after the loop has finished.
				global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"EndGet", new global::Vulcan.__Usual[]{});
			
				this.oTreeView.Expand((global::Vulcan.__Usual)new global::Vulcan.__Symbol("PROJECT"));
			} 

/// <summary>
/// Deletes the selected level after a yes/no warning, first from the manager and then from the
/// tree.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual void DeleteLevel(params global::Vulcan.__Usual[] uaArgs) {
			global::Vulcan.VO.TreeView oTreeV ;

			global::Vulcan.VO.TreeViewItem oCurrent ;

			global::Vulcan.VO.TreeViewItem oParent ;

			oTreeV = this.TreeView ;
			oCurrent = (global::Vulcan.VO.TreeViewItem)global::Vulcan.__Usual.ToObject(oTreeV.GetSelectedItem(new global::Vulcan.__Usual[]{})) ;
			// The parent is looked up while the item is still in the tree, so it can be scrolled
			// into view after the item is removed.
			oParent = (global::Vulcan.VO.TreeViewItem)global::Vulcan.__Usual.ToObject(oTreeV.GetParentItem(oCurrent.NameSym)) ;
			if ( ((bool) (global::Library.Functions.YesNoWarningBox(Languages.Language.GetLang("LANG_DELETE_LEVEL") , (string)((global::Vulcan.__Usual)(Languages.Language.GetLang("LANG_CONFIRM_DELETE") + " ") + oCurrent.TextValue ) ,this))) ) {
				// The item is removed from the tree only when DeleteLevelFromDB returns true.
				if  ( (bool)global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"DeleteLevelFromDB", new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)global::VulcanRTFuncs.Functions.Symbol2String((global::Vulcan.__Symbol)oCurrent.NameSym)}) ) {
					oTreeV.DeleteItem(oCurrent.NameSym) ;
					this.oTreeView.EnsureVisible(global::Vulcan.__Usual.op_Implicit((object)oParent)) ;
				}  

			}  
		} 

		/// <summary>
		/// Returns the id stored by the last selection change that reached the owner, not a fresh
		/// read of the tree.
		/// </summary>
		public virtual int CurrentLevel {
			get {
				return (System.Int32)(nLevelID) ;
			}
		}
			
		
/// <summary>
/// Returns the selected item, or null when nothing is selected.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual global::Vulcan.VO.TreeViewItem GetSelectedItem(params global::Vulcan.__Usual[] uaArgs) 
		{
			global::Vulcan.VO.TreeViewItem oItem ;


			oItem = (global::Vulcan.VO.TreeViewItem)global::Vulcan.__Usual.ToObject(oTreeView.GetSelectedItem(new global::Vulcan.__Usual[]{})) ;
			return (global::Vulcan.VO.TreeViewItem)((oItem) as global::Vulcan.VO.TreeViewItem) ;
		}
		
/// <summary>
/// Drops the first five characters of the selected item's symbol text and returns Val of the rest,
/// so "ABCDE17" gives 17; it returns 0 when nothing is selected.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual int GetSelectedItemID(params global::Vulcan.__Usual[] uaArgs) 
		{
			global::Vulcan.VO.TreeViewItem oItem ;


			oItem = (global::Vulcan.VO.TreeViewItem)global::Vulcan.__Usual.ToObject(oTreeView.GetSelectedItem(new global::Vulcan.__Usual[]{})) ;

			if ( !global::VulcanRTFuncs.Functions.Empty(global::Vulcan.__Usual.op_Implicit((object)oItem)) )
				return (System.Int32)(global::VulcanRTFuncs.Functions.Val(global::VulcanRTFuncs.Functions.SubStr((global::Vulcan.__Usual)global::VulcanRTFuncs.Functions.Symbol2String((global::Vulcan.__Symbol)oItem.NameSym),(global::Vulcan.__Usual)6))) ;
			else
				return (System.Int32)(0) ;
		}
		
/// <summary>
/// Returns Val of the selected item's whole symbol text, so a level symbol "42" gives 42 and
/// "PROJECT" gives 0; it also returns 0 when nothing is selected.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual int GetSelectedLevelID(params global::Vulcan.__Usual[] uaArgs) 
		{
			global::Vulcan.VO.TreeViewItem oItem ;


			oItem = (global::Vulcan.VO.TreeViewItem)global::Vulcan.__Usual.ToObject(oTreeView.GetSelectedItem(new global::Vulcan.__Usual[]{})) ;

			if ( !global::VulcanRTFuncs.Functions.Empty(global::Vulcan.__Usual.op_Implicit((object)oItem)) )
				return (System.Int32)(global::VulcanRTFuncs.Functions.Val(global::VulcanRTFuncs.Functions.Symbol2String((global::Vulcan.__Symbol)oItem.NameSym))) ;
			else
				return (System.Int32)(0) ;
		}
		
		/// <summary>
		/// Empty in this class; the base constructor leaves the pane layout alone, and a subclass
		/// overrides this method to set up its own panes.
		/// </summary>
		virtual protected  void SetCustomLayout() {

		} 

/// <summary>
/// Returns the text after " - ", reading from position At + 3: for "12 - Sales", At is 3, so
/// reading starts at 6 and gives "Sales"; it returns an empty string when nothing is selected.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual string GetSelectedLevelName(params global::Vulcan.__Usual[] uaArgs) 
		{
			global::Vulcan.VO.TreeViewItem oItem ;


			oItem = (global::Vulcan.VO.TreeViewItem)global::Vulcan.__Usual.ToObject(oTreeView.GetSelectedItem(new global::Vulcan.__Usual[]{})) ;

			if ( !global::VulcanRTFuncs.Functions.Empty(global::Vulcan.__Usual.op_Implicit((object)oItem)) )
				return (System.String)(global::VulcanRTFuncs.Functions.SubStr((global::Vulcan.__Usual)(oItem.TextValue),(global::Vulcan.__Usual)checked(global::VulcanRTFuncs.Functions.At(" - " , (string)oItem.TextValue) - 1 + 4))) ;
			else
				return "" ;
		}
		
/// <summary>
/// After the base handling runs, a double-click sends OK to the owner, but only when the owner has
/// an OK method and the tree view does not have style 256.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { "oTVME" })]
		public override global::Vulcan.__Usual TreeViewMouseButtonDoubleClick(params global::Vulcan.__Usual[] uaArgs) 
		{
			global::Vulcan.__Usual oTVME = uaArgs != null && uaArgs.Length>0 ? uaArgs[0] : global::Vulcan.__Usual._NIL;



			base. TreeViewMouseButtonDoubleClick(oTVME ) ;

			if ( ((bool)global::VulcanRTFuncs.Functions.IsMethod(global::Vulcan.__Usual.ToObject(this.Owner),@"OK"))&& ! this.oTreeView.HasStyle(256)) {

				global::VulcanRTFuncs.Functions.Send(this.Owner , (global::Vulcan.__Usual)new global::Vulcan.__Symbol("OK")) ;

			}  

			return global::Vulcan.__Usual._NIL;
		}
		
/// <summary>
/// Returns the selected item's Value, or a NULL usual when nothing is selected.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual global::Vulcan.__Usual GetSelectedValue(params global::Vulcan.__Usual[] uaArgs) 
		{
			global::Vulcan.VO.TreeViewItem oItem ;


			oItem = (global::Vulcan.VO.TreeViewItem)global::Vulcan.__Usual.ToObject(oTreeView.GetSelectedItem(new global::Vulcan.__Usual[]{})) ;
			if ( (bool) (!(global::VulcanRTFuncs.Functions.Empty(global::Vulcan.__Usual.op_Implicit((object)oItem))))) {

				return (global::Vulcan.__Usual)(oItem.Value ) ;

			}
			else {

				return global::Vulcan.__Usual.op_Implicit((object)null) ;

			}  
		} 

/// <summary>
/// The tree view's context menu is destroyed and its reference cleared before the base window is
/// destroyed.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { })]
		public override global::Vulcan.__Usual Destroy(params global::Vulcan.__Usual[] uaArgs) {


			if ( oTreeView.ContextMenu != global::Vulcan.__Usual.op_Implicit((object)null) ) {

				global::VulcanRTFuncs.Functions.__InternalSend(oTreeView.ContextMenu , @"Destroy", new global::Vulcan.__Usual[]{});
				oTreeView.ContextMenu = global::Vulcan.__Usual.op_Implicit((object)null) ;

			}  

			return base. Destroy( ) ;
		}
		
		public virtual global::Vulcan.__Usual Manager {
			get {
				return (global::Vulcan.__Usual)(oManager) ;
			}
		}
			

/// <summary>
/// Passes the control and key code on to the owner's ONKEY when the owner has one; the method
/// returns NIL in every case.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { "oCon", "wKeyCode" })]
		public virtual global::Vulcan.__Usual OnKey(params global::Vulcan.__Usual[] uaArgs) 
		{
			global::Vulcan.__Usual oCon = uaArgs != null && uaArgs.Length>0 ? uaArgs[0] : global::Vulcan.__Usual._NIL;

			global::Vulcan.__Usual wKeyCode = uaArgs != null && uaArgs.Length>1 ? uaArgs[1] : global::Vulcan.__Usual._NIL;



			if ( !((bool)global::VulcanRTFuncs.Functions.IsMethod(global::Vulcan.__Usual.ToObject(this.Owner),@"ONKEY")) ) 
			return global::Vulcan.__Usual._NIL;
		 
		 
		 	global::VulcanRTFuncs.Functions.Send(new global::Vulcan.__Usual[]{this.Owner, (global::Vulcan.__Usual)new global::Vulcan.__Symbol("ONKEY"), oCon, wKeyCode} ) ;

			return global::Vulcan.__Usual._NIL;
		} 

/// <summary>
/// Handles only search keys: key code 70 while key 17 is down (GetKeyState has a negative result)
/// opens the search box.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { "oCon", "wKeyCode" })]
		public virtual global::Vulcan.__Usual OnKeyDown(params global::Vulcan.__Usual[] uaArgs) 
		{
			global::Vulcan.__Usual oCon ;

			global::Vulcan.__Usual wKeyCode = uaArgs != null && uaArgs.Length>1 ? uaArgs[1] : global::Vulcan.__Usual._NIL;


			oCon = uaArgs != null && uaArgs.Length>0 ? uaArgs[0] : global::Vulcan.__Usual._NIL;
			if ( global::VulcanVOWin32APILibrary.Functions.GetKeyState(17) <  (short)0 && wKeyCode == (global::Vulcan.__Usual)70u )  
				this._ShowSearchBox() ;
			else
				if ( wKeyCode == (global::Vulcan.__Usual)114u  || (global::VulcanVOWin32APILibrary.Functions.GetKeyState(17) <  (short)0 && wKeyCode == (global::Vulcan.__Usual)71u) ) {

					if ( ((bool) (!global::VulcanRTFuncs.Functions.Empty((global::Vulcan.__Usual)cSearchString))))  {

						this.SearchNext() ;

					}

				}  

			return global::Vulcan.__Usual._NIL;
		}
		
/// <summary>
/// Passes lNext on to the owner's ONTABKEY, giving this window in place of oControl.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { "oControl", "lNext" })]
		public virtual global::Vulcan.__Usual OnTabKey(params global::Vulcan.__Usual[] uaArgs) 
		{
			global::Vulcan.__Usual oControl = uaArgs != null && uaArgs.Length>0 ? uaArgs[0] : global::Vulcan.__Usual._NIL;

			global::Vulcan.__Usual lNext = uaArgs != null && uaArgs.Length>1 ? uaArgs[1] : global::Vulcan.__Usual._NIL;



			if ( ((bool)global::VulcanRTFuncs.Functions.IsMethod(global::Vulcan.__Usual.ToObject(this.Owner),@"ONTABKEY")) ) {

				global::VulcanRTFuncs.Functions.Send(new global::Vulcan.__Usual[]{this.Owner , (global::Vulcan.__Usual)new global::Vulcan.__Symbol("ONTABKEY") , global::Vulcan.__Usual.op_Implicit((object)this) , lNext} ) ;

			}  

			return global::Vulcan.__Usual._NIL;
		}
		
/// <summary>
/// Splits the selected item's text into its number and name parts, offers them for editing, and
/// rewrites the item only when UpdateLevelInDB returns true.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual void RenameLevel(params global::Vulcan.__Usual[] uaArgs) {
			global::Vulcan.VO.TreeView oTreeV ;

			global::Vulcan.VO.TreeViewItem oCurrent ;

			_DialogWindow oCodeBlockWizard ;


			string cValue = "" ;

			string cID = "" ;

			string cData ;


			oTreeV = this.TreeView ;
			oCurrent = (global::Vulcan.VO.TreeViewItem)global::Vulcan.__Usual.ToObject(oTreeV.GetSelectedItem(new global::Vulcan.__Usual[]{})) ;
			cData = (string)oCurrent.TextValue ;
			// For "12 - Sales", nPos is 3 and nSpace is 2, the length of the part before the
			// separator; without " - " both are 0.
			uint nPos = global::VulcanRTFuncs.Functions.At(" - " , cData) ;
			uint nSpace = nPos != (uint)0 ? checked(nPos - 1) : (uint)0 ;
			// With no separator, cValue becomes empty; otherwise nSpace characters are read for
			// it.
			cValue = (string)((uint)nSpace != (uint)0 ? global::VulcanRTFuncs.Functions.SubStr((global::Vulcan.__Usual)(cData) , (global::Vulcan.__Usual)(0) , (global::Vulcan.__Usual)(nSpace) ) :  "") ;
			// The name starts at nSpace + 4, the first character after " - ", so the example gives
			// "Sales"; with no separator the whole text is used.
			cID = nPos != (uint)0 ? (string)global::VulcanRTFuncs.Functions.SubStr((global::Vulcan.__Usual)cData , (global::Vulcan.__Usual)checked(nSpace + 4)) : cData ;


			global::Vulcan.__Usual[] aDialogArgs = new global::Vulcan.__Usual[9];// Initialize the array.

			aDialogArgs[0] = global::Vulcan.__Usual.op_Implicit((object)this) ;
			aDialogArgs[1] = (global::Vulcan.__Usual)2 ;
			aDialogArgs[2] = (global::Vulcan.__Usual)Languages.Language.GetLang("LANG_RENAME_LEVEL") ;
			global::Vulcan.__Array aCaptions = new global::Vulcan.__Array(new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)Languages.Language.GetLang("LANG_NUMBER"),(global::Vulcan.__Usual)Languages.Language.GetLang("LANG_NAME")});

			aDialogArgs[3]=(global::Vulcan.__Usual)aCaptions;
			global::Vulcan.__Array aTypes = new global::Vulcan.__Array(new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)"C",(global::Vulcan.__Usual)"C"});

			aDialogArgs[4]=(global::Vulcan.__Usual)aTypes;
			// The parts found above become the defaults, with the number first and the name
			// second, matching the captions.
			global::Vulcan.__Array aDefaults = new global::Vulcan.__Array(new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)cValue,(global::Vulcan.__Usual)cID});

			aDialogArgs[5]=(global::Vulcan.__Usual)aDefaults;
			aDialogArgs[6]= global::Vulcan.__Usual._NIL ;
			global::Vulcan.__Array aWidths = new global::Vulcan.__Array(new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)25,(global::Vulcan.__Usual)120});

			aDialogArgs[7]=(global::Vulcan.__Usual)aWidths;
			global::Vulcan.__Array aLimits = new global::Vulcan.__Array(new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)2,(global::Vulcan.__Usual)100});

			aDialogArgs[8]=(global::Vulcan.__Usual)aLimits;
			oCodeBlockWizard = new _DialogWindow(aDialogArgs);oCodeBlockWizard.Show(new global::Vulcan.__Usual[]{});// Create a new instance.


			if ( ((global::Vulcan.__Usual)oCodeBlockWizard.Result ) == ((global::Vulcan.__Usual)1 ) ) {

				global::Vulcan.__Array parameters = oCodeBlockWizard.Values ;


				// Here cValue takes the first field (the number) and must not be blank; cID takes
				// the second field (the name).
				cValue = (string)global::VulcanRTFuncs.Functions.AllTrim((string)global::VulcanRTFuncs.Functions.AsString(parameters.__GetElement(0))) ;
				if ( ((bool) (global::VulcanRTFuncs.Functions.Empty((global::Vulcan.__Usual)(cValue))))) {

					((global::Vulcan.VO.TextBox)new global::Vulcan.VO.ErrorBox(global::Vulcan.__Usual._NIL,(global::Vulcan.__Usual)(Languages.Language.GetLang("LANG_YOU_MUST_ENTER_NUMBER")))).Show(new global::Vulcan.__Usual[]{}) ;
					return;

				}  
				cID = (string)global::VulcanRTFuncs.Functions.AllTrim((string)global::VulcanRTFuncs.Functions.AsString(parameters.__GetElement(1))) ;
				// The manager gets the level id, then the name, then the number.
				if ( (bool)global::VulcanRTFuncs.Functions.__InternalSend(this.Manager, @"UpdateLevelInDB", new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)global::VulcanRTFuncs.Functions.Symbol2String((global::Vulcan.__Symbol)oCurrent.NameSym) , (global::Vulcan.__Usual)cID , (global::Vulcan.__Usual)cValue}) ) {

					// The display text is rebuilt in the same "number - name" form that AddLevel
					// writes, and SetItemAttributes pushes it to the control.
					oCurrent.TextValue = (global::Vulcan.__Usual)(cValue + " - " + cID ) ;
					oTreeV.SetItemAttributes(global::Vulcan.__Usual.op_Implicit((object)oCurrent)) ;
					this.oTreeView.EnsureVisible(oCurrent.NameSym) ;

				}  

			}  

			return;
		} 

/// <summary>
/// Searches again with the stored text, with no dialog.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual void SearchNext(params global::Vulcan.__Usual[] uaArgs) {
			this.Search(cSearchString ) ;
		} 

/// <summary>
/// Focus goes to the tree view rather than to the window.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { })]
		public override global::Vulcan.__Usual SetFocus(params global::Vulcan.__Usual[] uaArgs) {
			return (global::Vulcan.__Usual)((this.oTreeView ).SetFocus() ) ;
		} 

		public virtual global::Vulcan.VO.TreeView TreeView {
			get {
				return (global::Vulcan.VO.TreeView)(oTreeView) ;
			}
		}
			

/// <summary>
/// After the base handling runs, and while the wait cursor shows, the selected level is reported to
/// the owner and the owner's menu is updated.
/// </summary>
[VulcanInternal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
		public override global::Vulcan.__Usual TreeViewSelectionChanged(params global::Vulcan.__Usual[] uaArgs) 
{
			global::Vulcan.__Usual oEvent = uaArgs != null && uaArgs.Length>0 ? uaArgs[0] : global::Vulcan.__Usual._NIL;

						
			
			base.TreeViewSelectionChanged((global::Vulcan.__Usual)(oEvent)) ;

			global::Library.Functions.ShowWaitCursor() ;
			// The level is reported only when the owner has LEVELSELECTIONCHANGED and key 16 is
			// not down (GetKeyState is not negative); otherwise nLevelID keeps its old value.
			if ( ((bool)global::VulcanRTFuncs.Functions.IsMethod(global::Vulcan.__Usual.ToObject(this.Owner),@"LEVELSELECTIONCHANGED")) && global::VulcanVOWin32APILibrary.Functions.GetKeyState(16) >=  (short)0 )  {

				this.nLevelID = (int)this.GetSelectedLevelID() ;
				// A zero id, such as the one from the #PROJECT root, is stored but not sent to the
				// owner.
				if ( ((bool) (!global::VulcanRTFuncs.Functions.Empty((global::Vulcan.__Usual)(this.nLevelID))))) {

					global::VulcanRTFuncs.Functions.__InternalSend(this.Owner , @"LevelSelectionChanged" , new global::Vulcan.__Usual[]{(global::Vulcan.__Usual)(this.nLevelID)} ) ;

				}  

			}  

			// DecideMenu receives the selected item itself, and is called only when an item is
			// selected.
			if ( (bool)global::VulcanRTFuncs.Functions.IsMethod(global::Vulcan.__Usual.ToObject(this.Owner),@"DECIDEMENU") ) {

				global::Vulcan.VO.TreeViewItem oItem = this.GetSelectedItem() ;
				if ( !global::VulcanRTFuncs.Functions.Empty(global::Vulcan.__Usual.op_Implicit((object)oItem)) ) {

					global::VulcanRTFuncs.Functions.__InternalSend(this.Owner , @"DecideMenu" , new global::Vulcan.__Usual[]{global::Vulcan.__Usual.op_Implicit((object)oItem)} ) ;

				}  

			}  

			global::Library.Functions.ShowNormalCursor() ;
			return global::Vulcan.__Usual._NIL;
		}
	} 
}
