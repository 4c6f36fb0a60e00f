/*
 * Drives the article open dialog with next/previous navigation over the list window it was opened
 * from. The constructor wires two delegate commands to GoNext/GoPrev and their CanGo checks. It
 * then picks a navigation container that matches the list window's class, fetches the dialog from
 * the DI container and opens it on the article. FillDataSavingFirst accepts an id, an article or
 * an occurrence, loads that article into the dialog and refreshes both commands. Toolbar, Pointer
 * and CheckListItemDesc give fixed answers: NIL, an ignored setter and true.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Vulcan;
using Vulcan.VO;
using Desktop.Articles;
using Desktop.Articles.ArticleDialog;
using OpenDialog = Desktop.Articles.ArticleDialog.OpenDialog;
using Domain;
using Article = Torvoza.Galtenix.Classes.Article;
using Domain.DynGui;
using Domain.Services;
using Domain.Services.ViewFilters;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Dialogs;
using Desktop.Common.MainViews;
using Domain.Services.DynGUI;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.VisualTree;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.SYVARO;
using Vo.Library;
using Vo.ProjectLibrary;
[StructLayout(LayoutKind.Auto)]
public class ArticleManagerOpenArticle
{
	
	public ArticleManagerOpenArticle(Article oArticle, Vo.Library.ListWindowCommon oListWindow, Project oProject)
	{
		this.oProject = oProject;
		// The commands are created before the container exists, which is why CanGoNext and
		// CanGoPrev guard against an empty container.
		this.GoNextCommand = new DelegateCommand(new System.Action<object>(this.GoNext), new System.Predicate<object>(this.CanGoNext));
		this.GoPrevCommand = new DelegateCommand(new System.Action<object>(this.GoPrev), new System.Predicate<object>(this.CanGoPrev));
		this.SetListWindow(oListWindow);
		this.oArticle = oArticle;
		// The newer article dialog is bound in 006's ArticleNinjectModule (IOpenArticleDialog -> OpenDialog).
		this.oDialog = (OpenDialog)Frontend.Infrastructure.DI.Container.Instance.Get<IOpenArticleDialog>();
		// Open receives both commands, so the dialog's next/previous controls are governed by
		// CanGoNext and CanGoPrev.
		this.oDialog.Open(oArticle.ID, this.GoNextCommand, this.GoPrevCommand);
		// Writes the opened article back into its list row, if the list window supports
		// _UPDATEITEM.
		this.UpdateList(oArticle);
	}
	
	public virtual void SetListWindow(Vo.Library.ListWindowCommon oWin)
	{
		// DBRECORDLISTWINDOW2 is tested before DBRECORDLISTWINDOW, and any other window gets the
		// plain NextPrevContainer.
		if (VulcanRTFuncs.Functions.IsInstanceOf(oWin, "DBRECORDLISTWINDOW2"))
		{
			this.oContainer = new DBRecord2NextPrevContainer(new __Usual[]
			{
				__Usual.op_Implicit(this)
			});
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(oWin, "DBRECORDLISTWINDOW"))
		{
			this.oContainer = new DBRecordNextPrevContainer(new __Usual[]
			{
				__Usual.op_Implicit(this)
			});
		}
		else
		{
			this.oContainer = new NextPrevContainer(new __Usual[]
			{
				__Usual.op_Implicit(this)
			});
		}
		// Each branch builds its container with this object as the only argument, and only then is
		// the list window attached.
		this.oContainer.ListWindow = oWin;
	}
	
	public virtual __Usual Toolbar
	{
		get
		{
			return __Usual.op_Implicit((object)null);
		}
	}
	
	public virtual __Usual Pointer
	{
		set
		{
		}
	}
	
	private IArticleFieldDataManager GetArticleFieldDataManager()
	{
		return new ArticleFieldDataManager(this.oProject);
	}
	
	public virtual void UpdateList(Article oArticle)
	{
		// Sends _UPDATEITEM(article, #UPDATE) only when a list window is set and has that method;
		// otherwise the call does nothing.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oContainer.ListWindow)) ? false : VulcanRTFuncs.Functions.IsMethod(this.oContainer.ListWindow, "_UPDATEITEM"))
		{
			VulcanRTFuncs.Functions.Send(new __Usual[]
			{
				__Usual.op_Implicit(this.oContainer.ListWindow),
				new __Symbol("_UPDATEITEM"),
				__Usual.op_Implicit(oArticle),
				new __Symbol("UPDATE")
			});
		}
	}
	
	public virtual System.Windows.Window GetMainWindow()
	{
		return GaltenixClient.Current.MainWindow;
	}
	
	public virtual void GoNext(object o)
	{
		// After the move, both commands re-query CanExecute so that bound controls re-evaluate
		// whether each direction is still possible.
		this.oContainer.GoNext();
		this.GoNextCommand.RaiseCanExecuteChanged();
		this.GoPrevCommand.RaiseCanExecuteChanged();
	}
	
	public virtual bool CanGoNext(object o)
	{
		// Returns false while no container is set.
		return !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oContainer)) ? this.oContainer.CanGoNext() : false;
	}
	
	public virtual void GoPrev(object o)
	{
		this.oContainer.GoPrev();
		this.GoNextCommand.RaiseCanExecuteChanged();
		this.GoPrevCommand.RaiseCanExecuteChanged();
	}
	
	public virtual bool CanGoPrev(object o)
	{
		return !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oContainer)) ? this.oContainer.CanGoPrev() : false;
	}
	
	public virtual bool CheckListItemDesc(Vo.Library.ListItemDesc oLID)
	{
		return true;
	}
	
	public virtual bool FillDataSavingFirst(__Usual xin)
	{
		// The current article is written back to the list before it is replaced.
		this.UpdateList(this.oArticle);
		// xin may be a numeric article id, which is loaded in the current project instance, an
		// Article, or an ARTICLEOCCURRENCE whose Article ivar is taken. Any other value keeps the
		// previous article, and that article is then reloaded.
		if (VulcanRTFuncs.Functions.IsNumeric(xin))
		{
			this.oArticle = new Article((int) xin, (Project) Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance);
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xin), "ARTICLE"))
		{
			this.oArticle = (Article) __Usual.ToObject(xin);
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xin), "ARTICLEOCCURRENCE"))
		{
			this.oArticle = (Article) __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xin), "Article"));
		}
		this.oDialog.Load(this.oArticle.ID);
		this.GoNextCommand.RaiseCanExecuteChanged();
		this.GoPrevCommand.RaiseCanExecuteChanged();
		return true;
	}
	
	protected OpenDialog oDialog;
	
	protected Vo.ProjectLibrary.NextPrevContainer oContainer;
	
	protected global::Frontend.Infrastructure.Commands.DelegateCommand GoNextCommand;
	
	protected global::Frontend.Infrastructure.Commands.DelegateCommand GoPrevCommand;
	
	protected Article oArticle;
	
	private Project oProject;
}
