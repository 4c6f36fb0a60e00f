/*
 * Supplies two list windows for standard components. TdbStandardComponentListWindow shows the
 * components, adds editable new ones and notifies oTdbViewWindow of each. It tells its owner when
 * a delete leaves the list empty and sets menu items by the selection.
 * TdbStandardComponentOccurrenceListWindow lists a standard component's Occurrences, and its GoTo
 * selects in the view the system that holds the chosen occurrence.
 */
using Languages;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vulcan;
using RuntimeFunctions = VulcanRTFuncs.Functions;
using LibraryFunctions = Library.Functions;

public class TdbStandardComponentListWindow : AbstractTdbListWindow
{
    /// <summary>
    /// VO's Init(oTdbViewWindow, oProject): the standard components' columns, as the type and product chooser
    /// lists them.
    /// </summary>
    public TdbStandardComponentListWindow(params __Usual[] args) : base(args)
    {
        DBRecordListWindowProperties oProperties = new DBRecordListWindowProperties();
        // The runtime class name is the key for saved column layouts, so each subclass keeps its
        // own layout.
        oProperties.cUniqueSavedListColumnsKey = RuntimeFunctions.AsString(RuntimeFunctions.ClassName(this));
        SetProperties(oProperties);
        // Existing columns are cleared first, so only the six added below are shown.
        ClearColumns();
        AddSimpleColumnCON(Language.GetLang("LANG_PRODUCT_NAME"), new __Symbol("PRODUCTNAME"), 13);
        AddSimpleColumnCON(Language.GetLang("LANG_NAME"), new __Symbol("NAME"), 15);
        AddSimpleColumnCON(Language.GetLang("LANG_DESCRIPTION"), new __Symbol("DESCRIPTION"), 15);
        AddSimpleColumnCON(Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"), new __Symbol("ALTERNATIVENO"), 13);
        AddSimpleColumnCON(Language.GetLang("LANG_MANUFACTURER"), new __Symbol("MANUFACTURERNAME"), 15);
        AddSimpleColumnCON(Language.GetLang("LANG_SUPPLIER"), new __Symbol("SUPPLIERNAME"), 15);
        BuildListView();
    }

    private const int MenuEditAdd = 1230;
    private const int MenuEditDelete = 1229;

    public virtual void AddStandardComponent(params __Usual[] arguments)
    {
        TdbStandardComponent oComp;
        oComp = new TdbStandardComponent(0, oProject);
        oComp.Editable = true;
        Add(oComp);
        // Notify runs after Add and carries the new component as its argument.
        oTdbViewWindow.Notify((__Usual)new __Symbol("NEWSTANDARDCOMPONENTADDED"), new __Usual(oComp));
    }

    public override void BuildListWindowFieldDataManager(DBRecord oItem)
    {
    }

    public override void Delete(params __Usual[] arguments)
    {
        base.Delete();
        // This is checked after base.Delete, so the owner gets LISTVIEWISEMPTY only once the last
        // row is gone.
        if (oListView.ItemCount == (__Usual)0)
        {
            RuntimeFunctions.__InternalSend(this.Owner, "Notify", new __Usual[] { (__Usual)new __Symbol("LISTVIEWISEMPTY") });
        }
    }

    public override __Usual MenuInit(params __Usual[] arguments)
    {
        __Usual oMenuInitEvent = default(__Usual);
        // MenuInit can arrive without arguments; the event then stays the default __Usual.
        if (arguments != null && arguments.Length > 0)
        {
            oMenuInitEvent = arguments[0];
        }
        // The menu comes from the event's Menu field. If that is not a _Menu, no items change and
        // the base handles the event.
        _Menu oMenu = __Usual.ToObject(RuntimeFunctions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu")) as _Menu;
        if (oMenu == null)
        {
            return base.MenuInit(oMenuInitEvent);
        }
        // Add is always enabled. Delete depends only on whether a record is selected, and item
        // 1233 also needs that record to be Editable.
        oMenu.EnableItem((__Usual)MenuEditAdd);
        DBRecord oRecord = this.GetSelectedDBRecord();
        if (oRecord == null)
        {
            oMenu.DisableItem((__Usual)MenuEditDelete);
        }
        else
        {
            oMenu.EnableItem((__Usual)MenuEditDelete);
        }
        if (oRecord != null && oRecord.Editable)
        {
            oMenu.EnableItem((__Usual)1233);
        }
        else
        {
            oMenu.DisableItem((__Usual)1233);
        }
        return base.MenuInit(oMenuInitEvent);
    }
}

public class TdbStandardComponentOccurrenceListWindow : TdbChooseComponentListWin
{
    public virtual void GoTo(params __Usual[] arguments)
    {
        DBRecord oItem = this.GetSelectedDBRecord();
        if (!(oItem is TdbComponent))
        {
            return;
        }
        TdbComponent oStdComp;
        TdbManager oManager = (TdbManager)oProject.TdbManager;
        oStdComp = (TdbComponent)oItem;
        // With checked, a SystemID outside uint's range throws OverflowException instead of
        // wrapping around.
        TdbSystem oSys = oManager.GetOrCreateSystem(checked((uint)oStdComp.SystemID));
        if (oSys != null && oTdbViewWindow != null)
        {
            // A message appears only when the view fails to select the system; a null system or
            // null view does nothing.
            if (!oTdbViewWindow.SelectLevelItem(oSys))
            {
                LibraryFunctions.InformationBox(Language.GetLang("LANG_UNABLE_TO_FIND_ELEMENT"), Language.GetLang("LANG_UNABLE_TO_GO_TO_SYSTEM"), this);
            }
        }
    }

    public virtual bool Load(DBItem oItem, bool lSavingFirst)
    {
        // Null clears the list. A wrong item type leaves Items unchanged and returns false.
        if (oItem == null)
        {
            Items = new __Array(new __Usual[0]);
            return true;
        }
        if (!(oItem is TdbStandardComponent))
        {
            LibraryFunctions.DebugOutput("ERROR: not a TdbStandardComponent!", new __Usual(oItem));
            return false;
        }
        TdbStandardComponent oStdComp = (TdbStandardComponent)oItem;
        Items = oStdComp.Occurrences;
        return true;
    }
}
