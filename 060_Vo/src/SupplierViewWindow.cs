/*
 * Links a supplier list pane with a tabbed detail pane inside a split window. New suppliers are
 * created here and shown on the DETAIL tab. Once a supplier changes it is routed back to the list:
 * new records are appended and existing ones are updated in place. Loading always saves the detail
 * pane first, so switching records keeps pending edits.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SupplierViewWindow : FixedSplitWindow
{
    protected SupplierListWindow oListWindow;
    protected SupplierDetailTabWindow oDetailWindow;
    public OneBandSearchSLE oSLE;
    protected Torvoza.Galtenix.Classes.Project oProject;
    [ClipperCallingConvention(new string[] { })]
    public override void Add(params __Usual[] _p)
    {
        Torvoza.Galtenix.Classes.Supplier oSupplier = new Torvoza.Galtenix.Classes.Supplier(new __Usual[1] { new __Usual((object)oProject) });
        // Switches to the DETAIL tab only if it is not already selected, and does so before the
        // blank supplier is loaded.
        if (oDetailWindow.TabControl.SelectedTab != (__Usual)new __Symbol("DETAIL"))
        {
            oDetailWindow.TabControl.SelectTab(new __Usual[1] { (__Usual)new __Symbol("DETAIL") });
        }
        Load((Torvoza.Galtenix.Classes.DBItem)oSupplier);
        // Focus goes to whichever page is current after loading, which here is DETAIL.
        Functions.__InternalSend(oDetailWindow.TabControl.CurrentPage, "SetFocus", new __Usual[0]);
    }
    public override void AddSupplier([In] Torvoza.Galtenix.Classes.Supplier oS)
    {
        oListWindow.Add((Torvoza.Galtenix.Classes.DBRecord)oS);
    }
    public override void SupplierChanged([In] Torvoza.Galtenix.Classes.Supplier oSupplier)
    {
        // IsNew means the list does not have the record yet, so it is added. Otherwise only its
        // row is refreshed.
        if (((Torvoza.Galtenix.Classes.DBRecord)oSupplier).IsNew)
        {
            AddSupplier(oSupplier);
        }
        else
        {
            oListWindow._UpdateItem((Torvoza.Galtenix.Classes.DBRecord)oSupplier, new __Symbol("UPDATE"));
        }
    }
    public override bool Load([In] Torvoza.Galtenix.Classes.DBItem oItem)
    {
        // Without a detail pane nothing is saved or loaded, and false is returned.
        if (!Functions.Empty(new __Usual((object)oDetailWindow)))
        {
            oDetailWindow.Save(new __Usual[0]);
            return oDetailWindow.Load(new __Usual[2] { new __Usual((object)oItem), (__Usual)false });
        }
        return false;
    }
    [ClipperCallingConvention(new string[] { })]
    public override __Usual QueryClose(params __Usual[] _p)
    {
        if (!Functions.Empty(base.Owner))
        {
            // Tells the owner the view is no longer active. Closing is never refused.
            Functions.IVarPut(__Usual.ToObject(base.Owner), "SupplierViewIsActive", (__Usual)false);
        }
        return (__Usual)true;
    }
    public override void Search([In] string cSearch)
    {
        oListWindow.RefreshListView(new __Usual[0]);
        if (oListWindow.ListView.ItemCount > (__Usual)0)
        {
            oListWindow.SetFocus(new __Usual[0]);
        }
        else
        {
            // When the refreshed list is empty, the detail pane is loaded with null and with true
            // as the second argument, where Load passes false.
            oDetailWindow.Load(new __Usual[2] { new __Usual((object)null), (__Usual)true });
        }
    }
    [ClipperCallingConvention(new string[] { })]
    public override void Remove(params __Usual[] _p)
    {
        oListWindow.Delete(new __Usual[0]);
    }
}
