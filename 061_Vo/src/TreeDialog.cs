/// <summary>
/// A tree dialog.
/// </summary>

using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Vulcan;
using Vulcan.VO;
using Microsoft.Win32;
using Functions = VulcanRTFuncs.Functions;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TreeDialog : Vulcan.VO.DialogWindow {
    public TreeDialog(params __Usual[] args) : base(args) { }

    #region Field Section
    protected TreeWindow oTreeWindow;
    protected Vulcan.VO.PushButton oOkButton;
    protected Vulcan.VO.PushButton oCancelButton;

    protected Vulcan.__Array aID;

    protected Vulcan.__Array aSelectedLevels;
    protected Vulcan.__Array aSelectedItems;
    protected Vulcan.__Array aSelectedItemFuncNos;
    #endregion
    #region Methods Section
    #region Method Cancel
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void Cancel(params __Usual[] args) {
        EndDialog(new Vulcan.__Usual[]{0});
    }
    #endregion
    #region Method Ok
    
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual unsafe void Ok(params __Usual[] args) {
        
        // Scan through checked items and add Name-properity to
        // corresponding array.
        var nIndex = (int)1;
        Vulcan.VO.TreeViewItem oItem;
        __Array aItems;
        TreeWindowWithItems oWindow;
        Vulcan.VO.TreeView oTreeView;
        TreeItemDesc oItemDesc;
        TreeItemFuncNoDesc oItemFuncNoDesc;
        // The wait cursor and the redraw lock cover the whole scan; both are undone on the
        // normal path below and on the early return.
        this.Pointer = __Usual.op_Implicit(new Vulcan.VO.Pointer(new Vulcan.__Usual[]{5}));
        if (Functions.IsInstanceOf(oTreeWindow, "TREEWINDOWWITHITEMS"))
        {
            oWindow = (TreeWindowWithItems)this.oTreeWindow;
            // Level selection events are switched off so the scan does not set off selection
            // handlers in the tree window.
            oWindow.DisableLevelSelectionChanged = true;
        }
        VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle(new Vulcan.__Usual[0]));
        aItems = Library.Functions.TreeView_AsArray(oTreeWindow.TreeView); // Retrieve the array of items specified for inclusion in TREEWINDOW.


        // Save the selected level names in SelectedLevels property.
        oTreeView = this.oTreeWindow.TreeView;
        // Returning here leaves the dialog open, with the wait cursor and the window update lock
        // released.
        if (Functions.Empty(__Usual.op_Implicit(oTreeView)))
        {
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
            this.Pointer = __Usual.op_Implicit(new Vulcan.VO.Pointer(new Vulcan.__Usual[]{6}));
            return;
        }
        // Style 0x100 is the check-box style that Checkboxes sets; with check boxes, every checked
        // item counts, and without them only the selected item counts.
        if ((bool)((Vulcan.VO.Control)oTreeView).HasStyle(0x100))
        {
            while(nIndex <= Functions.ALen(aItems))
            {
                oItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(aItems.__GetElement(nIndex - 1));
                // The checked state is read from the live tree view by name, because the array
                // items may not carry it.
                if (Library.Functions.TreeView_ItemChecked(oTreeWindow.TreeView, (Vulcan.__Symbol)oItem.NameSym)) // To see if it is checked, look at the oTreeView, not aItems.
                {
                    if (Functions.IsObject(oItem.Value) && Functions.IsInstanceOf(__Usual.ToObject(oItem.Value), "TREEITEMDESC"))
                    {
                        oItemDesc = (TreeItemDesc)__Usual.ToObject(oItem.Value);
                        if (oItemDesc.Type == 2)
                        {
                            // Type 2 marks a leaf item, and the first five characters of its name
                            // symbol are dropped; for example, a symbol of ten characters saves
                            // characters six to ten.
                            Functions.AAdd(aSelectedItems, (__Usual)Functions.SubStr(new Vulcan.__Usual[]{(__Usual)Functions.Symbol2String((Vulcan.__Symbol)oItem.NameSym), 6})); // Save the selected item name.
                            if (Functions.IsInstanceOf(oItemDesc, "TREEITEMFUNCNODESC"))
                            {
                                oItemFuncNoDesc = (TreeItemFuncNoDesc)oItemDesc;
                                // A function number is added only for TreeItemFuncNoDesc items, so
                                // SelectedItemFuncNos can be shorter than SelectedItems and does
                                // not line up with it by index.
                                Functions.AAdd(aSelectedItemFuncNos, (__Usual)oItemFuncNoDesc.FuncNo); // Save the FuncNo for the function that SelectedItem was part of.
                            }
                        }
                        else if (oItemDesc.Type == 1)
                        {
                            // Type 1 marks a level, which is saved under its full symbol name.
                            Functions.AAdd(aSelectedLevels, (__Usual)Functions.Symbol2String((Vulcan.__Symbol)oItem.NameSym)); // Save the selected level name.
                        }
                    }
                    else if (Functions.IsObject(oItem.Value) && Functions.IsInstanceOf(__Usual.ToObject(oItem.Value), "DBITEM"))
                    {
                        // A DBITEM value is stored as the object itself, so SelectedLevels can
                        // hold both strings and DBITEM objects.
                        Functions.AAdd(aSelectedLevels, oItem.Value);
                    }
                }
                nIndex += 1;
            }
        }
        else
        {
            oItem = (Vulcan.VO.TreeViewItem)__Usual.ToObject(oTreeView.GetSelectedItem(new Vulcan.__Usual[0]));
            if (!Functions.Empty(__Usual.op_Implicit(oItem)))
            {
                if (Functions.IsObject(oItem.Value))
                {
                    if (Functions.IsInstanceOf(__Usual.ToObject(oItem.Value), "DBITEM"))
                    {
                        Functions.AAdd(aSelectedLevels, oItem.Value);
                    }
                    else if (Functions.IsInstanceOf(__Usual.ToObject(oItem.Value), "TREEITEMDESC"))
                    {
                        oItemDesc = (TreeItemDesc)__Usual.ToObject(oItem.Value);
                        if (oItemDesc.Type == 2)
                        {
                            Functions.AAdd(aSelectedItems, (__Usual)Functions.SubStr(new Vulcan.__Usual[]{(__Usual)Functions.Symbol2String((Vulcan.__Symbol)oItem.NameSym), 6})); // Save the selected item name.
                            if (Functions.IsInstanceOf(oItemDesc, "TREEITEMFUNCNODESC"))
                            {
                                oItemFuncNoDesc = (TreeItemFuncNoDesc)oItemDesc;
                                Functions.AAdd(aSelectedItemFuncNos, (__Usual)oItemFuncNoDesc.FuncNo); // Save the FuncNo for the function that SelectedItem was part of.
                            }
                        }
                        else if (oItemDesc.Type == 1)
                        {
                            Functions.AAdd(aSelectedLevels, (__Usual)Functions.Symbol2String((Vulcan.__Symbol)oItem.NameSym)); // Save the selected level name.
                        }
                    }
                    else
                    {
                        // Only the single-selection path reports a value of an unknown class; in
                        // check-box mode such items are skipped without a word.
                        Library.Functions.DebugOutput("ERROR in TreeDialog:Ok(). Item does not have value object or is of wrong class:",oItem.Value);
                    }
                }
            }
        }
        VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
        this.Pointer = __Usual.op_Implicit(new Vulcan.VO.Pointer(new Vulcan.__Usual[]{6}));
        // Result 1 tells the caller the Selected arrays were filled; Cancel ends with 0 and leaves
        // them unchanged.
        this.EndDialog(new Vulcan.__Usual[]{1});
    }
    #endregion
    #endregion
    #region Property Section
    // Accessor for the aID field.
    public override __Array Id {
        get { 
        	__Array Id = this.aID;
            return Id; 
        }
    }
    // Accessor for the oTreeWindow field.
    public virtual TreeWindow TreeWindow {
        get { 
        	TreeWindow TreeWindow = this.oTreeWindow;
            return TreeWindow; 
        }
    }
    #endregion

    #region Methods Section
    public override void Checkboxes(bool lCheckboxes) {
        ((Vulcan.VO.Control)oTreeWindow.TreeView).SetStyle(new Vulcan.__Usual[]{0x100u,lCheckboxes});
    }
    #endregion
    #region Property Section

    // Accessor for the aSelectedItems field.
    public override __Array SelectedItems {
        get { 
        	__Array SelectedItems = this.aSelectedItems;
            return SelectedItems; 
        }
    }
        // Accessor for the aSelectedItemFuncNos field.
    public override __Array SelectedItemFuncNos {
        get { 
        	__Array SelectedItemFuncNos = this.aSelectedItemFuncNos;
            return SelectedItemFuncNos; 
        }
    }
    #endregion

    // Accessor for the aSelectedLevels field.
    public override __Array SelectedLevels {
        get { 
        	__Array SelectedLevels = this.aSelectedLevels;
            return SelectedLevels; 
        }
    }

}
