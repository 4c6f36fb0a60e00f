/*
 * Provides an editing window for a single article on top of a dynamic tab window. Load is the hub:
 * it turns the passed item into an Article, rebuilds or first draws the tab dialog when needed,
 * and then sets up the core window, caption, toolbar, note window and read-only state. Save
 * flushes the note window first, asks before overwriting another user's changes, saves the base
 * and core windows, and then refreshes the owning list window. Copy, overwritten-data and report
 * commands act on the loaded oArticle and call Load again to show the results. The methods share
 * oArticle, oNoteWindow, oTabDialog and lDrawn.
 */
using System;
using Torvoza.Galtenix.Classes;
using Torvoza.MVVM;
using Torvoza.Wpf;
using Library;
using Torvoza.Galtenix.ViewModel.OverwrittenData;
using Desktop.Common.OverwrittenData.Views;
using Torvoza.Galtenix.Language;
using Vulcan.VO;
using Torvoza.Galtenix.ProjectLibrary;
using Vulcan;
using System.Collections.Generic;
using Vulcan.VO;
using System.Windows.Forms;
using Vulcan.Internal;
using System.Runtime.InteropServices;
using static VulcanRTFuncs.Functions;
using ArticleCoreWindow = Torvoza.Galtenix.ArticleCoreWindow;
using DynamicTabWindow = Vo.ProjectLibrary.DynamicTabWindow;
using ListItemDesc = Vo.Library.ListItemDesc;
using DynamicTabDialog = Vo.ProjectLibrary.DynamicTabDialog;
using TabDialogPage = Vo.ProjectLibrary.TabDialogPage;
using PictureAndDocumentsTabPage = Vo.ProjectLibrary.PictureAndDocumentsTabPage;
using DynamicFlagWindow = Vo.ProjectLibrary.DynamicFlagWindow;
using _Menu = Vo.ProjectLibrary._Menu;
using ArticleToolBar = Vo.ProjectLibrary._ToolbarWithIcons;
using ArticleListWindow = Vo.ProjectLibrary.DBRecordListWindow;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleWindow : DynamicTabWindow
{
	public ArticleWindow(params Vulcan.__Usual[] args) : base(args) { }

    /// <summary>
    /// Set only by Load; CopyFrom, CopyTo and PrintCustomReport return early while it is empty.
    /// </summary>
    protected Article oArticle; // the article this window belongs to
    /// <summary>
    /// Load fills it and sets its read-only state, Save saves it, and OpenYellowNote uses it as the
    /// note window's owner and to size the note window's position.
    /// </summary>
    protected ArticleCoreWindow oCoreWindow;
    /// <summary>
    /// Null while no note is open. OpenYellowNote toggles it, and Load, Save and QueryClose save it
    /// first when it exists.
    /// </summary>
    protected ArticleNoteWindow oNoteWindow;
    protected ArticleManager oArticleManager;
    /// <summary>
    /// False until the first successful drawing in Load. It decides whether a changed view filter
    /// needs a full Redraw or only a first DrawDynamicTabDialog.
    /// </summary>
    protected bool lDrawn = false;
    /// <summary>
    /// Read again from ToolBar on every Load, and used only there to toggle item 1378.
    /// </summary>
    protected ArticleToolBar oToolBar;

    [ClipperCallingConventionAttribute(new string[] { })]
    public virtual void ArticleMenuShowArticleLogWindow(params __Usual[] uArgs)
    {
        oArticleManager.ShowArticleLog(oArticle);
    }

    public override bool CheckListItemDesc(ListItemDesc oLID)
    {
        return (oLID.IncludeItem (ListItemDesc.IDType.AUDGMethod));
    }

    public virtual void EditOverwrittenData()
    {
        // Unsaved edits must be settled first. If _QuerySave returns false, nothing is reloaded
        // and no dialog is shown.
        if (!_QuerySave())
        {
            return;
        }


        // Forces a reload so the field data manager holds current derived data before
        // GetAllDerivedData reads it.
        Load(oArticle, true, true);


        __Array aDerivedData = oFieldDataManager.GetAllDerivedData();
        // With no derived values, the user only gets a message and the dialog is never created.
        if (ALen(aDerivedData) == 0)
        {
            global::System.Windows.MessageBox.Show(Language.GetLang("LANG_NO_OVERWRITTEN_VALUES"));
            return;
        }

        OverwrittenDataView overwrittenDataView = new OverwrittenDataView();
        overwrittenDataView.Title = Language.GetLang("LANG_OVERWRITTEN_VALUES");
        // The Vulcan array is turned into a .NET object array and then a typed list for the view
        // model. Edit rights in the dialog follow oArticle.Editable.
        OverwrittenDataViewModel overwrittenDataViewModel = new OverwrittenDataViewModel((global::System.Collections.Generic.IEnumerable<Torvoza.Galtenix.Classes.DynamicDerivedFieldData>)Infrastructure.Utils.ObjectArrayToList <DynamicDerivedFieldData>((object[])Functions.ToDotNetArray(aDerivedData)), oProject.ArticleWindowCache, true, oArticle.Editable);
        // The dialog is modal, so the refresh below runs only after it closes and sees its
        // changes.
        Frontend.WPF.Dialogs.DialogHelper.ShowModalDialog((global::System.Windows.Window)overwrittenDataView, overwrittenDataViewModel);

        oArticle.GetLastChanged();

        // Reloads with a forced reload so values changed in the dialog appear in the tabs.
        Load(oArticle, true, true);
    }

    public virtual void PrintReport()
    {
        JrxmlReportManager jRxmlReportManager = (JrxmlReportManager)oProject.ReportManager;
        // Report 8 gets its options as a query-style string. For example, article number A-100
        // gives "&pictures=true&article-number=A-100".
        jRxmlReportManager.RunReport(8, "&pictures=true&article-number=" + oArticle.ArticleNumber);
    }

    [ClipperCallingConventionAttribute(new string[] { })]
    public virtual void CopyFrom(params __Usual[] uParams)
    {
        if (Empty(__Usual.op_Implicit(oArticle)))
        {
            return;
        }
        Pointer = new Pointer((__Usual)5);
        // Opens a single-selection chooser (third argument false) limited by "article_permission
        // <= 1". CopyTo passes true and reads ChoosenItems instead.
        ArticleChooseDialog articleChooseDialog = new ArticleChooseDialog(this, oProject, false, "article_permission <= 1", (Domain.EquipmentListType)null);
        articleChooseDialog.Show((__Usual)3);
        // Only dialog result 1 leads to a copy. Any other result leaves the article and the view
        // untouched.
        if (articleChooseDialog.Result == (__Usual)1)
        {
            Article article = (Article)articleChooseDialog.ChoosenItem;
            if (!Empty(__Usual.op_Implicit(article)))
            {
                // Saves the current edits before CopySpecFrom takes the chosen article's ID.
                Save();
                oArticle.CopySpecFrom(((DBRecord)article).ID);
            }

            // Reloads without saving first but with a forced reload, so the copied specification
            // is shown. This runs even when the chooser returned no article.
            Load(oArticle, false, true);
        }
    }

    [ClipperCallingConventionAttribute(new string[] { })]
    public virtual void CopyTo(params __Usual[] uParams)
    {
        if (Empty(__Usual.op_Implicit(oArticle)))
        {
            return;
        }

        // The third argument true lets the user pick several target articles.
        ArticleChooseDialog articleChooseDialog = new ArticleChooseDialog(this, oProject, true, "article_permission <= 1", (Domain.EquipmentListType)null);
        articleChooseDialog.Show((__Usual)3);


        Pointer = new Pointer((__Usual)5);
        __Array aChosenArticles = articleChooseDialog.ChoosenItems;
        if (articleChooseDialog.Result == (__Usual)1)
        {

            // The Vulcan array is 1-based, so element i is read at index i - 1. Three chosen
            // articles read indices 0, 1 and 2. With none chosen, the loop body never runs.
            uint nChosen = ALen(aChosenArticles);
            for (uint i = 1u; i <= nChosen; i = checked(i + 1))
            {
                Article article = (Article)__Usual.ToObject(aChosenArticles.__GetElement(checked((int)i - 1)));
                // Each chosen article receives this article's specification by its ID. The current
                // window is not reloaded.
                oArticle.CopySpecTo(((DBRecord)article).ID);
            }
        }

        Pointer = new Pointer((__Usual)6);
    }

    public override DBItem CreateDbItemFromId(int nId)
    {
        // Used by FillDataSavingFirst when it is given a numeric ID. For example, 42 becomes new
        // Article(42, oProject).
        return new Article(nId, oProject);
    }

    [ClipperCallingConventionAttribute(new string[] { })]
    public override void DrawDynamicTabDialog(params __Usual[] uParams)
    {
        DynamicTabDialog dynamicTabDialog = oTabDialog;
        // Appends the pictures and documents tab, then calls the base drawing.
        dynamicTabDialog.AppendTab((TabDialogPage)new PictureAndDocumentsTabPage((__Usual)oTabDialog, __Usual.op_Implicit(oProject)), Language.GetLang("LANG_PICTURES_AND_DOCUMENTS"));
        base.DrawDynamicTabDialog();
    }

    [ClipperCallingConventionAttribute(new string[] { })]
    public virtual void Edited(params __Usual[] uArgs)
    {
        Notify((__Usual)new __Symbol("EDITED"));
    }


    /// <summary>
    /// Accepts an ID, an Article, an IfcElementType or an ArticleOccurrence. The last two yield
    /// their linked Article. Any other input leaves dBItem null.
    /// </summary>
    public override bool FillDataSavingFirst(__Usual xin)
    {
        DBItem dBItem = null;
        if (IsNumeric(xin))
        {
            dBItem = CreateDbItemFromId((global::System.Int32)xin);
        }
        else if (IsInstanceOf(__Usual.ToObject(xin), "ARTICLE"))
        {
            dBItem = (Article)__Usual.ToObject(xin);
        }
        else if (IsInstanceOf(__Usual.ToObject(xin), "IFCELEMENTTYPE"))
        {
            IfcElementType ifcElementType = (IfcElementType)__Usual.ToObject(xin);
            dBItem = ifcElementType.Article;
        }
        else if (IsInstanceOf(__Usual.ToObject(xin), "ARTICLEOCCURRENCE"))
        {
            ArticleOccurrence articleOccurrence = (ArticleOccurrence)__Usual.ToObject(xin);
            dBItem = articleOccurrence.Article;
        }
        // An unresolved input, or a linked article that is empty, shows an error with the input
        // text and returns false without loading.
        if(Empty(__Usual.op_Implicit(dBItem)))
        {
            Functions.ErrorMsgBox("", "DynamicTabWindow:FillDataSavingFirst() - Unable to fill item: " + AsString(xin), this);
            return false;
        }
        // Loads with lSavingFirst true and a forced reload.
        return Load(dBItem, true, true);
    }

    [ClipperCallingConventionAttribute(new string[] { "oEvent" })]
    public override __Usual MenuCommand(params __Usual[] uParams)
    {
        __Usual uRetValue;
        __Usual oEvent = default(__Usual);
        if (uParams != null && uParams.Length > 0)
        {
            oEvent = uParams[0];
        }
        // Only events whose HyperLabel is a HyperLabelWithCargo carrying a JrxmlReportInfo run a
        // custom report. The base MenuCommand still receives every event afterwards.
        if (IsInstanceOfUsual(IVarGet(__Usual.ToObject(oEvent), "HyperLabel"), "HYPERLABELWITHCARGO"))
        {
            if (IsInstanceOfUsual(IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "Cargo"), "JRXMLREPORTINFO"))
            {
                this.PrintCustomReport((JrxmlReportInfo)__Usual.ToObject(IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "Cargo")));
            }
        }
        uRetValue = base.MenuCommand(new __Usual[]
        {
            oEvent
        });
        return uRetValue;
    }

    /// <summary>
    /// Resolves the item to an Article, reloads it, decides whether the tab dialog must be drawn or
    /// rebuilt, and then updates every dependent control. A false result stops at the step that
    /// failed.
    /// </summary>
    public override bool Load(DBItem oItem, bool lSavingFirst, bool lForceReload)
    {
        if (IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ARTICLE"))
        {
            this.oArticle = (Article)oItem;
        }
        else
        {
            // A non-empty object of an unknown type is logged and rejected. An empty item falls
            // through and keeps the previous oArticle.
            if (!IsInstanceOfUsual(__Usual.op_Implicit(oItem), "OFFEREDARTICLE"))
            {
                if (!Empty(__Usual.op_Implicit(oItem)))
                {
                    Functions.DebugOutput(new __Usual[]
                    {
                        "ERROR: trying to load with unknown object: ",
                        AsString(__Usual.op_Implicit(oItem))
                    });
                    return false;
                }

            }
            else
            {
                // An offered article is shown through its tender article's planned article. Each
                // missing link is logged and returns false.
                OfferedArticle offeredArticle = (OfferedArticle)oItem;

                if (Empty(__Usual.op_Implicit(offeredArticle.TenderArticle)))
                {
                    Functions.DebugOutput(new __Usual[]
                    {
                        "ERROR: trying to load with offered article, but no tender article"
                    });
                    return false;
                }
                TenderArticle tenderArticle = offeredArticle.TenderArticle;

                if (Empty(__Usual.op_Implicit(tenderArticle.PlannedArticle)))
                {
                    Functions.DebugOutput(new __Usual[]
                    {
                        "ERROR: trying to load with offered article, but the tender article does not have a planned article"
                    });
                    return false;
                }
                this.oArticle = (Article)tenderArticle.PlannedArticle;

            }
        }
        bool lSameFuncLevel = false;
        // Compares the new article with the item already in the field data manager. The view
        // filter lookup is skipped when the two share a function level.
        if (!Empty(__Usual.op_Implicit(this.oFieldDataManager)) && !Empty(__Usual.op_Implicit(this.oFieldDataManager.Item)))
        {

            Article article = (Article)(object)this.oFieldDataManager.Item;
            if (this.oArticle.ArticleFuncLevel == article.ArticleFuncLevel)
            {
                lSameFuncLevel = true;
            }
        }
        bool lViewFilterChanged = false;
        this.oArticle.Load(null);
        if (!lSameFuncLevel)
        {
            ArticleManager articleManager = (ArticleManager)oProject.ArticleManager;
            IDynamicCacheFilter dynamicCacheFilter = this.oDynamicCacheFilter;
            this.oDynamicCacheFilter = articleManager.ArticleViewFilterManager.GetViewFilter(this.oArticle);

            // A change is detected by reference identity. A different filter object counts as a
            // change even if it is equivalent.
            if (!object.ReferenceEquals(this.oDynamicCacheFilter, dynamicCacheFilter))
            {
                lViewFilterChanged = true;
            }
        }
        // Already drawn with a new filter: the user must settle unsaved data, and a cancel returns
        // false before base.Load. On the first call lDrawn is false, so the dialog is drawn once.
        // On later calls with the same function level, neither drawing step runs.
        if (lViewFilterChanged && this.lDrawn)
        {
            if (!this._QuerySave())
            {
                return false;
            }
            this.Redraw();
        }
        else if (lViewFilterChanged || !this.lDrawn)
        {
            this.DrawDynamicTabDialog();
        }
        this.lDrawn = true;
        // MarkElements is on only for articles that have a parent article.
        if (this.oArticle.ParentArticle != null)
        {
            this.oTabDialog.MarkElements = true;
        }
        else
        {
            this.oTabDialog.MarkElements = false;
        }
        // If base.Load fails, the core window, caption, toolbar and note window keep their
        // previous state.
        if (!base.Load(this.oArticle, lSavingFirst, lForceReload))
        {
            return false;
        }
        this.oCoreWindow.FillData(this.oArticle);
        // For example, number A-100 and name Pump give the caption "A-100 - Pump".
        this.Caption = this.oArticle.ArticleNumber + " - " + this.oArticle.Name;
        // Toolbar item 1115 is enabled only when the user holds permission 1 on the article's
        // responsibility.
        if (this.oProject.User.HasResponsibilityPermission(this.oArticle.Responsibility, 1))
        { 
            ((Vulcan.VO.ToolBar)__Usual.ToObject(this.ToolBar)).EnableItem(new __Usual[]
            {
                1115
            });
        }
        else
        {
            ((Vulcan.VO.ToolBar)__Usual.ToObject(this.ToolBar)).DisableItem(new __Usual[]
            {
                1115
            });
        }
        // An open note window saves its text before it is pointed at the new article, so pending
        // text goes to the article it was written for. Without a window, one opens when the
        // article has a note.
        if (!Empty(__Usual.op_Implicit(this.oNoteWindow)))
        {

            this.oNoteWindow.Save();
            this.oNoteWindow.Article = this.oArticle;
        }
        else if (Empty(__Usual.op_Implicit(this.oNoteWindow)) & !Empty((__Usual)this.oArticle.Note))
        {
            this.OpenYellowNote();
        }
        // The base window and the core window always get the same read-only state, taken from
        // Editable.
        if (!this.oArticle.Editable)
        {
            base.SetReadOnly(true);
            this.oCoreWindow.SetReadOnly(true);
        }
        else
        {
            base.SetReadOnly(false);
            this.oCoreWindow.SetReadOnly(false);
        }
        // Cleared after loading, so freshly loaded data does not count as an edit.
        this.lEdited = false;
        this.DisableEnableToolBarItems();
        this.oToolBar = (ArticleToolBar)__Usual.ToObject(this.ToolBar);
        // Item 1378 is enabled only for articles with a parent. The step is skipped when the
        // toolbar is null.
        if (this.oToolBar != null)
        {
            if (this.oArticle.ParentArticle == null)
            {
                this.oToolBar.DisableItem(new __Usual[]
                {
                    1378
                });
            }
            else
            {
                this.oToolBar.EnableItem(new __Usual[]
                {
                    1378
                });
            }
        }
        return true;
    }

    [ClipperCallingConventionAttribute(new string[] { "oEvent" })]
    public override __Usual QueryClose(params __Usual[] uParams)
    {
        __Usual oEvent = default(__Usual);
        if (uParams != null && uParams.Length > 0)
        {
            oEvent = uParams[0];
        }

        // Saves note text before the base class decides whether the window may close.
        if (!Empty(__Usual.op_Implicit(this.oNoteWindow)))
        {
            this.oNoteWindow.Save();
        }
        return base.QueryClose(new __Usual[]
        {
            oEvent
        });
    }


    [ClipperCallingConventionAttribute(new string[] { "oME" })]
    public override __Usual MenuInit(params __Usual[] uParams)
    {
        __Usual uRetValue;
        __Usual oME = default(__Usual);
        if (uParams != null && uParams.Length > 0)
        {
            oME = uParams[0];
        }

        // Adjusts items only for an ARTICLEMENU: 1115 and 1116 are enabled and six others are
        // disabled. NIL is returned in every case.
        if (IsInstanceOf(__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu")), "ARTICLEMENU"))
        {
            _Menu oMenu = (_Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu"));
            oMenu.EnableItem(new __Usual[]
            {
                1115
            });
            oMenu.EnableItem(new __Usual[]
            {
                1116
            });
            oMenu.DisableItem(new __Usual[]
            {
                1066
            });
            oMenu.DisableItem(new __Usual[]
            {
                1373
            });
            oMenu.DisableItem(new __Usual[]
            {
                1067
            });
            oMenu.DisableItem(new __Usual[]
            {
                1069
            });
            oMenu.DisableItem(new __Usual[]
            {
                1061
            });
            oMenu.DisableItem(new __Usual[]
            {
                1096
            });
        }
        uRetValue = __Usual._NIL;
        return uRetValue;
    }

    [ClipperCallingConventionAttribute(new string[] { })]
    public virtual __Usual OpenYellowNote(params __Usual[] uParams)
    {

        // Toggles the note window. On open, it is placed 310 and 100 pixels in from the core
        // window's width and height. An 800 x 600 core window gives origin (490, 500). Toolbar
        // item 1125 is pressed while it is open.
        if (this.oNoteWindow == null)
        {
            this.oNoteWindow = new ArticleNoteWindow(new __Usual[]
            {
                this.oCoreWindow
            });
            this.oNoteWindow.Origin = new Point(new __Usual[]
            {
                IVarGet(__Usual.ToObject(this.oCoreWindow.Size), "Width") - 310, 
                IVarGet(__Usual.ToObject(this.oCoreWindow.Size), "Height") - 100
            });
            this.oNoteWindow.Article = this.oArticle;
            ((Vulcan.VO.ToolBar)__Usual.ToObject(this.ToolBar)).PressItem(new __Usual[]
            {
                1125
            });
            this.oCoreWindow.HideInfo();
            this.oNoteWindow.Show(new __Usual[0]);

        }
        else
        {
            // Setting the field to null after Destroy makes the next call create a new window. The
            // core window's info area comes back.
            this.oNoteWindow.Destroy(new __Usual[0]);
            this.oCoreWindow.ShowInfo(new __Usual[0]);
            this.oNoteWindow = null;
            ((Vulcan.VO.ToolBar)__Usual.ToObject(this.ToolBar)).UnPressItem(new __Usual[]
            {
                1125
            });
        }
        return __Usual._NIL;
    }

    public virtual void PrintCustomReport(JrxmlReportInfo oReport)
    {
        if (Empty(__Usual.op_Implicit(oArticle)))
        {
            return;
        }
        JrxmlReportManager jRxmlReportManager = (JrxmlReportManager)oProject.ReportManager;
        // Either lets the report manager show its options dialog for the article, or runs the
        // report directly. For example, ExtraOption "&x=1" becomes "&x=1&article-number=A-100".
        if (oReport.ShowOptionsDialog)
        {
            jRxmlReportManager.RunReportArticleShowDialog(oReport.ReportID, oArticle);
        }
        else
        {
            string cReportOptions = "";
            cReportOptions = oReport.ExtraOption;
            cReportOptions = cReportOptions + "&article-number=" + oArticle.ArticleNumber;
            jRxmlReportManager.RunReport(oReport.ReportID, cReportOptions);
        }
    }

    [ClipperCallingConventionAttribute(new string[] { })]
    public override unsafe void Redraw(params __Usual[] uParams)
    {

        string cSelectedFlagNo = "";
        Pointer = new Pointer((__Usual)5);

        // Painting is frozen on this window's handle until the LockWindowUpdate(null) below, while
        // the old dialog is replaced.
        VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
        // Remembers the selected flag page by FlagNo so the rebuilt dialog can select it again.
        if (IsInstanceOfUsual(oTabDialog.TabControl.SelectedTabPage, "DYNAMICFLAGWINDOW"))
        {
            DynamicFlagWindow dynamicFlagWindow = (DynamicFlagWindow)__Usual.ToObject(oTabDialog.TabControl.SelectedTabPage);
            cSelectedFlagNo = dynamicFlagWindow.FlagNo;
        }
        DynamicTabDialog dynamicTabDialog = oTabDialog;
        // Ends the old dialog before a new DynamicTabDialog takes its place in oTabDialog.
        dynamicTabDialog.EndDialog((__Usual)1);

        this.oTabDialog = new DynamicTabDialog(new __Usual[]
        {
            __Usual.op_Implicit(this),
            __Usual.op_Implicit(this.oProject)
        });
        DrawDynamicTabDialog();
        // Reselects the flag only when a flag page was selected before the rebuild.
        if (!Empty((__Usual)cSelectedFlagNo))
        {
            this.oTabDialog.SelectFlag(cSelectedFlagNo);
        }

        VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);

        Pointer = new Pointer((__Usual)6);
    }

    [ClipperCallingConventionAttribute(new string[] { })]
    public override bool Save(params __Usual[] uParams)
    {
        // Note text is saved even in a read-only window, before the read-only check returns false.
        if (!Empty(__Usual.op_Implicit(this.oNoteWindow)))
        {
            this.oNoteWindow.Save();
        }

        if (this.lIsReadOnly)
        {
            return false;
        }
        // A non-empty user name means another user changed the record. The user then chooses
        // between saving over that change and reloading with a forced reload.
        string cOtherUser = this.oArticle.TabWindowUpdatedByOtherUser();
        bool lSaveChanges = true;
        bool lChangedByOtherUser = false;
        if (!Empty((__Usual)cOtherUser))
        {
            string cMessage = Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_1") + " " + cOtherUser + " " + Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_2");
            lSaveChanges = Functions.YesNoBox(Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_CAPTION"), cMessage, this);
            lChangedByOtherUser = true;
        }
        if (lChangedByOtherUser)
        {
            if (lSaveChanges)
            {
                base.Save();
            }
            else
            {
                this.Load(this.oArticle, false, true);
            }
        }
        else
        {
            base.Save();
        }
        // The core window is saved on both branches, including after a declined overwrite and
        // reload.
        this.oCoreWindow.Save();
        // The list window is refreshed only when changes were saved. An article list updates its
        // selected items. Any other list that has _UPDATEITEM is sent the article with the UPDATE
        // symbol.
        if (lSaveChanges)
        {
            if (IsInstanceOfUsual(this.ListWindow, "ARTICLELISTWINDOW"))
            {
                ((ArticleListWindow)(object)this.ListWindow).UpdateSelectedItems();
            }
            else if (!Empty((__Usual)this.ListWindow) && IsMethod(this.ListWindow, "_UPDATEITEM"))
            {
                Send(new __Usual[]
                {
                    this.ListWindow,
                    new __Symbol("_UPDATEITEM"),
                    __Usual.op_Implicit(this.oArticle),
                    new __Symbol("UPDATE")
                });
            }
        }
        // Last-changed data is refreshed and true is returned even when the user declined to save.
        this.oArticle.GetLastChanged();
        if (!Empty((__Usual)this.oCoreWindow))
        {
            this.oCoreWindow.UpdateLastChanged();
        }
        return true;
    }
}
