/*
 * Shows the properties, representation data or relation data of IFC objects in one of three list
 * views, chosen by the selected tab and loaded by querying the project's EDM connection.
 * FillByIfcObjects turns each object into an ID string and either fills one ID directly or passes
 * several to _FillMultiple, which stores them in aIds and shows the Next/Prev buttons and a
 * position label. _Fill records the ID in cCurrID, so that TabSelect can reload it for a new tab
 * and ButtonClick can step cyclically through aIds. _Fill reads oProject.EDM and oTab, and the
 * views and buttons it touches must already be assigned before any fill method is called.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using soltaDex;
using soltaDex.edmiCOM;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;


/// <summary>
/// The IfcPropertiesListFloatWindow Window.</summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class IfcPropertiesListFloatWindow : DialogWindow
{
	public IfcPropertiesListFloatWindow(params Vulcan.__Usual[] args) : base(args) { }
    protected ListView oListView;
    protected ListView oListViewRep;
    protected ListView oListViewRel;
    protected Project oProject;
    protected MyTabControl oTab;
    /// <summary>
    /// ID most recently passed to _Fill; TabSelect reloads it and ButtonClick finds its position in
    /// aIds.
    /// </summary>
    protected string cCurrID;
    protected PushButton oPBNext;
    protected PushButton oPBPrev;
    protected FixedText oFT;
    /// <summary>
    /// IDs that Next/Prev step through, searched by ID string; it is reset to empty when a single
    /// object is shown.
    /// </summary>
    protected __Array aIds;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual DialogWindow _BuildListView(params __Usual[] a)
    {
        DialogWindow oImp;
        ListViewColumn oLC;


        // Builds a child dialog that hosts a list view sized to the dialog's canvas, with NAME and
        // VALUE columns shown as a report.
        oImp = new DialogWindow(new __Usual[] { __Usual.op_Implicit((object)this), (__Usual)"IDD_DEFDLG", (__Usual)false });
        this.oListView = new ListView(new __Usual[] {
            __Usual.op_Implicit((object)oImp),
            (__Usual)(-1),
            __Usual.op_Implicit((object)new Point()),
            __Usual.op_Implicit((object)new Dimension(new __Usual[] {
                VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(((Window)oImp).CanvasArea), "Width"),
                VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(((Window)oImp).CanvasArea), "Height") }))
        });
        ((Control)oListView).OwnerAlignment = (__Usual)10;
        ((Control)oListView).SetStyle((__Usual)8388608u, (__Usual)false);
        oImp.Show();

        oLC = new ListViewColumn(new __Usual[] { (__Usual)10 });
        oLC.NameSym = (__Usual)new __Symbol("NAME");
        oLC.Caption = (__Usual)Language.GetLang("LANG_NAME");
        oListView.AddColumn(new __Usual[] { __Usual.op_Implicit((object)oLC) });

        oLC = new ListViewColumn(new __Usual[] { (__Usual)18 });
        oLC.NameSym = (__Usual)new __Symbol("VALUE");
        oLC.Caption = (__Usual)Language.GetLang("LANG_VALUE");
        oListView.AddColumn(new __Usual[] { __Usual.op_Implicit((object)oLC) });


        oListView.ViewAs(new __Usual[] { (__Usual)new __Symbol("REPORTVIEW") });
        ((Control)oListView).Show();
        return oImp;
    }

    /// <summary>
    /// Empties the rows of all three views but leaves their groups, aIds and the stepping controls
    /// unchanged.
    /// </summary>
    private void _Clear()
    {
        oListView.DeleteAll();
        oListViewRep.DeleteAll();
        oListViewRel.DeleteAll();
    }



    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oCNE" })]
    public override __Usual TabSelect(params __Usual[] args)
    {
        __Usual oCNE = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oCNE = args[0];
        }

        // The pointer is swapped before the refill and swapped again at the end, and _Fill does
        // the same swap itself.
        this.Pointer = __Usual.op_Implicit((object)new Pointer(new __Usual[] { (__Usual)5 }));
        base.TabSelect(new __Usual[] { oCNE });
        // _Fill picks its query and target view from SelectedTab, so it runs after the base tab
        // handler; the current tab is then selected again.
        this._Fill(cCurrID);
        __Symbol symSelected = (__Symbol)((TabControl)oTab).SelectedTab;
        ((TabControl)oTab).SelectTab(new __Usual[] { (__Usual)symSelected });
        this.Pointer = __Usual.op_Implicit((object)new Pointer(new __Usual[] { (__Usual)6 }));
        return __Usual._NIL;
    }



    public virtual void FillByIfcObjects(__Array aObjects)
    {
        IfcRoot oIfcRoot;
        uint i;
        __Array aIDs = new __Array(new __Usual[0]);

        // Loop is 1-based while element access is 0-based, hence i - 1; an ID of 0 means there is
        // no database ID, so the GUID is used instead, and objects with neither are only logged
        // and skipped.
        for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aObjects); i++)
        {
            oIfcRoot = (IfcRoot)__Usual.ToObject(aObjects.__GetElement((int)i - 1));
            if (((DBRecord)oIfcRoot).ID != 0)
            {
                VulcanRTFuncs.Functions.AAdd(aIDs, (__Usual)VulcanRTFuncs.Functions.AsString((__Usual)((DBRecord)oIfcRoot).ID));
            }
            else if (!VulcanRTFuncs.Functions.Empty((__Usual)oIfcRoot.GUID))
            {
                VulcanRTFuncs.Functions.AAdd(aIDs, (__Usual)oIfcRoot.GUID);
            }
            else
            {
                Library.Functions.DebugOutput(new __Usual[] { (__Usual)"Object had no ID or GUID", __Usual.op_Implicit((object)oIfcRoot) });
                continue;
            }
        }
        // With exactly one ID, the stepping list is emptied and its controls hidden before _Fill.
        i = VulcanRTFuncs.Functions.ALen(aIDs);
        if (i == 1)
        {
            this.aIds = new __Array(new __Usual[0]);
            ((Control)oPBNext).Hide();
            ((Control)oPBPrev).Hide();
            ((Control)oFT).Hide();
            this._Fill((string)aIDs.__GetElement(0));
        }
        else if (VulcanRTFuncs.Functions.ALen(aIDs) > 1)
        {
            // Two or more IDs turn on stepping and show the first one.
            this._FillMultiple(aIDs);
        }
        else
        {
            // No usable IDs: the views are emptied, but aIds and the visibility of the buttons
            // stay as they were.
            this._Clear();
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oBEvent" })]
    public override __Usual ButtonClick(params __Usual[] args)
    {
        __Usual oCE = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oCE = args[0];
        }

        // Only clicks on Next or Prev are handled here; every click, including these, is still
        // passed to the base handler at the end.
        if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCE), "Control") == __Usual.op_Implicit((object)oPBNext)
            || VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCE), "Control") == __Usual.op_Implicit((object)oPBPrev))
        {
            int nPos, nMax;
            // AScan gives a 1-based position, or 0 when cCurrID is not in aIds; from 0, Next moves
            // to 1 and Prev wraps to nMax.
            nPos = (int)VulcanRTFuncs.Functions.AScan(new __Usual[] { (__Usual)aIds, (__Usual)cCurrID });
            nMax = (int)VulcanRTFuncs.Functions.ALen(aIds);
            if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCE), "Control") == __Usual.op_Implicit((object)oPBNext))
            {
                nPos++;
                // Wraps around: with 3 IDs, Next from position 3 goes to 1, and Prev from position
                // 1 goes to 3.
                if (nPos > nMax)
                {
                    nPos = 1;
                }
            }
            else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCE), "Control") == __Usual.op_Implicit((object)oPBPrev))
            {
                nPos--;
                if (nPos < 1)
                {
                    nPos = nMax;
                }
            }

            // Converts back to a 0-based index, then updates the label, for example "2/3".
            this._Fill((string)aIds.__GetElement(nPos - 1));
            ((TextControl)oFT).TextValue = (__Usual)(VulcanRTFuncs.Functions.AsString((__Usual)nPos) + "/" + VulcanRTFuncs.Functions.AsString((__Usual)nMax));
        }

        return base.ButtonClick(new __Usual[] { oCE });
    }


    public virtual void FillByIfcObject(IfcRoot oIfcRoot)
    {
        // Wraps the single object in a one-element array so it goes through the same ID logic.
        this.FillByIfcObjects(new __Array(new __Usual[] { __Usual.op_Implicit((object)oIfcRoot) }));
    }



    private void _Fill(string cID)
    {
        QueryResult oQR;
        EDMIConnection oConn = oProject.EDM;
        int ncnt;
        int nGroupId;
        ListViewItem oItem;
        string cGroup = "";
        ListView oView;

        this.Pointer = __Usual.op_Implicit((object)new Pointer(new __Usual[] { (__Usual)5 }));

        // When a stepping list exists but cID is not in it, the stepping controls are hidden; aIds
        // itself is kept.
        if (!VulcanRTFuncs.Functions.Empty((__Usual)aIds))
        {
            if (VulcanRTFuncs.Functions.AScan(new __Usual[] { (__Usual)aIds, (__Usual)cID }) == 0)
            {
                ((Control)oPBNext).Hide();
                ((Control)oPBPrev).Hide();
                ((Control)oFT).Hide();
            }
        }



        cCurrID = cID;

        // PROP tab fills oListView with all properties, REP fills oListViewRep with representation
        // info, and any other tab fills oListViewRel with relation info.
        if (((TabControl)oTab).SelectedTab == (__Usual)new __Symbol("PROP"))
        {
            oQR = oConn.ExecuteQuerySimple("torvoza_edm", "getAllProperties", new __Array(new __Usual[] { (__Usual)cID }), false);
            oView = oListView;
        }
        else if (((TabControl)oTab).SelectedTab == (__Usual)new __Symbol("REP"))
        {
            oQR = oConn.ExecuteQuerySimple("galtenix_properties", "getRepresentationInfo", new __Array(new __Usual[] { (__Usual)cID }), false);
            oView = oListViewRep;
        }
        else
        {
            oQR = oConn.ExecuteQuerySimple("galtenix_properties", "getRelationInfo", new __Array(new __Usual[] { (__Usual)cID }), false);
            oView = oListViewRel;
        }

        // The view is cleared before the success check, so a failed or empty query leaves the view
        // empty rather than showing stale rows.
        oView.RemoveAllGroups();
        oView.DeleteAll();
        if (!oConn.Success() || ((edmiTable)oQR).NumberOfRows == 0)
        {
            this.Pointer = __Usual.op_Implicit((object)new Pointer(new __Usual[] { (__Usual)6 }));
            return;
        }
        nGroupId = 1;
        oView.EnableGroupView();

        // Reads at most 301 rows (indices 0 to 300); with 500 rows the loop stops at index 300,
        // and rows skipped as INDETERMINATE still count toward that limit.
        for (ncnt = 0; ncnt <= Math.Min(((edmiTable)oQR).NumberOfRows - 1, 300); ncnt++)
        {
            if (((edmiTable)oQR).CellTextByName((long)ncnt, "Value_") != "INDETERMINATE")
            {
                // A new group starts only when GroupName differs from the previous group name, so
                // equal names split by other rows produce separate groups.
                if (!Library.Functions.StrEquals(((edmiTable)oQR).CellTextByName((long)ncnt, "GroupName"), cGroup))
                {
                    cGroup = ((edmiTable)oQR).CellTextByName((long)ncnt, "GroupName");
                    // Post-increment leaves nGroupId one above the last group added, which is why
                    // items are assigned nGroupId - 1.
                    oView.AddGroup(new __Usual[] { (__Usual)(nGroupId++), (__Usual)cGroup });
                }

                oItem = new ListViewItem();
                oItem.SetText(new __Usual[] { (__Usual)((edmiTable)oQR).CellTextByName((long)ncnt, "Name"), (__Usual)new __Symbol("NAME") });
                oItem.SetText(new __Usual[] { (__Usual)((edmiTable)oQR).CellTextByName((long)ncnt, "Value_"), (__Usual)new __Symbol("VALUE") });
                oItem.SetText(new __Usual[] { (__Usual)((edmiTable)oQR).CellTextByName((long)ncnt, "Descr"), (__Usual)new __Symbol("DESCRIPTION") });
                oItem.SetText(new __Usual[] { (__Usual)((edmiTable)oQR).CellTextByName((long)ncnt, "Unit"), (__Usual)new __Symbol("UNIT") });
                oView.AddItem(new __Usual[] { __Usual.op_Implicit((object)oItem) });
                // ItemCount, read right after AddItem, is used as the position of the item just
                // added.
                oView.SetItemGroupId(new __Usual[] { oView.ItemCount, (__Usual)(nGroupId - 1) });
            }
        }
        this.Pointer = __Usual.op_Implicit((object)new Pointer(new __Usual[] { (__Usual)6 }));
    }




    private void _FillMultiple(__Array aObjects)
    {
        if (VulcanRTFuncs.Functions.ALen(aObjects) != 0)
        {
            if (VulcanRTFuncs.Functions.ALen(aObjects) > 1)
            {
                this.aIds = aObjects;
                ((Control)oPBNext).Show();
                ((Control)oPBPrev).Show();
                ((Control)oFT).Show();
            }

            // The first ID is always shown; the label is then set to "1/n" from aIds, for example
            // "1/4" for four IDs.
            this._Fill((string)aObjects.__GetElement(0));
        }



        ((TextControl)oFT).TextValue = (__Usual)("1/" + VulcanRTFuncs.Functions.AsString((__Usual)VulcanRTFuncs.Functions.ALen(aIds)));
    }
}
