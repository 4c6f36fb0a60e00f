/*
 * Shows a room's equipment in one of two modes, switched by lShowIfc. In the inherited mode, rows
 * are article occurrences with extra dynamic columns. In the IFC mode, rows come from an
 * IfcArticleReader and use their own column set. ShowIfcData, which NotifyIfcConnect and
 * NotifyIfcDisconnect call, sets the flag, draws the controls and, for IFC, rebuilds the columns.
 * Load and LoadFromItem then pick the loader that matches the flag. In IFC mode, selection changes
 * are sent to the event handler. ChangeSelectionToArticle selects every occurrence that contains
 * an element with a given GUID.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph;
using Torvoza.Galtenix.Graph.Model;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Vo;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;


using Vulcan.Internal;
using OccurrenceListWindow = eGaltenix.OccurrenceListWindow;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomEquipmentInRFPListWindow : AbstractRoomEquipmentInRFPListWindow
{
    /// <summary>
    /// Optional third constructor argument; while it is NIL, selection changes are not forwarded.
    /// </summary>
    protected __Usual oHandler;

    /// <summary>
    /// Starts false, so loading and columns use the inherited path until ShowIfcData(true).
    /// </summary>
    protected bool lShowIfc = false;

    /// <param name="oOwner"></param>
    /// <param name="oProject"></param>
    /// <param name="oEventHandler"></param>
    public RoomEquipmentInRFPListWindow(__Usual oOwner, __Usual oProject,
        [Vulcan.Internal.DefaultParameterValue(null, 0)] __Usual oEventHandler)
        : base(new __Usual[] { oOwner, oProject })
    {
        this.oHandler = oEventHandler;
    }

    /// <param name="a"></param>
    [ClipperCallingConvention(new string[] { })]
    public virtual void BuildIfcListView(params __Usual[] a)
    {
        // The list window is created only if none exists yet; otherwise the existing one is
        // reused.
        if (VulcanRTFuncs.Functions.Empty(this.oListWindow))
            this.oListWindow = new OccurrenceListWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject));
        // Both the column definitions and the list view columns are cleared, so rebuilding does
        // not duplicate columns.
        this.oListWindow.ClearColumns();
        this.oListWindow.DeleteAllColumns();
        DBRecordListWindowProperties oProperties = new DBRecordListWindowProperties();
        // The "_IFC" suffix keeps the saved IFC column layout apart from the one keyed by the bare
        // class name.
        oProperties.cUniqueSavedListColumnsKey = (string)VulcanRTFuncs.Functions.Symbol2String(VulcanRTFuncs.Functions.ClassName((object)this)) + "_IFC";
        this.oListWindow.SetProperties(oProperties);
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_ARTICLE_NO") + ":",
            new __Symbol("ARTICLENUMBER"), 9, "C", 1);
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_BIM_ID") + ":",
            new __Symbol("ARTICLEBIMID"),
            8, "C", 1);
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_NAME") + ":",
            new __Symbol("ARTICLENAME"),
            20, "C", 3);
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_QUANTITY") + ":",
            new __Symbol("QUANTITY"), 5,
            "I", 3);
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_ON_DRAWING") + ":",
            new __Symbol("NODRAWN"),
            8, "I", 3);
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_TO_BE_DRAWN") + ":",
            new __Symbol("ARTICLETOBEDRAWNTEXT"), 8, "C", 3);
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_PRICE") + ":",
            new __Symbol("ARTICLEPRICE"), 8,
            "Price", 3);
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_RESPONSIBILITY") + ":",
            new __Symbol("ARTICLERESPONSIBILITY"), 6, "C",
            3);
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_BUDGET") + ":",
            new __Symbol("ARTICLEBUDGETGROUP"), 6, "C", 3);
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_BIP") + ":",
            new __Symbol("ARTICLEBIPTEXT"), 5, "C", 3);
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_REFERENCE") + ":",
            new __Symbol("ARTICLEPRICEREFERENCE"), 8, "C",
            3);
        // Three 16x16 icons are put in place before BuildListView creates the view.
        ImageList oImageLists = new ImageList(3, new Dimension(16, 16), __Usual._NIL, 33);
        oImageLists.Add(new Icon(3));
        oImageLists.Add(new Icon(1));
        oImageLists.Add(new Icon(new Resource_IDT_IFC()));
        this.oListWindow.ListView.SmallImageList = oImageLists;
        this.oListWindow.BuildListView();
    }

    /// <param name="oEvent"></param>
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public virtual __Usual ListViewSelectionChanged(params __Usual[] a)
    {
        // Selections are forwarded only in IFC mode with a handler set; the method returns true in
        // every case.
        if (this.lShowIfc)
        {
            if (this.oHandler != __Usual._NIL)
            {
                // The call is late-bound by name, so the handler must answer SelectIfcArticles,
                // which receives the selected records.
                VulcanRTFuncs.Functions.__InternalSend(this.oHandler, "SelectIfcArticles",
                    new __Usual[] { this.oListWindow.GetSelectedDBRecords() });
            }
        }
        return true;
    }

    public virtual void NotifyIfcConnect()
    {
        this.ShowIfcData(true);
    }

    public virtual __Usual ShowIfcData(bool lShow)
    {
        // The flag is set first, so that later calls to Load and LoadFromItem take the matching
        // path.
        this.lShowIfc = lShow;
        this.DrawControls();
        if (this.lShowIfc)
        {
            this.BuildIfcListView();
            // Context menu item 1387 is disabled in IFC mode and re-enabled when leaving it.
            VulcanRTFuncs.Functions.__InternalSend(this.oListWindow.ListView.ContextMenu, "DisableItem", new __Usual[] { 1387 });
        }
        else
        {
            VulcanRTFuncs.Functions.__InternalSend(this.oListWindow.ListView.ContextMenu, "EnableItem", new __Usual[] { 1387 });
        }
        return __Usual._NIL;
    }

    public virtual void NotifyIfcDisconnect()
    {
        this.ShowIfcData(false);
    }

    /// <param name="a"></param>
    [ClipperCallingConvention(new string[] { })]
    public override void AddSpecialColumn(params __Usual[] a)
    {
        // Besides the existing quantity, this adds columns built from the article instance and
        // article type caches.
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_EXSITING_QUANTITY") + ":",
            new __Symbol("EXISTINGQUANTITY"), 8, "N", 4);
        // Each dynamic column joins occurrence_data under the alias filled in for {0}, keyed by
        // occurrence id plus four bound values: flag, group, group element and field number.
        string strQueryString = "occurrence_data {0} ON (ps.id = {0}.occurrence_id AND {0}.flag_no = ? AND {0}" +
                                ".group_no = ? AND {0}.group_element_no = ? AND {0}.field_no = ?) ";
        __Array dynColumns =
            DynamicDBRecordColumnBuilder.Build(this.oProject.ArticleInstanceWindowCache, strQueryString,
                new __Symbol("GETDYNDATA"), "ad");
        this.oListWindow.AddColumns(dynColumns);
        dynColumns = OccurrenceSpecColumn.Build(this.oProject.ArticleTypeWindowCache);
        this.oListWindow.AddColumns(dynColumns);
    }

    /// <param name="oIfcArticle"></param>
    public virtual void ChangeSelectionToArticle(IfcRoot oIfcArticle)
    {
        // Rows that are not IFC room article occurrences are skipped. There is no break, so every
        // occurrence holding a matching GUID is selected, and an occurrence with several matching
        // elements is selected once per match.
        __Array items = this.oListWindow.Items;
        int nI1 = (int) VulcanRTFuncs.Functions.ALen(items);
        for (int nI2 = 1; nI2 <= nI1; nI2++)
        {
            if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(items.__GetElement(nI2 - 1), "IFCROOMARTICLEOCCURRENCE"))
                continue;
            IfcRoomArticleOccurrence oOccurence = (IfcRoomArticleOccurrence) __Usual.ToObject(items.__GetElement(nI2 - 1));
            int nI3 = (int) VulcanRTFuncs.Functions.ALen(oOccurence.IfcElements);
            for (int nI4 = 1; nI4 <= nI3; nI4++)
            {
                IfcRoot oArticle = (IfcRoot) __Usual.ToObject(oOccurence.IfcElements.__GetElement(nI4 - 1));
                if (!(oArticle.GUID == oIfcArticle.GUID))
                    continue;
                this.oListWindow.SelectDbRecord(oOccurence);
            }
        }
    }

    /// <param name="oRoom"></param>
    /// <param name="lForceReload"></param>
    public override bool LoadFromItem(AbstractRoom oRoom, bool lForceReload)
    {
        bool result;
        // An empty room returns false without loading anything.
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
        {
            if (this.lShowIfc)
            {
                result = this.LoadIfc(oRoom);
            }
            else
            {
                result = base.LoadFromItem(oRoom, lForceReload);
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <param name="oFieldDataManager"></param>
    /// <param name="lForceReload"></param>
    public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
    {
        bool result;
        if (this.lShowIfc)
        {
            // In IFC mode the manager and the force flag are ignored, and the room held in the
            // inherited oRoom field is loaded.
            result = this.LoadIfc(this.oRoom);
        }
        else
        {
            result = base.Load(oFieldDataManager, lForceReload);
        }
        return result;
    }

    /// <param name="oRoom"></param>
    public virtual bool LoadIfc(AbstractRoom oRoom)
    {
        bool result;
        // A new reader is made on each call; the list contents are replaced and the method always
        // returns true.
        IfcArticleReader oArticleReader = new IfcArticleReader(__Usual.op_Implicit(this.oProject));
        {
            this.oListWindow.Items = oArticleReader.GetRoomArticleOccurrence(oRoom);
            result = true;
        }
        return result;
    }
}
