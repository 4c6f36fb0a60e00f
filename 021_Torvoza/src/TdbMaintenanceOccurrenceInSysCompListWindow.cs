/*
 * Lists the maintenance routines linked to one system or component, and lets the user link another
 * routine, delete a link or open a linked routine in its own view. Load stores the item and runs a
 * query that goes through the system or component link table, then wraps each routine in a
 * TdbMaintenanceConnection marked as already saved. AddMenuCommand, Delete and MenuInit all act on
 * the item stored by Load, so with no item or a non-editable one nothing is added or deleted and
 * menu items 1296 and 1297 are disabled. OpenMenuCommand passes the selected connection's routine
 * to a TdbMaintenanceView created without filling itself.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;

public class TdbMaintenanceOccurrenceInSysCompListWindow : Vo.ProjectLibrary.DBRecordListWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as the system and component tab windows make their MAINTENANCE page: the
	/// routines linked to the item (Load), each by its name, interval type, duration, staff, control type and cost.
	/// </summary>
	public TdbMaintenanceOccurrenceInSysCompListWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The three arrays match by position: the six field entries, the six captions and the six
		// widths describe the same six columns in the same order, so a column added or moved here
		// must be changed in all three.
		aListViewColumFields = new __Array(new __Usual[] { new __Array(new __Usual[] { 2, "Maintenance", "Name" }), new __Array(new __Usual[] { 2, "Maintenance", "IntervalTypeText" }),
			new __Array(new __Usual[] { 2, "Maintenance", "DurationText" }), new __Array(new __Usual[] { 2, "Maintenance", "ResponsibleStaff" }),
			new __Array(new __Usual[] { 2, "Maintenance", "InternalControlType" }), new __Array(new __Usual[] { 2, "Maintenance", "Cost" }) });
		aListViewColumNames = new __Array(new __Usual[] { Languages.Language.GetLang("LANG_NAME"), Languages.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE"),
			Languages.Language.GetLang("LANG_DURATION_HOUR_MINUTES"), Languages.Language.GetLang("LANG_TDB_MAINTENANCE_PERSONELL"),
			Languages.Language.GetLang("LANG_TDB_MAINTENANCE_TYPE"), Languages.Language.GetLang("LANG_TDB_MAINTENANCE_COST") });
		// Widths follow the same order: for example, the name column gets 30 and the cost column
		// 10.
		aListViewColumWidth = new __Array(new __Usual[] { 30, 15, 10, 15, 15, 10 });
		BuildListView();
	}

    /// <summary>
    /// Set by Load even when empty, and read by AddMenuCommand, Delete and MenuInit to decide
    /// whether anything may change.
    /// </summary>
    protected DBItem oItem;
	public virtual void AddMenuCommand()
	{
        // Before Load has supplied a system or component there is nothing to link a routine to, so
        // the command only writes a debug line.
        if(VulcanRTFuncs.Functions.Empty(new __Usual(oItem))) {
            __Usual[] nArgs = new __Usual[1];
            nArgs[ 0 ] = "ERROR: Empty item - nothing to add to";
            Library.Functions.DebugOutput(nArgs);
            return;
        }
		SelectMaintenanceDialog oWin = null;
        // Every routine in the table is offered, ordered by the routine name column, with no
        // parameters bound.
        SQLQuery oMaint = new SQLQuery(((ProjectBase)this.oProject).Connection, "SELECT id, maintenance_routine FROM tdb_maintenance ORDER BY 2", new __Array(new __Usual[0]));
        if(oMaint.Success) {
            oWin = new SelectMaintenanceDialog(new __Usual[] { new __Usual(this), new __Usual(this.oProject) });
            oWin.FillListView(oMaint);
            oWin.Show(new __Usual[] { 3 });
            oMaint.Close();
            // Only a dialog result of 1 goes on to link a routine; any other result leaves the
            // list as it was.
            if(oWin.Result == 1) {
                int oId = oWin.GetSelectedId(new __Usual[0]);
                // An empty id means nothing was picked in the dialog, so no routine is loaded.
                if(!VulcanRTFuncs.Functions.Empty(oId)) {
                    TdbMaintenance oM = new TdbMaintenance(oId, this.oProject);
                    // Unlike Load below, which fills each routine from the current query row, no
                    // row is passed here; the link is made only if this load reports success.
                    if(oM.Load((SQLQuery)null)) {
                        __Usual[] value = new __Usual[] { new __Usual(this.oItem), new __Usual(oM), new __Usual(this.oProject) };
                        TdbMaintenanceConnection oMC = new TdbMaintenanceConnection(value);
                        // The connection joins the list only after it has been saved, so the list
                        // shows no link that failed to save.
                        if(oMC.Save()) {
                            this.Add(oMC);
                        }
                    }
                }
            }
        }
	}
	[ClipperCallingConvention(new string[] { })]
	public override void Delete(params __Usual[] a)
	{
        // Deleting needs TDB rights of 2 or lower and an editable item; otherwise the command
        // silently does nothing.
        if((int)this.oProject.User.TdbRights <= 2) {
            if(this.oItem.Editable) {
                base.Delete(new __Usual[0]);
            }
        }
	}
	[ClipperCallingConvention(new string[] { })]
	public virtual void OpenMenuCommand(params __Usual[] a)
	{
		DBRecord oItem = this.GetSelectedDBRecord(new __Usual[0]);
		// Only a selected maintenance connection opens a view; no selection or any other record
		// type returns at once.
		if(!VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBMAINTENANCECONNECTION")) {
			return;
		}
		TdbMaintenanceConnection oMC = (TdbMaintenanceConnection)(object)oItem;
        TdbManager manager = (TdbManager)(object)this.oProject.TdbManager;
        TdbMaintenanceView oWin;
        // Inside the Midafen executable the view is centred on the Midafen application window; otherwise
        // it opens plainly over the shell window.
        if(manager.RunningAsMidafenExe) {
            // Both branches pass the same three arguments: the shell window, the project and
            // false, and the false stops the view from loading all project routines on creation.
            __Usual[] pArgs = new __Usual[ 3 ];
            pArgs[ 0 ] = new __Usual(this.oProject.ShellWindow);
            pArgs[ 1 ] = new __Usual(this.oProject);
            pArgs[ 2 ] = false;
            oWin = new MidafenTdbMaintenanceView(pArgs);
            // CenterWin receives the new view first and the application window in the sixth slot,
            // with the four slots between left NIL.
            pArgs = new __Usual[ 6 ];
            pArgs[ 0 ] = new __Usual(oWin);
            pArgs[ 1 ] = __Usual._NIL;
            pArgs[ 2 ] = __Usual._NIL;
            pArgs[ 3 ] = __Usual._NIL;
            pArgs[ 4 ] = __Usual._NIL;
            pArgs[ 5 ] = new __Usual(manager.MidafenAppWindow);
            Library.Functions.CenterWin(pArgs);
        }
        else {
            __Usual[] pArgs = new __Usual[ 3 ];
            pArgs[ 0 ] = new __Usual(this.oProject.ShellWindow);
            pArgs[ 1 ] = new __Usual(this.oProject);
            pArgs[ 2 ] = false;
            oWin = new TdbMaintenanceView(pArgs);
        }
        // LoadMaintenance replaces the view's list with this single routine before the view is
        // shown.
        oWin.LoadMaintenance(oMC.Maintenance);
        oWin.Show(new __Usual[0]);
	}
	public virtual bool Load(DBItem oItem, bool lSavingFirst)
	{
        // The item is stored before any check, so an empty or wrong item still changes what
        // MenuInit and Delete see.
        this.oItem = oItem;
		// An empty item gives an empty list and still counts as success.
		if(VulcanRTFuncs.Functions.Empty(new __Usual(oItem))) {
			this.Items = new __Array(new __Usual[0]);
			return true;
		}
        Library.Functions.ShowWaitCursor();
        // Each row also gets a used_for column from the database function, computed per routine
        // id.
        string cSql = "SELECT m.*, tdb_get_maintenance_used(m.id) AS used_for FROM tdb_maintenance m ";
        // The join is picked by the item's class; for a system with ID 42, the query ends with the
        // system link table, "WHERE sys_m.system_id = ?" and the ORDER BY, and 42 is bound to the
        // placeholder.
        if(VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBSYSTEM")) {
            cSql = string.Concat(cSql, " JOIN tdb_maintenance_system sys_m ON (m.id = sys_m.maintenance_id) WHERE sys_m.system_id = ? ");
        }
        else if(VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBCOMPONENT")) {
            cSql = string.Concat(cSql, " JOIN tdb_maintenance_component comp_m ON (m.id = comp_m.maintenance_id) WHERE comp_m.component_id = ? ");
        }
        else {
            // Any item that is neither a system nor a component empties the list, logs the item
            // and returns false.
            __Usual[] nArgs = new __Usual[ 2 ];
            nArgs[ 0 ] = "ERROR - wrong item: ";
            nArgs[ 1 ] = new __Usual(oItem);
            Library.Functions.DebugOutput(nArgs);
            this.Items = new __Array(new __Usual[0]);
            return false;
        }
        cSql = string.Concat(cSql, " ORDER BY maintenance_interval, maintenance_routine ");
        // The item's ID is bound as a query parameter rather than joined into the SQL text.
        SQLQuery sqlQuery = new SQLQuery(((ProjectBase)this.oProject).Connection, cSql, new __Array(new __Usual[] { this.oItem.ID }), false);
        if(sqlQuery.Success) {
            __Array aItems = new __Array(new __Usual[0]);
            while(!sqlQuery.EOF) {
                // Each row is loaded into a routine built from its id, and the rest of its fields
                // are read from the same row.
                TdbMaintenance oM = new TdbMaintenance((int)sqlQuery.FieldGetByName( "id" ), this.oProject);
                oM.Load(sqlQuery);
                __Usual[] value = new __Usual[] { new __Usual(this.oItem), new __Usual(oM), new __Usual(this.oProject) };
                TdbMaintenanceConnection oMC = new TdbMaintenanceConnection(value);
                // These links already exist in the database because the rows came from the join,
                // so they are marked as not new.
                oMC.IsNew = false;
                VulcanRTFuncs.Functions.AAdd(aItems, new __Usual(oMC));
                sqlQuery.Skip(1);
            }
            sqlQuery.Close();
            // The list is replaced only when the query succeeds; on failure the previous rows stay
            // and false is returned, although oItem has already changed.
            this.Items = aItems;
            this.oPointer = new Pointer(new __Usual[] { 6 });
            return true;
        }
        sqlQuery.Close();
        return false;
	}
	[ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
	public override __Usual MenuInit(params __Usual[] a)
	{
		__Usual oMenuInitEvent = __Usual._NIL;
		if(a != null && a.Length > 0) {
			oMenuInitEvent = a[0];
		}
		// An event without a _MENU object in its Menu property is passed on unchanged.
		if(!VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"), "_MENU")) {
			return base.MenuInit(new __Usual[] { oMenuInitEvent });
		}
		_Menu oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
		// Items 1296 and 1297 follow the stored item's Editable flag, not the user's rights; with
		// no item both are disabled.
		if(!VulcanRTFuncs.Functions.Empty(new __Usual(oItem)) && oItem.Editable) {
			oMenu.EnableItem(new __Usual[] { 1296 });
			oMenu.EnableItem(new __Usual[] { 1297 });
		}
		else {
			oMenu.DisableItem(new __Usual[] { 1296 });
			oMenu.DisableItem(new __Usual[] { 1297 });
		}
		return base.MenuInit(new __Usual[] { oMenuInitEvent });
	}
}
