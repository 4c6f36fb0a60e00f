/*
 * A split window with two panes: the tender article's offered articles in pane 1 and the
 * evaluation matrix of the selected one in pane 2. Each Load reloads the list, builds a new
 * evaluation pane for the tender article and loads the current selection into it. When the
 * selection changes, the previous article's edits are saved before the new one is loaded. Closing
 * and change tracking are handed to the evaluation pane, and its Save reports back through Notify
 * with UPDATE so that the list row is refreshed.
 */
using Vulcan;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using Desktop.Common.Extensions;
using Torvoza.Galtenix.Classes;
using Functions = Library.Functions;
using static VulcanRTFuncs.Functions;
using TenderOfferedArticleListWindow = Vo.TenderOfferedArticleListWindow;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TenderArticleOfferedArticlesEvaluationWindow : PurchaseExportSplitWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as the tender article's view window makes its OFFEREDARTICLES page: the tender
	/// article's offered articles (TenderOfferedArticleListWindow) over the evaluation pane of the one selected, which
	/// Load makes for the article it loads.
	/// </summary>
	public TenderArticleOfferedArticlesEvaluationWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The second argument is the project, which Load passes on to each new evaluation pane.
		oProject = (Project)__Usual.ToObject(args[1]);
		Layout = new Vulcan.VO.Dimension(1, 2);
		oOfferedArticleWindow = new TenderOfferedArticleListWindow(__Usual.op_Implicit(this), args[1], null);
		SetPaneClient(__Usual.op_Implicit(oOfferedArticleWindow), 1);
	}

	protected TenderOfferedArticleListWindow oOfferedArticleWindow;
	protected DBItemDetailWindow oEvaluationWindow;
	protected Project oProject;
	protected TenderArticle oCurrentTenderArticle;


	/// <summary>
	/// Saves the pane first so that edits to the previously shown article are kept, then loads the
	/// new one without forcing a reload.
	/// </summary>
	public virtual void AggregatedOccurrenceChanged(OfferedArticle oNew)
	{
		Functions.ShowWaitCursor();

		if (!Empty(oEvaluationWindow))
		{
			oEvaluationWindow.Save();
		}

		this.oEvaluationWindow.Load(oNew, false);
		Functions.ShowNormalCursor();
	}

	public virtual bool HasChanged
	{
		get
		{
			// Only the evaluation pane's edits count, since the list pane is not asked.
			var base_hasChanged = this.oEvaluationWindow.HasChanged;
			return base_hasChanged;
		}
	}

	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual QueryClose(params __Usual[] a)
	{
		__Usual oEvent = __Usual._NIL;
		if (a != null && a.Length > 0)
		{ oEvent = a[0]; }
		// Whether the window may close is decided by the evaluation pane alone.
		var base_QueryClose = this.oEvaluationWindow.QueryClose(oEvent);

		return base_QueryClose;

	}

	[ClipperCallingConvention(new string[] { "sEvent", "oItem" })]
	public override __Usual Notify(params __Usual[] a)
	{
		__Usual oNotifyControlValue = __Usual._NIL;
		__Usual oItem = __Usual._NIL;

		if (a != null && a.Length > 0)
		{ oNotifyControlValue = a[0]; if (a.Length > 1)
			{ oItem = a[1]; }
		}

		// *** Make local changes on the list items
		if ((oNotifyControlValue == (__Usual)new __Symbol("UPDATE")) && (!Empty(oItem)))
		{
			oOfferedArticleWindow._UpdateItem((DBRecord)__Usual.ToObject(oItem), new __Symbol("NOFOCUS"));
		}
		else if ((oNotifyControlValue == (__Usual)new __Symbol("SAVEEVALUATION")))
		{
			// On SAVEEVALUATION the pane's edits are saved. Any other event is ignored, and NIL is
			// returned in every case.
			this.oEvaluationWindow.Save();
		}


		var base_Notify = __Usual._NIL;
		return base_Notify;
	}

	public virtual bool Load(DBItem oItem, bool lForceReload)
	{
		oOfferedArticleWindow.Load(oItem, true);
		// A new pane is built on every Load with the tender article as its third argument, and it
		// replaces the previous one in pane 2.
		oEvaluationWindow = new OfferedArticleEvaluationMatrixWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oItem));

		this.SetPaneClient(oEvaluationWindow, 2);
		oEvaluationWindow.Show();

		// Loads whichever offered article the reloaded list has selected.
		AggregatedOccurrenceChanged((OfferedArticle)oOfferedArticleWindow.GetSelectedDBRecord());
		return true;
	}
}
