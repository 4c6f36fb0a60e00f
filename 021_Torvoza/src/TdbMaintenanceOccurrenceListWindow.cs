/*
 * Shows the systems and components that one maintenance routine is linked to, as
 * TdbMaintenanceConnection rows taken from the routine's Occurrences. Load sets the routine, and
 * AddMenuCommand and Delete change its links. After a change, both reload the routine's used-for
 * value and send UPDATE for it to oMaitenanceListWindow, which keeps the routine list in step. Row
 * records and images come from the linked system or component rather than from the connection.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;

public class TdbMaintenanceOccurrenceListWindow : AbstractTdbListWindowWithBoldSystems
{
    /// <summary>
    /// The routine whose links are shown; Load sets it to null for an empty item, and
    /// AddMenuCommand and Delete test it before use.
    /// </summary>
    protected TdbMaintenance oMaitenance;
    /// <summary>
    /// The routine list that receives an UPDATE for oMaitenance after links are added or deleted.
    /// </summary>
    protected DBRecordListWindow2 oMaitenanceListWindow;
    public override DBRecord __GetTdbItem(Vulcan.VO.ListViewItem oLVI)
    {
        // A connection row returns its linked system or component, and any other row is returned
        // as it is.
        DBRecord oItem = this.GetDBRecord(oLVI);
        DBRecord value;
        if(VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBMAINTENANCECONNECTION")) {
			TdbMaintenanceConnection oMC = (TdbMaintenanceConnection)(object)oItem;
            value = oMC.Item;
        }
		else {
			value = oItem;
		}
		return value;
	}
	public virtual void AddMenuCommand()
	{
        if(VulcanRTFuncs.Functions.Empty(new __Usual(oMaitenance))) {
            __Usual[] nArgs = new __Usual[ 1 ];
            nArgs[ 0 ] = "ERROR: empty maintenance - not adding";
            Library.Functions.DebugOutput(nArgs);
            return;
        }
        // A new routine is saved before any connection that refers to it is saved.
        if(oMaitenance.IsNew) {
            oMaitenance.Save();
        }
        __Usual[] aDialogArgs = new __Usual[] { new __Usual(this), new __Usual(this.oProject) };
		TdbChooseSystemAndComponentDialog oSysAndCompWin = new TdbChooseSystemAndComponentDialog(aDialogArgs);
        // Only editable systems and components are offered for linking.
        oSysAndCompWin.SearchOnlyEditable = true;
        oSysAndCompWin.Caption = "Velg system / komponent å knytte vedlikeholdsrutinen til";
        oSysAndCompWin.Show(new __Usual[] { 3 });
        if(oSysAndCompWin.Result == 1) {
            __Array aItems = oSysAndCompWin.SelectedItems;
            uint upperBound = VulcanRTFuncs.Functions.ALen(aItems);
            // ALen counts from 1 and __GetElement counts from 0, hence i - 1: with three selected
            // items, i runs 1 to 3 and reads elements 0 to 2.
            for(uint i = 1; i <= upperBound; i = i + 1) {
                __Usual[] aConnectionArgs = new __Usual[] { aItems.__GetElement((int)i - 1), new __Usual(oMaitenance), new __Usual(this.oProject) };
                TdbMaintenanceConnection oC = new TdbMaintenanceConnection(aConnectionArgs);
                if(oC.Save()) {
                    // Editable is copied from the chosen item only after a successful save, and
                    // MenuInit relies on it to enable item 1297.
                    oC.Editable = (bool)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aItems.__GetElement((int)i - 1)), "Editable");
                    this.Add(oC);
                }
            }
        }
        // This refresh also runs when the dialog was cancelled.
        oMaitenance.ReloadUsedFor(new __Usual[0]);
        ((DBRecordListWindowCommon)oMaitenanceListWindow)._UpdateItem(oMaitenance, new __Symbol("UPDATE"));
	}
	[ClipperCallingConvention(new string[] { })]
	public override void Delete(params __Usual[] a)
	{
        // Deleting needs TDB rights of 2 or lower, exactly one selected record, and that record
        // editable.
        if((int)this.oProject.User.TdbRights <= 2) {
            __Array value = this.GetSelectedDBRecords(new __Usual[0]);
            if(VulcanRTFuncs.Functions.ALen(value) == 1) {
                DBRecord objectPointer = (DBRecord)__Usual.ToObject(value.__GetElement(0));
                if(objectPointer.Editable) {
                    base.Delete(new __Usual[0]);
                    // The routine list is refreshed only when a routine is loaded.
                    if(!VulcanRTFuncs.Functions.Empty(new __Usual(oMaitenance))) {
                        oMaitenance.ReloadUsedFor(new __Usual[0]);
                        ((DBRecordListWindowCommon)oMaitenanceListWindow)._UpdateItem(oMaitenance, new __Symbol("UPDATE"));
                    }
                }
            }
        }
	}
	public override int GetImageIndex(DBRecord oItem)
	{
        // Rows that are not connections get image 0, and connection rows get the base image of
        // their linked item.
        if(!VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBMAINTENANCECONNECTION")) {
            return 0;
        }
        TdbMaintenanceConnection oMC = (TdbMaintenanceConnection)(object)oItem;
        return base.GetImageIndex(oMC.Item);
	}
	[ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
	public override __Usual MenuInit(params __Usual[] a)
	{
		__Usual oMenuInitEvent = __Usual._NIL;
		if(a != null && a.Length > 0) {
			oMenuInitEvent = a[0];
		}
		if(!VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"), "_MENU")) {
            return base.MenuInit(new __Usual[] { oMenuInitEvent });
		}
		_Menu oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
        // Item 1297 is enabled only when exactly one connection is selected and it is editable;
        // item 1296 is enabled in every case.
        __Array value = this.GetSelectedDBRecords(new __Usual[0]);
        if(VulcanRTFuncs.Functions.ALen(value) == 1 && VulcanRTFuncs.Functions.IsInstanceOfUsual(value.__GetElement(0), "TDBMAINTENANCECONNECTION")) {
            TdbMaintenanceConnection oMC = (TdbMaintenanceConnection)__Usual.ToObject(value.__GetElement(0));
            if(oMC.Editable) {
                oMenu.EnableItem(new __Usual[] { 1297 });
            }
            else {
                oMenu.DisableItem(new __Usual[] { 1297 });
            }
        }
        else {
            oMenu.DisableItem(new __Usual[] { 1297 });
        }
        oMenu.EnableItem(new __Usual[] { 1296 });
        return base.MenuInit(new __Usual[] { oMenuInitEvent });
	}
	public virtual bool Load(DBItem oItem, bool lSavingFirst)
	{
		// An empty item clears both the routine and the list and counts as success.
		if(VulcanRTFuncs.Functions.Empty(new __Usual(oItem))) {
			this.oMaitenance = null;
			this.Items = new __Array(new __Usual[0]);
			return true;
		}
        // Any other type is logged and returns false, leaving the previous routine and list in
        // place.
        if(!VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBMAINTENANCE")) {
            __Usual[] nArgs = new __Usual[ 2 ];
            nArgs[ 0 ] = "ERROR: not a maintenance object";
            nArgs[ 1 ] = new __Usual(oItem);
            Library.Functions.DebugOutput(nArgs);
            return false;
        }
        this.oMaitenance = (TdbMaintenance)(object)oItem;
        // The list shows the routine's own Occurrences rather than running a query.
        this.Items = oMaitenance.Occurrences;
        return true;
	}
}
