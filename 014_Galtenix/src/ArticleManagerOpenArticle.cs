/*
 * Opens one article in a dialog and lets the user step to the next or previous record of the list
 * window it came from. The constructor builds two commands whose execute and can-execute delegates
 * call GoNext/GoPrev and CanGoNext/CanGoPrev. It then picks a navigation container that matches
 * the list window's class and opens the dialog with those commands. Each move goes through the
 * container, and both commands are raised afterwards. FillDataSavingFirst reloads the dialog with
 * another article.
 */
using Vulcan;
using SYVARO.Articles.Dialogs;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Frontend.Infrastructure.Commands;

public class ArticleManagerOpenArticle
{
    // Articles
    protected ArticleDialog.OpenDialog oDialog;
    protected NextPrevContainer oContainer;
    // Declarations
    protected DelegateCommand GoNextCommand;
    protected DelegateCommand GoPrevCommand;
    // Data
    protected Article oArticle;

    /// <summary>
    /// Order matters here: the commands must exist before the dialog receives them, and
    /// SetListWindow must run before UpdateList, which reads the container's ListWindow.
    /// </summary>
    public ArticleManagerOpenArticle(Article oArticle, ListWindowCommon oListWindow)
    {
        this.GoNextCommand = new DelegateCommand(o => this.GoNext(o), o => this.CanGoNext(o));
        this.GoPrevCommand = new DelegateCommand(o => this.GoPrev(o), o => this.CanGoPrev(o));
        this.SetListWindow(oListWindow);
        this.oArticle = oArticle;
        this.oDialog = new ArticleDialog.OpenDialog();
        this.oDialog.Open(oArticle, GoNextCommand, GoPrevCommand);
        this.UpdateList(oArticle);
    }

    public virtual void SetListWindow(ListWindowCommon oWin)
    {
        // The tests pick the container type from the window's class name. A window that matches
        // neither record list window class gets the base NextPrevContainer.
        if (VulcanRTFuncs.Functions.IsInstanceOf(oWin, "DBRECORDLISTWINDOW2"))
        {
            this.oContainer = new DBRecord2NextPrevContainer(this);
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOf(oWin, "DBRECORDLISTWINDOW"))
        {
            this.oContainer = new DBRecordNextPrevContainer(this);
        }
        else
        {
            this.oContainer = new NextPrevContainer(this);
        }
        this.oContainer.ListWindow = oWin;
    }

    public virtual __Usual Toolbar
    {
        get
        {
            __Usual result;
            result = default(__Usual);
            return result;
        }
    }

    public virtual bool CanGoPrev(object o)
    {
        bool result;
        // With no container, both directions report false, so the navigation commands stay
        // unavailable.
        if (oContainer != null)
        {
            result = oContainer.CanGoPrev();
        }
        else
        {
            result = false;
        }
        return result;
    }

    public virtual void GoPrev(object o)
    {
        // Both commands are raised after the move because reaching either end of the list can
        // change both CanGoPrev and CanGoNext.
        this.oContainer.GoPrev();
        GoNextCommand.RaiseCanExecuteChanged();
        GoPrevCommand.RaiseCanExecuteChanged();
    }

    public virtual __Usual Pointer
    {
        set
        {
        }
    }

    public virtual void UpdateList(Article oArticle)
    {
        // An article list window refreshes its selected items. Another window is sent _UPDATEITEM
        // with the article and #UPDATE only when it has that method; otherwise nothing happens.
        if (VulcanRTFuncs.Functions.IsInstanceOf(this.oContainer.ListWindow, "ARTICLELISTWINDOW"))
        {
            ((ArticleListWindow)(object)this.oContainer.ListWindow).UpdateSelectedItems();
        }
        else if (this.oContainer.ListWindow != null && VulcanRTFuncs.Functions.IsMethod(this.oContainer.ListWindow, "_UPDATEITEM"))
        {
            VulcanRTFuncs.Functions.Send(this.oContainer.ListWindow, new __Symbol("_UPDATEITEM"), oArticle, new __Symbol("UPDATE"));
        }
    }

    public virtual void GoNext(object o)
    {
        this.oContainer.GoNext();
        GoNextCommand.RaiseCanExecuteChanged();
        GoPrevCommand.RaiseCanExecuteChanged();
    }

    public virtual bool CanGoNext(object o)
    {
        bool result;
        if (oContainer != null)
        {
            result = oContainer.CanGoNext();
        }
        else
        {
            result = false;
        }
        return result;
    }

    public virtual bool CheckListItemDesc(ListItemDesc oLID)
    {
        bool result;
        result = true;
        return result;
    }

    public virtual bool FillDataSavingFirst(__Usual xin)
    {
        // The list is refreshed with the article still shown before oArticle is replaced.
        this.UpdateList(this.oArticle);

        // A number is read as an article ID and loaded in the current project, and an occurrence
        // supplies its Article variable. Any other value leaves oArticle unchanged, so the dialog
        // reloads the same article.
        if (VulcanRTFuncs.Functions.IsNumeric(xin))
        {
            this.oArticle = new Article((int)xin, (Torvoza.Galtenix.Classes.Project)(object)ProjectBase.CurrentInstance);
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xin), "ARTICLE"))
        {
            this.oArticle = (Article)__Usual.ToObject(xin);
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xin), "ARTICLEOCCURRENCE"))
        {
            this.oArticle = (Article)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xin), "Article"));
        }

        this.oDialog.Load(this.oArticle);

        this.GoNextCommand.RaiseCanExecuteChanged();
        this.GoPrevCommand.RaiseCanExecuteChanged();

        bool result = true;
        return result;
    }
}
