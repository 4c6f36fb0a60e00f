/// <summary>
/// The TreeView class.
/// </summary>

using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Vulcan;
using Vulcan.VO;

using Microsoft.Win32;
using Npgsql;
using System.ServiceModel;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Wraps a VO tree view so that keyboard, focus and mouse events are passed on to owner methods,
/// each checked by name with IsMethod before it is sent, and adds a drag of one item onto another.
/// Dispatch keeps the drag state in fields across messages: a right-button press records the source
/// item, each left-held mouse move picks and highlights a target, and the left-button release hands
/// both items to the owner. cCollapse and cExpand act on a named item and then on the following
/// aTreeItems rows that IsBelow places inside its subtree. SetItemValue writes an item's Value into
/// the matching aValues row.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class Explorer_TreeView : Vulcan.VO.TreeView {
	public Explorer_TreeView(params __Usual[] args) : base(args) { }

    #region Field Section
    /// <summary>
    /// Kept apart from Owner: the IRQ, Pointer and Irq_TVDrop calls in Dispatch go to this object,
    /// while the key and focus notifications go to Owner.
    /// </summary>
    protected object _oOwner;
    /// <summary>
    /// Set on each right-button press to the item under the cursor and kept until the next press; a
    /// left-held mouse move only starts a drag while it is not null.
    /// </summary>
    protected Vulcan.VO.TreeViewItem _tvDragItem;
    /// <summary>
    /// The last target found by a left-held mouse move, whether or not it passed the drop rules.
    /// </summary>
    protected Vulcan.VO.TreeViewItem _tvDropItem;
    /// <summary>
    /// True only while the most recent left-held move found a valid target, so a left-button
    /// release acts only after such a move.
    /// </summary>
    protected bool _lDragging;
    /// <summary>
    /// Must be true, through CanDrag, before any mouse move is treated as a drag.
    /// </summary>
    protected bool _lCanDrag;
    #endregion
    #region Assign/Access Section
    // Accessor for the _lCanDrag field.
    public override bool CanDrag {
        get { 
        	bool CanDrag = _lCanDrag;
            return CanDrag; 
        }
        set {
        	this._lCanDrag = value;
        }
    }
    // Accessor for the aTreeItems field.
    public override __Usual TreeItems {
        get { 
        	__Usual TreeItems = (__Usual)this.aTreeItems;
            return TreeItems; 
        }
    }
    #endregion

    #region Methods Section
    #region Method FocusChange
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oFCE" })]
    public override __Usual FocusChange(params __Usual[] args) {
        // A call without arguments leaves oFce at its default, and that value is what the owner
        // and the base class receive.
        __Usual RetVal, oFce = default(__Usual);
        if (args != null) {
            if (args.Length > 0) {
                oFce = args[0];
            }
        }
        // The owner is told first, with this tree view and the event, so its handler runs before
        // the base class processes the focus change; the base result is what gets returned.
        if (Functions.IsMethod(__Usual.ToObject(this.Owner), "TREEVIEWFOCUSCHANGED")) {
            {
            	__Usual[] __temp_1 = new Vulcan.__Usual[4];
            	__temp_1[0] = this.Owner;
            	__temp_1[1] = (__Usual)new Vulcan.__Symbol("TREEVIEWFOCUSCHANGED");
            	__temp_1[2] = __Usual.op_Implicit(this);
            	__temp_1[3] = oFce;
            	Functions.Send(__temp_1);
            }
 
        }

        {
        	__Usual[] __temp_2 = new Vulcan.__Usual[1];
        	__temp_2[0] = oFce;
        	RetVal = base.FocusChange(__temp_2);
        }

        return RetVal;
    }
    #endregion
    #region Method cCollapse
    public override __Usual cCollapse(Vulcan.__Symbol xItem) {
        Vulcan.__Usual RetVal;
        af oScope = new af();
        oScope.xItem = xItem;
        // AScan returns 0 when no row matches, so the loop then starts at row 1 and collapses only
        // the leading rows that lie below xItem.
        int nCounter;
        this.Collapse(new Vulcan.__Usual[]{(__Usual)oScope.xItem});
        // The scan starts one past the collapsed item and runs while items lie under it, so
        // this relies on aTreeItems listing each branch's items together, in tree order.
        for (nCounter = (int)(Functions.AScan(new Vulcan.__Usual[]{(__Usual)this.aTreeItems, (__Usual)(Vulcan.Codeblock)new Codeblocks.t(oScope)}) + 1u);
            (nCounter <= (int)Functions.Len(this.aTreeItems)) && this.IsBelow(this.aTreeItems.__GetElement(new int[]{nCounter - 1, 0}), oScope.xItem);
            nCounter++) {
            // Each item of the subtree is collapsed too, not just the named item.
            this.Collapse(new Vulcan.__Usual[]{this.aTreeItems.__GetElement(new int[]{nCounter - 1, 0})});
        }
        RetVal = Vulcan.__Usual._NIL;

        return RetVal;
    }
    #endregion

    #region Method Dispatch
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual Dispatch(params __Usual[] args) {
        __Usual RetVal, oEvent = default(__Usual);
        if (args != null) {
            if (args.Length > 0) {
                oEvent = args[0];
            }
        }
        
        // oEvent
        // WM_KEYDOWN
        if (Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == 256u) {
			if ((Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == 13u) || (Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == 27u) || (Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == 45u)) {
				// ENTER, ESCAPE or INSERT is pressed, if the owner has an IRQ method, call it.
				if (Functions.IsMethod(_oOwner, "IRQ")) {
					Functions.__InternalSend(__Usual.op_Implicit(_oOwner),"IRQ",new Vulcan.__Usual[]{Functions.IVarGet(__Usual.ToObject(oEvent), "wParam"),(__Usual)new Vulcan.__Symbol("TVDATEN")});
				}
			}
			// Enter goes to ONRETURNKEYDOWN when the owner has it; otherwise Enter, like any other
			// key, goes to ONKEYDOWN. Either way the key-down still reaches base.Dispatch at the
			// end.
			if ((Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == 13u) && (Functions.IsMethod(__Usual.ToObject(this.Owner), "ONRETURNKEYDOWN")) == true) {
                Functions.Send(new Vulcan.__Usual[]{this.Owner,(__Usual)new Vulcan.__Symbol("ONRETURNKEYDOWN"),__Usual.op_Implicit(this)});
            } else if (Functions.IsMethod(__Usual.ToObject(this.Owner), "ONKEYDOWN")) {
                Functions.Send(new Vulcan.__Usual[]{this.Owner,(__Usual)new Vulcan.__Symbol("ONKEYDOWN"),__Usual.op_Implicit(this),Functions.IVarGet(__Usual.ToObject(oEvent), "wParam")});
            }
        } else if (Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == 135u) {
            // Message 135 is WM_GETDLGCODE; for Enter with an ONRETURNKEYDOWN owner method this
            // returns 1 at once and base.Dispatch is skipped.
            if ((Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == 13u) && (Functions.IsMethod(__Usual.ToObject(this.Owner), "ONRETURNKEYDOWN")) == true) {
                Functions.Send(new Vulcan.__Usual[]{this.Owner,(__Usual)new Vulcan.__Symbol("ONRETURNKEYDOWN"),__Usual.op_Implicit(this)});
                RetVal = 1;
                return RetVal;
            }
        // WM_KEYUP
        } else if (Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == 257u) {
            // Key-up of Enter reaches ONRETURNKEY and returns 1 without base.Dispatch; any other
            // key, or Enter when ONRETURNKEY is missing, goes to ONKEY and on to the base class.
            if ((Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == 13u) && (Functions.IsMethod(__Usual.ToObject(this.Owner), "ONRETURNKEY")) == true) {
                Functions.Send(new Vulcan.__Usual[]{this.Owner,(__Usual)new Vulcan.__Symbol("ONRETURNKEY"),__Usual.op_Implicit(this)});
                RetVal = 1;
                return RetVal;
            } else if (Functions.IsMethod(__Usual.ToObject(this.Owner), "ONKEY")) {
                Functions.Send(new Vulcan.__Usual[]{this.Owner,(__Usual)new Vulcan.__Symbol("ONKEY"),__Usual.op_Implicit(this),Functions.IVarGet(__Usual.ToObject(oEvent), "wParam")});
            }
        // WM_RBUTTONDOWN
        } else if (Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == 516u) {
            // Windows puts the client x in the low word and y, counted from the top, in the high
            // word of lParam; VO points count y from the bottom, hence Height minus y. With a
            // height of 200 and a press at y 30, the lookup uses y 170.
            this._tvDragItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(this.GetItemAtPosition(new Vulcan.__Usual[]{__Usual.op_Implicit(new Vulcan.VO.Point(new Vulcan.__Usual[]{(__Usual)Functions.LoWord((uint)Functions.IVarGet(__Usual.ToObject(oEvent), "lParam")),Functions.IVarGet(__Usual.ToObject(this.Size), "Height") - (__Usual)Functions.HiWord((uint)Functions.IVarGet(__Usual.ToObject(oEvent), "lParam"))}))}));
            // The item is stored as drag source even when it is INFOROOT; only the selection is
            // skipped for it.
            if (_tvDragItem != null && _tvDragItem.NameSym != (__Usual)new Vulcan.__Symbol("INFOROOT")){
                this.SelectItem(new Vulcan.__Usual[]{_tvDragItem.NameSym});
            }
        // WM_MOUSEMOVE
        } else if (Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == 512u && Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == 1u && _tvDragItem != null && _lCanDrag) {
            // wParam 1 means the left button is held during the move; the target is found with the
            // same coordinate flip as the right-button press.
            this._tvDropItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(this.GetItemAtPosition(new Vulcan.__Usual[]{__Usual.op_Implicit(new Vulcan.VO.Point(new Vulcan.__Usual[]{(__Usual)Functions.LoWord((uint)Functions.IVarGet(__Usual.ToObject(oEvent), "lParam")),Functions.IVarGet(__Usual.ToObject(this.Size), "Height") - (__Usual)Functions.HiWord((uint)Functions.IVarGet(__Usual.ToObject(oEvent), "lParam"))}))}));
            // A drop needs a different item that is not INFOROOT, and a bold source may only drop
            // on a bold target while a non-bold source may drop on any. The source is collapsed
            // and the target shown with the drop highlight.
            if (_tvDropItem != null && __Usual.__InexactNotEquals(_tvDragItem.NameSym, _tvDropItem.NameSym) && (_tvDropItem.NameSym != (__Usual)new Vulcan.__Symbol("INFOROOT")) && (((bool)_tvDragItem.Bold && (bool)_tvDropItem.Bold) || !_tvDragItem.Bold)){
                _lDragging = true;
                this.Collapse(new Vulcan.__Usual[]{_tvDragItem.NameSym});
                this.SelectItem(new Vulcan.__Usual[]{_tvDropItem.NameSym,(__Usual)new Vulcan.__Symbol("DROPHIGHLIGHT")});
            }
            else {
                _lDragging = false;
                // An empty symbol with DROPHIGHLIGHT leaves no item marked as target after a move
                // over no item or an invalid one.
                this.SelectItem(new Vulcan.__Usual[]{(__Usual)new Vulcan.__Symbol((string)null),(__Usual)new Vulcan.__Symbol("DROPHIGHLIGHT")});
            }
        // WM_LBUTTONUP
        } else if (Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == 514u && _lDragging) {
            // The owner's Pointer is replaced before the flag is reset and the owner is called.
            Functions.IVarPut(_oOwner, "Pointer", __Usual.op_Implicit(new Vulcan.VO.Pointer(new Vulcan.__Usual[]{6})));
            _lDragging = false;
            // Irq_TVDrop gets source then target; since a failed move clears _lDragging, the
            // target held here is one that passed the drop rules.
            if ((_tvDropItem != null) && Functions.IsMethod(_oOwner, "IRQ_TVDROP")) {
                Functions.__InternalSend(__Usual.op_Implicit(_oOwner),"Irq_TVDrop",new Vulcan.__Usual[]{__Usual.op_Implicit(_tvDragItem),__Usual.op_Implicit(_tvDropItem)});
                
            }
        }
        
        {
        	__Usual[] __temp_3 = new Vulcan.__Usual[1];
        	__temp_3[0] = oEvent;
        	// Every message that has not returned 1 above, handled keys and mouse messages
        	// included, reaches base.Dispatch, and its result is returned.
        	RetVal = base.Dispatch(__temp_3);
        }

        return RetVal;
    }
    #endregion
    #region Method cExpand
    public override __Usual cExpand(Vulcan.__Symbol xItem) {
        Vulcan.__Usual RetVal;
        ag oScope = new ag();
        oScope.xItem = xItem;
        int nCounter;
        // The named item is expanded before the walk, so it opens even when AScan finds no row for
        // it.
        this.Expand(new Vulcan.__Usual[]{(__Usual)oScope.xItem});
        // Expansion walks forward from the named item over consecutive entries below it and
        // stops at the first item outside its subtree or at the end of aTreeItems.
        for (nCounter = (int)(Functions.AScan(new Vulcan.__Usual[]{(__Usual)this.aTreeItems, (__Usual)(Vulcan.Codeblock)new Codeblocks.v(oScope)}) + 1u);
            (nCounter <= (int)Functions.Len(this.aTreeItems)) && this.IsBelow(this.aTreeItems.__GetElement(new int[]{nCounter - 1, 0}), oScope.xItem);
            nCounter++) {
            // Each subtree row is expanded, so the whole branch ends up open, not just its top
            // level.
            this.Expand(new Vulcan.__Usual[]{this.aTreeItems.__GetElement(new int[]{nCounter - 1, 0})});
        }
        RetVal = Vulcan.__Usual._NIL;

        return RetVal;
    }
    #endregion
    // True when symAncestor is found among the ancestors of xItem.
    private bool IsBelow(__Usual xItem, Vulcan.__Symbol symAncestor) {
        // The climb starts at the parent, so an item never counts as below itself: with A over B
        // over C, IsBelow(C, A) checks B, then finds A and returns true, while IsBelow(A, A) is
        // false.
        __Usual oParent = this.GetParentItem(new Vulcan.__Usual[]{xItem});
        // The climb ends when GetParentItem yields null at the top of the tree.
        while (oParent != __Usual.op_Implicit((object)null)) {
            if (Functions.IVarGet(__Usual.ToObject(oParent), "NameSym") == (__Usual)symAncestor) {
                return true;
            }
            // The parent's NameSym is used to look up the next ancestor.
            oParent = this.GetParentItem(new Vulcan.__Usual[]{Functions.IVarGet(__Usual.ToObject(oParent), "NameSym")});
        }
        return false;
    }
    #region Method SetItemValue
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem" })]
    public override __Usual SetItemValue(params __Usual[] args) {
        Vulcan.__Usual RetVal;
        ah oScope = new ah();
        int nElement;
        if (args != null){
            if (args.Length > 0){
                oScope.oItem = args[0];
            }
        }
        // nElement is the 1-based row of aValues that AScan matches, or 0 when none does; with no
        // match the call changes nothing.
        nElement = (int)Functions.AScan(new Vulcan.__Usual[]{(__Usual)this.aValues, (__Usual)(Vulcan.Codeblock)new Codeblocks.w(oScope)});
        if ((nElement > 0)){
            // The second column of that row (index 1 here) takes the item's Value; the first
            // column is left as is.
            this.aValues.__SetElement(Functions.IVarGet(__Usual.ToObject(oScope.oItem), "Value"), new int[]{nElement - 1, 1});
        }
        RetVal = Vulcan.__Usual._NIL;

        return RetVal;
    }
    #endregion
    #endregion

    #region Property Section

    // Accessor for the aValues field.
    public override __Usual Values {
        get { 
        	__Usual Values = (__Usual)this.aValues;
            return Values; 
        }
    }
    #endregion

}
