/*
 * Lists maintenance routines on the left with an editor pane on the right, filled from the
 * database or given a single routine. _FillListView builds the query, either limited to routines
 * linked to a system or component in the current project or unfiltered, and hands it to
 * SearchManager when there is search text. Each resulting row becomes a TdbMaintenance loaded from
 * that row. ShowAll, ShowAllInProject and Search fill the list, and LoadMaintenance replaces it
 * with one routine without a query. The IVulcanDialog members expose the window's handle, caption,
 * focus and closing event.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Desktop.Common.Dialogs.Legacy;

public class TdbMaintenanceView : ListAndTabWindow, IVulcanDialog
{
	/// <summary>
	/// VO's Init(oOwner, oProject[, lFill]), as the TDB view's starter (the project's routines at once) and the
	/// maintenance occurrence list (lFill false: it loads one routine after) make it: the routines (name, interval,
	/// personnel, used for) on the left, the selected one's editor (TdbMaintenanceTabWindow) on the right, the search
	/// band in the tool bar. Users with TDB rights up to 2 edit and delete.
	/// </summary>
	public TdbMaintenanceView(params Vulcan.__Usual[] args) : base(args)
	{
		// Deleting from the list follows the same rule as editing: TDB rights of 2 or lower.
		this.lUserCanEdit = (int)oProject.User.TdbRights <= 2;
		this.lUserCanDeleteFromList = this.lUserCanEdit;
		DBRecordListWindowProperties oProperties = new DBRecordListWindowProperties();
		// Saved column settings are keyed by the runtime class name, so a subclass stores its own.
		oProperties.cUniqueSavedListColumnsKey = VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.ClassName(this));
		SetProperties(oProperties);
		ClearColumns();
		AddSimpleColumnCON(Languages.Language.GetLang("LANG_NAME"), new __Symbol("NAME"), 20);
		AddSimpleColumnCON(Languages.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE"), new __Symbol("MAINTENANCEINTERVALASTEXT"), 12);
		AddSimpleColumnCON(Languages.Language.GetLang("LANG_TDB_MAINTENANCE_PERSONELL"), new __Symbol("RESPONSIBLESTAFF"), 12);
		AddSimpleColumnCON(Languages.Language.GetLang("LANG_USED_FOR"), new __Symbol("USEDFOR"), 12);
		BuildListView();
		// The list takes the first pane; the second is the editor SetEditSingleView shows.
		this.Layout = new Dimension(2, 1);
		SetPaneClient(new __Usual(this.oListView), (__Usual)1);
		this.oTabWindow = new TdbMaintenanceTabWindow(new __Usual(this), new __Usual(oProject));
		SetEditSingleView(true);
		this.ToolBar = new _ToolBar(args[1], 6);
		_AddSearchBanner();
		// The project's routines load unless a third argument is given and is false: (owner,
		// project) fills the list, and (owner, project, false) leaves it empty for
		// LoadMaintenance.
		if (args.Length < 3 || VulcanRTFuncs.Functions.IsNil(args[2]) || (bool)args[2])
		{
			ShowAllInProject();
		}
	}

    private EventHandler<int> eDialogClosingEvent;
    public virtual void _FillListView(string cSearchQuery, bool lLimitToProject)
    {
        Library.Functions.ShowWaitCursor();
        string cSql = "SELECT m.*, tdb_get_maintenance_used(m.id) AS used_for FROM tdb_maintenance m ";
        if(lLimitToProject) {
            // A routine qualifies if any system or any component linked to it belongs to the
            // current project; the project number is placed in the SQL twice as a quoted literal.
            cSql = string.Concat(cSql, string.Concat("WHERE (EXISTS ( \tSELECT * FROM tdb_maintenance_system sys_m JOIN tdb_system sys ON (sys.id = sys_m.system_id) \tWHERE sys_m.maintenance_id = m.id AND sys.project_id = '", ((ProjectBase)oProject).Number, "') ", "OR EXISTS ( ", "\tSELECT * FROM tdb_maintenance_component comp_m JOIN tdb_component comp ON (comp.id = comp_m.component_id) ", "\tWHERE comp_m.maintenance_id = m.id AND comp.project_id = '", ((ProjectBase)oProject).Number, "') ", ") "));
        }
        string aOrder = "used_for, maintenance_routine, maintenance_interval ";
        SQLQuery oQ = null;
        // With search text, the SQL ends in AND after the project filter, or in WHERE without it,
        // and SearchManager appends conditions over the routine name, description and staff
        // columns.
        if(!VulcanRTFuncs.Functions.Empty(cSearchQuery)) {
            if(lLimitToProject) {
                cSql = string.Concat(cSql, " AND ");
            }
            else {
                cSql = string.Concat(cSql, " WHERE ");
            }
            SearchManager oSearchMgr = new SearchManager(new __Usual[0]);
            oQ = oSearchMgr.GetSearch(cSql, 0, new __Array(new __Usual[] { "maintenance_routine", "maintenance_description", "responsible_staff" }), cSearchQuery, aOrder, oProject, (Window)this, (__Array)null);
            // An empty search result returns at once, leaving the current list unchanged.
            if(VulcanRTFuncs.Functions.Empty(new __Usual(oQ))) {
                return;
            }
        }
        else {
            // Without search text the routines are ordered by used_for, then routine name, then
            // interval.
            cSql = string.Concat(cSql, string.Concat(" ORDER BY ", aOrder));
            oQ = new SQLQuery(((ProjectBase)oProject).Connection, cSql, new __Array(new __Usual[0]), false);
            // A failed query closes and returns, leaving the current list unchanged.
            if(!oQ.Success) {
                oQ.Close();
                return;
            }
        }
        __Array aList = new __Array(new __Usual[0]);
        TdbMaintenance oM;
        while(!oQ.EOF) {
            oM = new TdbMaintenance((int)oQ.FieldGetByName( "id" ), oProject);
            oM.Load(oQ);
            VulcanRTFuncs.Functions.AAdd(aList, new __Usual(oM));
            oQ.Skip(1);
        }
        oQ.Close();
        this.aItems = aList;
        this.RefreshListView(new __Usual[ 0 ]);
        // The text field is emptied after every fill that reaches this point, searches included.
        this.oSLE.TextValue = "";
        this.oPointer = new Pointer(new __Usual[] { 6 });
        this.oListView.SetFocus(new __Usual[0]);
    }
    public override void Focus()
    {
        this.SetFocus(new __Usual[ 0 ]);
    }
    public override EventHandler<int> DialogClosingEvent
    {
        get
        {
            return eDialogClosingEvent;
        }
        set
        {
            eDialogClosingEvent = value;
        }
    }
    public override unsafe IntPtr GetHandle()
    {
        return (IntPtr)this.Handle(new __Usual[ 0 ]);
    }
    public override string GetCaption()
    {
        return (string)this.Caption;
    }
    public virtual void LoadMaintenance(TdbMaintenance oM)
    {
        // The list becomes just this routine; nothing is read from the database here.
        this.aItems = new __Array(new __Usual[] { new __Usual(oM) });
        this.RefreshListView(new __Usual[0]);
        this.oListView.SetFocus(new __Usual[0]);
    }
    public virtual void AddMenuCommand()
    {
        // Id 0 gives a new, unsaved routine for Add to place in the list.
        TdbMaintenance oM = new TdbMaintenance(0, oProject);
        this.Add(oM);
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void OpenLog(params __Usual[] a)
    {
        DBRecord oM = this.GetSelectedDBRecord(new __Usual[0]);
        // The log opens only when a record is selected.
        if(!VulcanRTFuncs.Functions.Empty(new __Usual(oM))) {
            Library.Functions.ShowWaitCursor();
            LogViewWindowItemStarter logViewWindowItemStarter = new LogViewWindowItemStarter();
            logViewWindowItemStarter.Start(oProject, "ENUM_LOG_VIEW_TYPE_MIDAFEN", oM);
            Library.Functions.ShowNormalCursor();
        }
    }
    public override void Search(string cSearch)
    {
        // Searches always cover all routines, not only those in the current project.
        this._FillListView(cSearch, false);
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void ShowAll(params __Usual[] a)
    {
        this._FillListView("", false);
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void ShowAllInProject(params __Usual[] a)
    {
        this._FillListView("", true);
    }
}
