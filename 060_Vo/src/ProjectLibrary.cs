/*
 * Turns filter inputs into query restrictions for a log search, and binds NS3420 code fields on a
 * tab page to a database record. LogFilterGroupLogData draws text boxes and turns each non-empty
 * entry into an AND-joined, case-insensitive "contains" condition. LogFilterGroupWithSearch keeps
 * one advanced-search restriction from a manager, shows its description and adds it whole to the
 * query. NS3420TabPage hands drawing, read-only state and NS code selection to
 * NS3420WindowManager. It uses lFillingData to stop programmatic field changes from being reported
 * to the owner as edits. In both filter groups Draw creates the controls, so it must run before
 * any method that reads them.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Language;
using VulcanRTFuncs;


[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public partial class LogFilterGroupLogData : LogFilterGroup
{
	/// <summary>
	/// Passes every argument unchanged to the base filter group.
	/// </summary>
	public LogFilterGroupLogData(params Vulcan.__Usual[] args) : base(args) { }
    
    /// <summary>
    /// Draw creates this and the other text elements again on each call, and GetRestriction reads
    /// them, so Draw must run before GetRestriction.
    /// </summary>
    protected GUIElementText oGENewVal;
    
    protected GUIElementText oGEOldVal;
    
    protected GUIElementText oGEUsername;
    
    protected GUIElementText oGENote;
    
    /// <summary>
    /// Set only through IncludeNumberFilter. When false, oGENumber is never created and
    /// GetRestriction skips the number condition, so the value must not change between Draw and
    /// GetRestriction.
    /// </summary>
    protected bool lIncludeNumberFilter;
    
    protected GUIElementText oGENumber;
    
    public override void Draw(int nX, int nY, Vulcan.VO.ComboBox oCB, Vulcan.VO.Window oWin)
    {
        this.oDrawerProperties.BorderLabel = Language.GetLang("LANG_LOGG_DATA_FILTER");
        // The drawer gets the shared properties with the localized border label set just above, so
        // the group border is drawn with that caption.
        DynamicGUIDrawer oDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(this.oDrawerProperties));
        // The number row is added first, so when it is enabled it appears above the value,
        // username and note rows.
        if (this.lIncludeNumberFilter)
        {
            oDrawer.Add(Language.GetLang("LANG_NO")
                        , __Usual.op_Implicit((this.oGENumber = new GUIElementText(new __Usual[0]))));
        }
        oDrawer.Add(Language.GetLang("LANG_OLD_VALUE")
                    , __Usual.op_Implicit((this.oGEOldVal = new GUIElementText(new __Usual[0]))));
        oDrawer.Add(Language.GetLang("LANG_NEW_VALUE")
                    , __Usual.op_Implicit((this.oGENewVal = new GUIElementText(new __Usual[0]))));
        oDrawer.Add(Language.GetLang("LANG_USERNAME")
                    , __Usual.op_Implicit((this.oGEUsername = new GUIElementText(new __Usual[0]))));
        oDrawer.Add(Language.GetLang("LANG_NOTE")
                    , __Usual.op_Implicit((this.oGENote = new GUIElementText(new __Usual[0]))));
        // The elements and the border the drawer produced are kept in the inherited fields, so the
        // group can reach them after drawing.
        oDrawer.Draw((__Usual)oWin, (__Usual)new Vulcan.VO.Point(nX, nY));
        this.aElements = oDrawer.GUIElements;
        this.oBorder = oDrawer.GroupBorder;
    }
    
    public override void GetRestriction(Torvoza.Galtenix.Classes.SearchViewWindowResult oRestriction)
    {
        string cValue = "";
        
        if (this.lIncludeNumberFilter)
        {
            // Input is trimmed first, so an entry of only spaces counts as empty and adds no
            // condition.
            cValue = Functions.AllTrim((string)this.oGENumber.Value);
            if (!Functions.Empty(cValue))
            {
                // Each asterisk becomes a SQL wildcard and the whole value is wrapped in percent
                // signs. For example, "ab*c" is bound to the ? parameter as "%ab%c%" and matches
                // any text containing "ab", then anything, then "c". The label, the lowercased
                // "contains" word and the raw input are passed along with the SQL.
                oRestriction.AddWhereCondition("AND", "REPLACE_WITH_OLD_FIELD_ID ILIKE ?", new __Array(new __Usual[] { ("%" + Functions.StrTran(new __Usual[] {
                                    cValue, "*", "%"}) + "%") }), Language.GetLang("LANG_NO"), Functions.Lower(Language.GetLang("LANG_CONTAINS")), cValue);
            }
        }
        // The same field is reused for each input, so every branch below starts from a freshly
        // trimmed value.
        cValue = Functions.AllTrim((string)this.oGEOldVal.Value);
        if (!Functions.Empty(cValue))
        {
            // Conditions are joined with AND, so a row must match every field the user filled in.
            oRestriction.AddWhereCondition("AND", "log.old_value ILIKE ?", new __Array(new __Usual[] { ("%" + Functions.StrTran(new __Usual[] {
                                cValue, "*", "%"}) + "%") }), Language.GetLang("LANG_OLD_VALUE"), Functions.Lower(Language.GetLang("LANG_CONTAINS")), cValue);
        }
        cValue = Functions.AllTrim((string)this.oGENewVal.Value);
        if (!Functions.Empty(cValue))
        {
            oRestriction.AddWhereCondition("AND", "log.new_value ILIKE ?", new __Array(new __Usual[] { ("%" + Functions.StrTran(new __Usual[] {
                                cValue, "*", "%"}) + "%") }), Language.GetLang("LANG_NEW_VALUE"), Functions.Lower(Language.GetLang("LANG_CONTAINS")), cValue);
        }
        cValue = Functions.AllTrim((string)this.oGEUsername.Value);
        if (!Functions.Empty(cValue))
        {
            oRestriction.AddWhereCondition("AND", "log.username ILIKE ?", new __Array(new __Usual[] { ("%" + Functions.StrTran(new __Usual[] {
                                cValue, "*", "%"}) + "%") }), Language.GetLang("LANG_USERNAME"), Functions.Lower(Language.GetLang("LANG_CONTAINS")), cValue);
        }
        cValue = Functions.AllTrim((string)this.oGENote.Value);
        if (!Functions.Empty(cValue))
        {
            oRestriction.AddWhereCondition("AND", "log.note ILIKE ?", new __Array(new __Usual[] { ("%" + Functions.StrTran(new __Usual[] {
                                cValue, "*", "%"}) + "%") }), Language.GetLang("LANG_NOTE"), Functions.Lower(Language.GetLang("LANG_CONTAINS")), cValue);
        }
    }
    
    /// <summary>
    /// Write-only; it has no getter, so the flag can be read only inside the class.
    /// </summary>
    public virtual bool IncludeNumberFilter
    {
        
        set
        {
            this.lIncludeNumberFilter = value;
        }
    }
}

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public partial class LogFilterGroupWithSearch : LogFilterGroup
{
	public LogFilterGroupWithSearch(params Vulcan.__Usual[] args) : base(args) { }
    
    /// <summary>
    /// When true, Draw disables the select button and leaves only the clear button usable.
    /// HasOnlyClearButton exposes this value.
    /// </summary>
    protected bool lOnlyAddClearButton;
    
    /// <summary>
    /// When true, Draw disables both buttons, and SetAdvancedSearch does not re-enable the clear
    /// button.
    /// </summary>
    protected bool lFixedSearch;
    
    protected string cBorderLabel;
    
    /// <summary>
    /// Null until SetAdvancedSearch runs and null again after ClearAdvancedSearch; GetRestriction
    /// adds it only while it is set.
    /// </summary>
    protected Torvoza.Galtenix.Classes.SearchViewWindowResult oSearchRestriction;
    
    protected GUIElementButton oGESearch;
    
    /// <summary>
    /// Must be set by a subclass; otherwise AdvancedSearch only writes a debug message.
    /// </summary>
    protected Torvoza.Galtenix.Classes.Manager oManager;
    
    public virtual void AdvancedSearch(Vulcan.VO.Window oOwner)
    {
        if (Functions.Empty(__Usual.op_Implicit(this.oManager)))
        {
            Library.Functions.DebugOutput("ERROR: all subclasses must set manager in order to use advanced search!");
        }
        else
        {
            // The manager supplies the restriction; an empty result leaves the current restriction
            // and the button text unchanged.
            Torvoza.Galtenix.Classes.SearchViewWindowResult oRestriction = this.oManager.GetAdvancedSearch(new __Usual[0]);
            if (!Functions.Empty(__Usual.op_Implicit(oRestriction)))
            {
                this.SetAdvancedSearch(oRestriction);
            }
        }
    }
    
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void ClearAdvancedSearch(params Vulcan.__Usual[] _)
    {
        ((Vulcan.VO.Control)this.oGESearch.ClearButton).Disable(new __Usual[0]);
        // Blanks the displayed description, matching the restriction dropped on the next line.
        this.oGESearch.SetMethodResult("", "");
        this.oSearchRestriction = null;
    }
    
    public override void Draw(int nX, int nY, Vulcan.VO.ComboBox oCB, Vulcan.VO.Window oWin)
    {
        this.oDrawerProperties.BorderLabel = this.cBorderLabel;
        DynamicGUIDrawer oDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(this.oDrawerProperties));
        // The search button is added with no caption, so the group holds only this one element.
        oDrawer.Add(new __Usual[] {
                __Usual.op_Implicit((this.oGESearch = new GUIElementButton(new __Usual[] {
                            "AdvancedSearch", 1})))});
        oDrawer.Draw((__Usual)oWin, (__Usual)new Vulcan.VO.Point(nX, nY));
        // Buttons are disabled only after the drawer has drawn the element.
        if (this.lOnlyAddClearButton)
        {
            ((Vulcan.VO.Control)this.oGESearch.SelectButton).Disable(new __Usual[0]);
        }
        // A fixed search keeps whatever restriction was set, because neither button can be used to
        // change it.
        if (this.lFixedSearch)
        {
            ((Vulcan.VO.Control)this.oGESearch.SelectButton).Disable(new __Usual[0]);
            ((Vulcan.VO.Control)this.oGESearch.ClearButton).Disable(new __Usual[0]);
        }
        this.aElements = oDrawer.GUIElements;
        this.oBorder = oDrawer.GroupBorder;
    }
    
    public override void GetRestriction(Torvoza.Galtenix.Classes.SearchViewWindowResult oRestriction)
    {
        if (!Functions.Empty(__Usual.op_Implicit(this.oSearchRestriction)))
        {
            // The stored restriction is added as a whole part of the caller's query, not rebuilt
            // condition by condition.
            oRestriction.AddExistingQueryPart(this.oSearchRestriction);
        }
    }
    
    public virtual bool HasOnlyClearButton
    {
        get
        {
            bool RetValue = this.lOnlyAddClearButton;
            return RetValue;
        }
        
    }
    
    /// <summary>
    /// The restriction is stored even before Draw. If the button does not exist yet, nothing is
    /// shown, but GetRestriction still applies the stored value.
    /// </summary>
    public virtual void SetAdvancedSearch(Torvoza.Galtenix.Classes.SearchViewWindowResult oSearch)
    {
        this.oSearchRestriction = oSearch;
        if (!Functions.Empty(__Usual.op_Implicit(this.oGESearch)))
        {
            // Shows the restriction's human-readable description on the button.
            this.oGESearch.SetMethodResult(this.oSearchRestriction.WhereConditionDescription, "");
            if (!this.lFixedSearch)
            {
                ((Vulcan.VO.Control)this.oGESearch.ClearButton).Enable(new __Usual[0]);
            }
        }
    }
}

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public partial class NS3420TabPage : TabDialogPage
{
    
    protected Torvoza.Galtenix.Classes.Project oProject;
    
    protected GUIElementDBItemContainer oContainer;
    
    protected NS3420WindowManager oManager;
    
    protected bool lReadOnly;
    
    /// <summary>
    /// True while controls are drawn or data is loaded, so EditChange does not report those
    /// programmatic changes as user edits.
    /// </summary>
    protected bool lFillingData;
    
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void ChooseNSCode(params Vulcan.__Usual[] _)
    {
        // Selection is handled by the window manager, which also fills the bound text fields.
        this.oManager.ChooseNSCode(new __Usual[0]);
    }
    
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void ClearChooseNSCode(params Vulcan.__Usual[] _)
    {
        this.oManager.ClearChooseNSCode(new __Usual[0]);
    }
    
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void DrawControls(params Vulcan.__Usual[] _)
    {
        // Reporting stays off during drawing, and the stored read-only state is applied once the
        // controls exist.
        this.lFillingData = true;
        this.oManager.Draw(new __Usual[0]);
        this.lControlsDrawn = true;
        this.oManager.SetReadOnly(this.lReadOnly);
        this.lFillingData = false;
    }
    
    /// <summary>
    /// lForceReload is not used; the container always reloads from the item and the method always
    /// returns true.
    /// </summary>
    public override bool Load(Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager, bool lForceReload)
    {
        bool RetValue;
        
        this.lFillingData = true;
        // The container takes the record from the field data manager, so the bound NS3420 fields
        // read and write that record.
        this.oContainer.Item = (Torvoza.Galtenix.Classes.DBRecord)oFieldDataManager.Item;
        this.oContainer.Load(new __Usual[0]);
        this.lFillingData = false;
        RetValue = true;
        return RetValue;
    }
    
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oCE" })]
    public override Vulcan.__Usual EditChange(params Vulcan.__Usual[] _)
    {
        Vulcan.__Usual oCE = default(Vulcan.__Usual);
        if ((_ != null)
            && (_.Length >= 1))
        {
            oCE = _[0];
        }
        // The first argument, if any, goes to the base handler before the owner is notified.
        base.EditChange(oCE);
        // The owner gets NOTIFY with EDITED only when it exists, has a NOTIFY method, and no fill
        // is in progress.
        if ((!Functions.Empty(this.Owner))
            && (Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), "NOTIFY")))
        {
            if (!this.lFillingData)
            {
                Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("EDITED"));
            }
        }
        return Vulcan.__Usual._NIL;
    }
    
    /// <summary>
    /// The value is stored so that DrawControls can apply it if the controls are not drawn yet.
    /// </summary>
    public override void SetReadOnly(bool lValue)
    {
        this.lReadOnly = lValue;
        if (this.lControlsDrawn)
        {
            this.oManager.SetReadOnly(lValue);
        }
    }
    
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override bool Save(params Vulcan.__Usual[] _)
    {
        // The manager writes the version into the item before the container saves it, so that
        // value goes out with the same save; the result comes from the container.
        this.oManager.Save(this.oContainer.Item);
        bool RetValue = this.oContainer.Save(new __Usual[0]);
        return RetValue;
    }
}

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public partial class NS3420WindowManager : System.Object
{
    
    protected GUIElementButton oNSCode;
    
    protected GUIElementNumeric oPostNo;
    
    protected GUIElementMultiLine oNSText;
    
    protected GUIElementMultiLine oNSSubText;
    
    protected NS3420Window oNSWin;
    
    /// <summary>
    /// Version of the last chosen code, written to the record's NS3420VERSION by Save. It is blank
    /// after construction and after ClearChooseNSCode.
    /// </summary>
    protected string cVersion;
    
    protected Vulcan.VO.DialogWindow oWin;
    
    protected GUIElementDBItemContainer oContainer;
    
    protected Torvoza.Galtenix.Classes.Project oProject;
    
    /// <summary>
    /// Arguments are positional: dialog window, item container, project. Missing trailing arguments
    /// stay NIL.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oDialogWindow", "oDBItemContainer", "oProject" })]
    public NS3420WindowManager(params Vulcan.__Usual[] _)
        : 
            base()
    {
        Vulcan.__Usual oDialogWindow = default(Vulcan.__Usual);
        Vulcan.__Usual oDBItemContainer = default(Vulcan.__Usual);
        Vulcan.__Usual oProject = default(Vulcan.__Usual);
        if ((_ != null)
                    && (_.Length >= 1))
        {
            oDialogWindow = _[0];
            if (_.Length >= 2)
            {
                oDBItemContainer = _[1];
                if (_.Length >= 3)
                {
                    oProject = _[2];
                }
            }
        }
        this.cVersion = "";
        this.oWin =
            ((Vulcan.VO.DialogWindow)(Vulcan.__Usual.ToObject(oDialogWindow)));
        this.oContainer =
            ((GUIElementDBItemContainer)(Vulcan.__Usual.ToObject(oDBItemContainer)));
        this.oProject =
            ((Torvoza.Galtenix.Classes.Project)(Vulcan.__Usual.ToObject(oProject)));
    }
    
    /// <summary>
    /// Returns the chosen code, or "" when no database path is set, the window cannot be created,
    /// the dialog does not return 1, or no item was picked.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual string ChooseNSCode(params Vulcan.__Usual[] _)
    {
        string RetValue;
        
        string cNS3420Path = "";
        cNS3420Path = this.oProject.AppData.NS3420Path;
        // Without a database path, an error box is shown and nothing changes.
        if (Functions.Empty(cNS3420Path))
        {
            Library.Functions.ErrorMsgBox("NS3420"
                                          , ("Klarte ikke å lokalisere en NS3420 database. " + "\r\n"
                                             + ("Sørg for at du har NS database installert eller oppgi den " + ("\r\n" + ("korrekte banen til databasen under menyen galteNix->Instillinger"))))
                                          , (Vulcan.VO.Window)this.oWin);
            RetValue = "";
        }
        else
        {
            // A failure to create the window is caught, reported, and ends the method with "".
            try
            {
                this.oNSWin = new NS3420Window((__Usual)this.oWin
                                               , cNS3420Path);
            }
            catch (System.Exception)
            {
                Library.Functions.ErrorMsgBox("NS3420"
                                              , "Klarte ikke å start NS3420 komponent."
                                              , (Vulcan.VO.Window)this.oWin);
                RetValue = "";
                return RetValue;
            }
            // Preselects the code already in the field, so the picker opens on it.
            if (!Functions.Empty(this.oNSCode.Control.TextValue))
            {
                this.oNSWin.SetActiveCode((string)this.oNSCode.Control.TextValue);
            }
            ((ResizableDialog)this.oNSWin).Show(new __Usual[] {
                            3});
            // Any other dialog result leaves all fields and cVersion unchanged.
            if (((Vulcan.VO.DialogWindow)this.oNSWin).Result == (__Usual)1)
            {
                NS3420CodeItem oItem = this.oNSWin.oNS3420CodeItem;
                if (!Functions.Empty((__Usual)oItem))
                {
                    // Code, text, subtext and version are all taken from the same picked item, so
                    // they stay consistent.
                    this.oNSCode.Control.TextValue = oItem.NSCode;
                    this.oNSText.Value = oItem.NSText;
                    this.oNSSubText.Value = oItem.NSSubText;
                    this.cVersion = oItem.Version;
                    RetValue = oItem.NSCode;
                    return RetValue;
                }
            }
            RetValue = "";
        }
        return RetValue;
    }
    
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void ClearChooseNSCode(params Vulcan.__Usual[] _)
    {
        // Also resets the post number to 0, so the whole NS reference is cleared, not just the
        // code.
        this.oNSCode.Control.TextValue = "";
        this.oNSText.Value = "";
        this.oNSSubText.Value = "";
        this.cVersion = "";
        this.oPostNo.Value = 0;
    }
    
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void Draw(params Vulcan.__Usual[] _)
    {
        DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
        // Each element is bound through the container to a record field named by the second
        // symbol, and the bound element is cast back and kept.
        this.oNSCode =
            ((GUIElementButton)(Vulcan.__Usual.ToObject(this.oContainer.bind(new __Usual[] {
                            __Usual.op_Implicit(new GUIElementButton(new __Usual[] {
                                        "ChooseNSCode", 1})), new __Symbol("VALUE"), new __Symbol("NS3420CODE")}))));
        this.oPostNo =
            ((GUIElementNumeric)(Vulcan.__Usual.ToObject(this.oContainer.bind(new __Usual[] {
                            __Usual.op_Implicit(new GUIElementNumeric(new __Usual[] {
                                        4, 0})), new __Symbol("VALUE"), new __Symbol("NS3420POSTNO")}))));
        this.oNSText =
            ((GUIElementMultiLine)(Vulcan.__Usual.ToObject(this.oContainer.bind(new __Usual[] {
                            (__Usual)new GUIElementMultiLine(new __Usual[] {
                                        new __Array(new __Usual[] {
                                                    400, 4}), 2}), new __Symbol("TEXTVALUE"), new __Symbol("NS3420TEXT")}))));
        this.oNSSubText =
            ((GUIElementMultiLine)(Vulcan.__Usual.ToObject(this.oContainer.bind(new __Usual[] {
                            (__Usual)new GUIElementMultiLine(new __Usual[] {
                                        new __Array(new __Usual[] {
                                                    400, 4}), 2}), new __Symbol("TEXTVALUE"), new __Symbol("NS3420SUBTEXT")}))));
        // The first row holds a label, the code button, a label and the post number side by side.
        oDrawer.Add(new __Usual[] {
                    new __Array(new __Usual[] {
                                (__Usual)new GUIElementFixedText((Language.GetLang("LANG_MIDAFEN_NS3420")
                                                                   + (" - " + Language.GetLang("LANG_CODE")))), __Usual.op_Implicit(this.oNSCode), (__Usual)new GUIElementFixedText(Language.GetLang("LANG_NS_RUNNO"))
                                        , __Usual.op_Implicit(this.oPostNo)})});
        oDrawer.Add(Language.GetLang("LANG_NS_TEXT"), (__Usual)this.oNSText);
        oDrawer.Add(Language.GetLang("LANG_NS_SUB_TEXT"), (__Usual)this.oNSSubText);
        // Drawn at x 10 and 10 units below the canvas height. For example, a canvas of height 500
        // gives y 490.
        oDrawer.Draw((__Usual)this.oWin, (__Usual)new Vulcan.VO.Point(10, Functions.IVarGet(Vulcan.__Usual.ToObject(((Vulcan.VO.Window)this.oWin).CanvasArea), "height") - 10));
        this.oNSText.SetAlwaysReadOnly(true);
    }
    
    /// <summary>
    /// Joins the code and post number. For example, code "12.3" and post number 5 give "12.3: 5".
    /// </summary>
    public virtual string FullNo
    {
        get
        {
            string RetValue = this.oNSCode.TextValue + ": " + Functions.AsString(this.oPostNo.Value);
            return RetValue;
        }
        
    }
    
    /// <summary>
    /// The NS text stays read-only in both cases; only the code, subtext and post number follow the
    /// flag.
    /// </summary>
    public virtual void SetReadOnly(bool l)
    {
        if (l)
        {
            this.oNSCode.SetReadOnly(true);
            this.oNSSubText.SetReadOnly(true);
            this.oPostNo.SetReadOnly(true);
        }
        else
        {
            this.oNSCode.SetReadOnly(false);
            this.oNSSubText.SetReadOnly(false);
            this.oPostNo.SetReadOnly(false);
        }
        this.oNSText.SetReadOnly(true);
    }
    
    public virtual string NSCode
    {
        get
        {
            // Returns "" before Draw has created the code button.
            string RetValue = Functions.Empty(__Usual.op_Implicit(this.oNSCode))
            ? ""
            : this.oNSCode.TextValue;
            return RetValue;
        }
        
    }
    
    public virtual void Save(Torvoza.Galtenix.Classes.DBRecord oItem)
    {
        if (!Functions.Empty(__Usual.op_Implicit(oItem)))
        {
            // Only the version is written here; the other fields are saved through their container
            // bindings.
            Functions.IVarPut(oItem, "NS3420VERSION", this.cVersion);
        }
    }
    
    public virtual string TruncText
    {
        get
        {
            string RetValue;
            // Text under 20 characters is returned as is. Longer text keeps its first 17
            // characters plus "...", so a 25-character text becomes 20 characters.
            if ((((string)(this.oNSText.Value)).Length)
                < 20)
            {
                RetValue = ((string)(this.oNSText.Value));
            }
            else
            {
                RetValue = Functions.SubStr(this.oNSText.Value, 1, 17) + "...";
            }
            return RetValue;
        }
        
    }
}
