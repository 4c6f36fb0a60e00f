/*
 * Tabbed window for a single consignation order. The constructor adds the fixed tabs, one articles
 * tab per equipment list type, and then the dynamic tabs. Load sets the header icon by order kind.
 * Notify passes events to the owner and refreshes the heading.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ConsignationTabWindow : PurchaseTabWindow
{
	/// <summary>
	/// VO's Init (owner, project) as ConsignationViewWindow makes it: the order's consignation details, its
	/// supplier and its articles once per equipment list of the project, then the user-defined tabs of the
	/// consignation placement (consignation rights, group 7).
	/// </summary>
	public ConsignationTabWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The field data manager is created for the project before any tab is appended.
		oFieldDataManager = new ConsignationFieldDataManager(oProject);
		oTabControl.AppendTab(new __Symbol("DETAILS"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DETAILS"), new ConsignationDetailWindow(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.AppendTab(new __Symbol("SUPPLIER"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER"), new ConsignationSupplierWindow(this, __Usual.op_Implicit(oProject)), 0);
		foreach (Domain.EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
		{
			// Each equipment list type gets its own tab symbol from its Id. For example, Id 3
			// gives #ARTICLES_3.
			oTabControl.AppendTab(Functions.String2Symbol("ARTICLES_" + oListType.Id), oListType.Name, new ConsignationOccurrenceSplitWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oListType)), 0);
		}
		AppendDynamicTabs("consignation_order", 7, (int)Domain.PermissionLevel.Edit);
	}

    // Methods
    [ClipperCallingConvention(new string[] { "oItem", "lForceReload" })]
    public override bool Load(params __Usual[] a)
    {
    	__Usual oItem; __Usual lForceReload;
        oItem = ((a != null) && (a.Length > 0)) ? a[0] : __Usual._NIL;
    	lForceReload = ((a != null) && (a.Length > 1)) ? a[1] : __Usual._NIL;
        // An empty item loads nothing and still reports success.
        if (Functions.Empty(oItem))
        {
            return true;
        }
        bool lLoadOK = base.Load(oItem, lForceReload);
        // Additional orders show the additional-order icon and all other items show the order
        // icon, both at 32 by 32.
        if (Functions.IsInstanceOfUsual(oItem, "ADDITIONORDER"))
        {
           this.oFixedIcon.SetIcon(new Icon(new __Usual[]{ (__Usual) new Resource_IDT_ADDORDER(), __Usual._NIL, (__Usual) 32, (__Usual) 32 }));
        }
        else
        {
           this.oFixedIcon.SetIcon(new Icon(new __Usual[]{ (__Usual) new Resource_IDT_ORDER(), __Usual._NIL, (__Usual) 32, (__Usual) 32 }));
        }
        return lLoadOK;
    }

    [ClipperCallingConvention(new string[] { "sEvent", "oItem" })]
    public override __Usual Notify(params __Usual[] a)
    {
    	__Usual sEvent; __Usual oItem;
        sEvent = ((a != null) && (a.Length > 0)) ? a[0] : __Usual._NIL;
    	oItem = ((a != null) && (a.Length > 1)) ? a[1] : __Usual._NIL;
        // The event goes to the owner only if the owner has a NOTIFY method, so owners without one
        // are skipped without an error.
        if (Functions.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
        {
            Functions.Send(this.Owner, (__Usual) new __Symbol("NOTIFY"), sEvent, oItem);
        }
        // The heading is updated only for a non-empty item that is an ORDER instance. For example,
        // TypeText "Order" with Label "1001" gives "Order: 1001".
        if ((Functions.Empty(oItem) ? 0 : 1) != 0 && Functions.IsInstanceOf(__Usual.ToObject(oItem), "ORDER"))
        {
            LevelItem loOrder = (LevelItem) __Usual.ToObject(oItem);
            ((TextControl) this.oHeading).TextValue = loOrder.TypeText + ": " + loOrder.Label;
        }
        return __Usual._NIL;
    }
}
