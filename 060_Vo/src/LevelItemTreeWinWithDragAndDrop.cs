/*
 * Lets records be dragged onto a level tree and moved into the LevelItem they are dropped on.
 * While dragging, DoMouseDrag converts the pointer position to tree coordinates and
 * drop-highlights the item under it. On release, DoMouseButtonUp finds the item the same way and,
 * if it holds a LevelItem and records are being dragged, calls DoMove. DoMove asks for
 * confirmation, then moves the DBRecords one by one behind a progress dialog.
 */
using System;using System.Runtime.CompilerServices; using System.Runtime.InteropServices; using Vulcan;using Vulcan.VO;using Torvoza.Galtenix; using Torvoza.Galtenix.Language; using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;

using VulcanVOGUIClasses;

[StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
public class LevelItemTreeWinWithDragAndDrop : LevelItemTreeWindow
{
    /// <summary>
    /// Subtracting the window origin's Y turns the caller's offset into a tree coordinate. For
    /// example, an offset of 40 with origin Y 10 shifts the mouse Y by 30.
    /// </summary>
    public virtual void DoMouseButtonUp(MouseEvent oMouseEvent,__Array aObjects,int nOffset )
        {
            nOffset-=(int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Origin),"Y");
            var oTreeViewItem=(TreeViewItem)this.TreeView.GetItemAtPosition(new Point(oMouseEvent.Position.X,oMouseEvent.Position.Y+nOffset));
            if (!VulcanRTFuncs.Functions.Empty(oTreeViewItem))
            {
                // This early return leaves the drop highlight in place when the target holds no
                // LevelItem or the record array is empty.
                if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(oTreeViewItem.Value,"LEVELITEM")||VulcanRTFuncs.Functions.ALen(aObjects)==0)
                {
                    return;
                }
                // The target is selected only when DoMove reports success. A declined confirmation
                // or a failed move leaves the selection unchanged.
                if (this.DoMove(aObjects,(LevelItem)__Usual.ToObject(oTreeViewItem.Value) ))
                {
                    this.TreeView.SelectItem(oTreeViewItem);
                }
            }
            this.TreeView.SelectItem(__Usual._NIL,new __Symbol("DROPHIGHLIGHT"),false);
            return;
        }
    /// <summary>
    /// Returns true while the pointer is over an item, which is scrolled into view and
    /// drop-highlighted. Otherwise it removes the highlight and returns false.
    /// </summary>
    public virtual bool DoMouseDrag(MouseEvent oMouseEvent,__Array aObjects,int nOffset )
        {
            nOffset-=(int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Origin),"Y");
            var oTreeViewItem=(TreeViewItem)this.TreeView.GetItemAtPosition(new Point(oMouseEvent.Position.X,oMouseEvent.Position.Y+nOffset));
            if (oTreeViewItem!=null)
            {
                this.TreeView.EnsureVisible(oTreeViewItem.NameSym);
                this.TreeView.SelectItem(oTreeViewItem.NameSym,new __Symbol("DROPHIGHLIGHT") );
                return true;
            }
            else
            {
                this.TreeView.SelectItem(__Usual._NIL,new __Symbol("DROPHIGHLIGHT"),false);
                return false;
            }
    }
    /// <summary>
    /// Returns false if the user declines. Otherwise moves the records in array order and stops at
    /// the first one MoveTo refuses, returning false. Records handled before that one are not moved
    /// back here. With an empty array the loop is skipped and the result is true.
    /// </summary>
    public override bool DoMove(__Array aObjects,LevelItem oToLevelItem )
        {
            bool lRet=false;
            if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_MOVE"),Torvoza.Galtenix.Language.Language.GetLang("LANG_MOVE"),this) )
            {
                lRet=true;
                var oProgressBarDialog=new ProgressBarDialog(this);
                var nCount__=VulcanRTFuncs.Functions.ALen(aObjects);
                oProgressBarDialog.Range=new Range(0,nCount__);
                ((Window)oProgressBarDialog).Caption=Torvoza.Galtenix.Language.Language.GetLang("LANG_MOVING");
                ((DialogWindow)oProgressBarDialog).Show(3);
                for (uint nPos=1; nPos<=nCount__; nPos++)
                {
                    // nPos counts from 1 to match the progress range 0..count, but __GetElement
                    // takes a 0-based index, hence nPos-1.
                    var oDBRecord=(DBRecord)__Usual.ToObject(aObjects.__GetElement((int)nPos-1));
                    oProgressBarDialog.Position=nPos;
                    ((ProgressDialog)oProgressBarDialog).AppendProgress(oDBRecord.Name);
                    if (!oToLevelItem.MoveTo(oDBRecord))
                    {
                        lRet=false;
                        break;
                    }
                }
                ((DialogWindow)oProgressBarDialog).EndDialog(1);
            }
            return lRet;
    }
}
