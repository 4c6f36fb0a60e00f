/*
 * Lets a user pick tender article occurrences and save them for purchase.
 * TenderAOWin.AddMenuCommand opens TenderChooseOccurrencsDialog and waits for it. The dialog's
 * TenderChooseAOWin lists the tender's OccurrencesToPurchase with checkboxes. Radio buttons, the
 * owner combo box and the room search each change Priorities, RestrictToOwner or RoomFilter on the
 * shared Tender and then force a reload of that list. After OK, every element of the dialog's
 * Occurrences is passed to SaveForPurchase under a progress bar, and RoomFilter is cleared whether
 * or not the user confirmed.
 */
using System;
using Torvoza.Galtenix.Classes;
using Domain;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan.VO;
using Vulcan;
using Vulcan.Internal;
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;
using TenderAnnouncmentListWindow = Torvoza.Galtenix.Library.TenderAnnouncmentListWindow;

public class TenderAnnouncmentWindow : ExportSplitWindow {
	protected TenderAnnouncmentListWindow oAnnouncments;
	protected TenderSendtListWindow oSentTo;

	/// <summary>
	/// Loads both sublists with the tender without forcing a reload. The ternary skips oSentTo.Load
	/// entirely when the announcements load returned false, and the result is true only if every
	/// present list loaded.
	/// </summary>
	public virtual bool Load(Torvoza.Galtenix.Classes.Tender oItem, bool lForceReload) {
		bool lRet = true;
		if (oAnnouncments != null) {
			lRet = oAnnouncments.Load(oItem, false);
		}
		if (oSentTo != null) {
			lRet = lRet ? oSentTo.Load(oItem, false) : false;
		}
		return lRet;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual bool Save(params __Usual[] a) {
		bool lRet = true;
		return lRet;
	}
}

public class TenderAOWin : PurchaseArticleOccurrenceWindow {
	[ClipperCallingConvention(new string[] { })]
	public virtual void AddMenuCommand(params __Usual[] a) {
		TenderChooseOccurrencsDialog oD;
		__Array aO;
		Torvoza.Galtenix.Classes.TenderOccurrenceForPurchaseAccumulated oO;
		uint dwSubReq, dwMainReq;
		ProgressBarDialog pB;
		Torvoza.Galtenix.Classes.Tender oT;
		// The cast requires oItem to be a Tender, because the dialog and the lock flag both come
		// from it.
		oT = (Torvoza.Galtenix.Classes.Tender)oItem;
		oD = new TenderChooseOccurrencsDialog(this, oProject, oT);
		oD.Show(3);
		// Result is 1 only when the dialog's OK handler ended it with EndDialog(1); Cancel ends it
		// with 0.
		if (oD.Result == 1) {
			aO = oD.Occurrences;
			//START PROGRESSBAR
			dwMainReq = VulcanRTFuncs.Functions.ALen(aO);
			pB = new ProgressBarDialog(__Usual.op_Implicit(this));
			// The range matches the loop positions; with 5 occurrences, Position moves from 1 to
			// 5.
			pB.Range = new Range(0, dwMainReq);
			pB.Caption = Languages.Language.GetLang("LANG_ADDING");
			pB.Show(3);
			VulcanVOGUIClasses.Functions.ApplicationExec(1);

			// The loop counter is 1-based while __GetElement is zero-based, hence the -1.
			for (dwSubReq = 1; dwSubReq <= dwMainReq; dwSubReq++) {
				oO = (Torvoza.Galtenix.Classes.TenderOccurrenceForPurchaseAccumulated)__Usual.ToObject(aO.__GetElement((int)dwSubReq - 1));
				pB.AppendProgress(oO.Item.Name);
				oO.SaveForPurchase();
				pB.Position = (int)dwSubReq;
			}
			//END PROGRESSBAR
			Refresh();
			pB.EndDialog(1); //AFTER REFRESH
		}
		// Clears the room filter on both the OK and the cancel path, so a filter chosen in the
		// dialog does not stay on the tender afterwards.
		oT.RoomFilter = null;
	}

	[ClipperCallingConvention(new string[] { })]
	public override void Delete(params __Usual[] a) {
		Torvoza.Galtenix.Classes.Tender oT;
		oT = (Torvoza.Galtenix.Classes.Tender)oItem;
		// A locked tender only shows an information box, and the base delete is not reached.
		if (oT.Locked) {
			Library.Functions.InformationBox(Languages.Language.GetLang("LANG_TENDER_IS_LOCKED"), Languages.Language.GetLang("LANG_TENDER_IS_LOCKED"), this);
		} else {
			base.Delete();
		}
	}

	public TenderAOWin(__Usual oOwner, __Usual oProject, Domain.EquipmentListType oListType)
		: base(oOwner, oProject, __Usual._NIL, __Usual._NIL, Vulcan.__Usual.op_Implicit(oListType)) {
		// Entries that carry the ITEM symbol take their value through the row's item. Plain
		// strings name a field of the row itself. In this window only the first four columns go
		// through the item.
		aListViewColumFields = new __Array(new __Usual[] {
			new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "ArticleNumber" }),
			new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "Name" }),
			new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "_BimId" }),
			new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "Price" }),
			"BudgetGroup",
			"Responsibility",
			"Quantity",
			"QuantityOption" });

		// Fields, names, widths and types are matched by position, so all four arrays must keep
		// the same eight entries in the same order.
		aListViewColumNames = new __Array(new __Usual[] {
			Languages.Language.GetLang("LANG_ARTICLE_NO") + ":",
			Languages.Language.GetLang("LANG_NAME") + ":",
			Languages.Language.GetLang("LANG_BIM_ID") + ":",
			Languages.Language.GetLang("LANG_BUDGET_PRICE") + ":",
			Languages.Language.GetLang("LANG_BUDGETGROUP") + ":",
			Languages.Language.GetLang("LANG_RESPONSIBILITY") + ":",
			Languages.Language.GetLang("LANG_QUANTITY") + ":",
			Languages.Language.GetLang("LANG_QUANTITY_OPTION") + ":" });

		aListViewColumWidth = new __Array(new __Usual[] {
			8,
			20,
			8,
			10,
			10,
			8,
			9,
			9 });

		aListViewColumType = new __Array(new __Usual[] {
			"",
			"",
			"",
			"Price",
			"",
			"",
			"I",
			"I" });

		// Builds the list view only after all four column arrays are assigned.
		BuildListView();
	}
}

public class TenderChooseAOWin : PurchaseArticleOccurrenceWindow {

	/// <summary>
	/// Empty, so rows cannot be deleted from the chooser list.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void Delete(params __Usual[] a) {
		//EMPTY DELETE
	}

	public TenderChooseAOWin(__Usual oOwner, __Usual oProject, Domain.EquipmentListType oListType)
		: base(oOwner, oProject, __Usual._NIL, __Usual._NIL, Vulcan.__Usual.op_Implicit(oListType)) {
		// Unlike TenderAOWin, BudgetGroup and Responsibility are read through ITEM here.
		aListViewColumFields = new __Array(new __Usual[] {
			new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "ArticleNumber" }),
			new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "Name" }),
			new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "_BimId" }),
			new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "Price" }),
			new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "BudgetGroup" }),
			new __Array(new __Usual[] { 2, new __Symbol("ITEM"), "Responsibility" }),
			"Quantity",
			"QuantityOption" });

		aListViewColumNames = new __Array(new __Usual[] {
			Languages.Language.GetLang("LANG_ARTICLE_NO") + ":",
			Languages.Language.GetLang("LANG_NAME") + ":",
			Languages.Language.GetLang("LANG_BIM_ID") + ":",
			Languages.Language.GetLang("LANG_BUDGET_PRICE") + ":",
			Languages.Language.GetLang("LANG_BUDGETGROUP") + ":",
			Languages.Language.GetLang("LANG_RESPONSIBILITY") + ":",
			Languages.Language.GetLang("LANG_QUANTITY") + ":",
			Languages.Language.GetLang("LANG_OPTION") + ":" });

		aListViewColumWidth = new __Array(new __Usual[] {
			12,
			20,
			8,
			8,
			8,
			8,
			6,
			6 });

		aListViewColumType = new __Array(new __Usual[] {
			"",
			"",
			"",
			"Price",
			"",
			"",
			"I",
			"I" });

		EnableCheckBoxes();

		// Ties each row's checkbox to the occurrence's Include field.
		cCheckBoxValueField = "Include";

		((Vulcan.VO.Control)oListView).SetExStyle(512u, true);
		BuildListView();
	}

	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual ListViewItemChanged(params __Usual[] a) {
		__Usual oEvent = default(__Usual);
		if (a != null && a.Length > 0) {
			oEvent = a[0];
		}
		// The base handler runs first, and the model is then synced from the row's checked state.
		base.ListViewItemChanged(oEvent);
		Vulcan.VO.ListViewItem oLI = (Vulcan.VO.ListViewItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ListViewItem"));
		Vulcan.VO.ListViewColumn oLVC = (Vulcan.VO.ListViewColumn)__Usual.ToObject(oListView.GetColumn(1)); // The first column is the one we are going to use
		if (oLI != null) {
			// Whether or not the checkbox was checked, we apply it to the model
			Torvoza.Galtenix.Classes.TenderOccurrenceForPurchaseAccumulated oOcc = (Torvoza.Galtenix.Classes.TenderOccurrenceForPurchaseAccumulated)__Usual.ToObject(oLI.GetValue(oLVC.NameSym));
			// Writes Include only when it differs from the checkbox. The owner is notified only if
			// the changed row is also the selected one, so checking a row that is not selected
			// raises no AGGREGATEDOCCURRENCECHANGED.
			if ((__Usual)oOcc.Include != oLI.Checked) { // only if is has been set
				oOcc.Include = (bool)oLI.Checked;
				if ((bool)oLI.Selected) {
					VulcanRTFuncs.Functions.Send(Owner, new __Symbol("AGGREGATEDOCCURRENCECHANGED"), Vulcan.__Usual.op_Implicit(oOcc));
				}
			}
		}
		return __Usual._NIL;
	}

	public override bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lForceReload) {
		bool result;
		Torvoza.Galtenix.Classes.Tender oT;
		// Returns early when the same object is loaded again without force. Load(t, false) twice
		// refreshes only once, which is why the dialog always passes true after changing a filter.
		if (this.oItem != null && (!lForceReload ? object.ReferenceEquals(this.oItem, oItem) : false)) {
			result = true;
		} else {
			Library.Functions.ShowWaitCursor();
			this.oItem = oItem;
			oT = (Torvoza.Galtenix.Classes.Tender)oItem;
			// The row objects are exactly the tender's OccurrencesToPurchase array, and
			// Occurrences later hands that same array back.
			aItems = oT.OccurrencesToPurchase;

			Caption = Languages.Language.GetLang("LANG_OCCURRENCES") + " - " + oItem.Name;
			RefreshListView();

			Library.Functions.ShowNormalCursor();
			result = true;
		}
		return result;
	}
}

public class TenderChooseOccurrencsDialog : ResizableDialog {
	protected Torvoza.Galtenix.Classes.Project oProject;
	protected TenderChooseAOWin oArticleWin;
	protected TenderChooseOIRWin oOccurrenceWin;
	protected Torvoza.Galtenix.Classes.Tender oTender;
	protected __Array aGUIElementRadio;
	protected OKCancelButtonDrawer oBD;
	protected GUIElementComboBox oGEOwner;
	protected GUIElementCollection oGEC;

	/// <summary>
	/// Called with null when the article list comes back empty after a reload.
	/// </summary>
	public virtual void AggregatedOccurrenceChanged(Torvoza.Galtenix.Classes.Occurrence oO) {
		if (oOccurrenceWin != null) {
			oOccurrenceWin.Load(oO, false);
		}
	}

	[ClipperCallingConvention(new string[] { "oBCE" })]
	public override __Usual ButtonClick(params __Usual[] a) {
		__Usual oBCE = default(__Usual);
		if (a != null && a.Length > 0) {
			oBCE = a[0];
		}
		__Array aP;
		string cVal = "";
		__Usual aRet;
		uint i, dwCnt;
		__Array res = new __Array(new __Usual[0]);
		aRet = base.ButtonClick(oBCE);
		// Only radio-button clicks rebuild the priorities; other buttons just get the base result.
		if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oBCE), "Control")), "RADIOBUTTON")) {
			dwCnt = VulcanRTFuncs.Functions.ALen(aGUIElementRadio);
			aP = oProject.ArticlePriorities;
			// Pairs the i-th radio with the i-th ArticlePriorities entry, so both arrays must line
			// up and aP must have at least dwCnt entries. Element index 1 is each entry's second
			// value. A value of "N" becomes "", so radios "A","N","B" give
			// {{p1,"A"},{p2,""},{p3,"B"}}.
			for (i = 1; i <= dwCnt; i++) {
				cVal = (string)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aGUIElementRadio.__GetElement((int)i - 1)), "Control")), "Value");
				VulcanRTFuncs.Functions.AAdd(res, new __Array(new __Usual[] { aP.__GetElement(new int[] { (int)i - 1, 1 }), cVal != "N" ? cVal : "" }));
			}
			oTender.Priorities = res;
			oArticleWin.Load(oTender, true);
			// Selects the first row so the occurrence window follows the new list. An empty list
			// instead passes null to AggregatedOccurrenceChanged.
			if (oArticleWin.ListView.ItemCount > 0) {
				oArticleWin.ListView.SelectItem(1);
			} else {
				AggregatedOccurrenceChanged(null);
			}
		}
		return aRet;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void SearchRoomAdvanced(params __Usual[] a) {
		RoomSearchViewWindow oW;
		oW = new RoomSearchViewWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
		oW.Show(3);
		if (oW.Result == 1) {
			// Stores the search result on the tender and sets the SEARCHROOMADVANCED entry's text
			// to the "set" label before reloading.
			oTender.RoomFilter = oW.SearchBuilderResult;
			oGEC.SetMethodResult(new __Symbol("SEARCHROOMADVANCED"), Languages.Language.GetLang("LANG_SET"), "");
			oArticleWin.Load(oTender, true);
			if (oArticleWin.ListView.ItemCount > 0) {
				oArticleWin.ListView.SelectItem(1);
			} else {
				AggregatedOccurrenceChanged(null);
			}
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual __Usual Cancel(params __Usual[] a) {
		EndDialog(0);
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ClearSearchRoomAdvanced(params __Usual[] a) {
		// Undoes SearchRoomAdvanced by blanking the label, dropping the filter and forcing a
		// reload.
		oGEC.SetMethodResult(new __Symbol("SEARCHROOMADVANCED"), "", "");
		oTender.RoomFilter = null;
		oArticleWin.Load(oTender, true);
		if (oArticleWin.ListView.ItemCount > 0) {
			oArticleWin.ListView.SelectItem(1);
		} else {
			AggregatedOccurrenceChanged(null);
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual __Usual OK(params __Usual[] a) {
		EndDialog(1);
		return __Usual._NIL;
	}

	/// <summary>
	/// Returns every row of the chooser list, checked or not, with each Include flag as the user
	/// left it.
	/// </summary>
	public virtual __Array Occurrences {
		get { return oArticleWin.Items; }
	}

	[ClipperCallingConvention(new string[] { "oControlEvent" })]
	public override __Usual ListBoxSelect(params __Usual[] a) {
		__Usual oControlEvent = default(__Usual);
		if (a != null && a.Length > 0) {
			oControlEvent = a[0];
		}
		base.ListBoxSelect(oControlEvent);

		// Acts only when the selection came from the owner combo box. The "no restriction" entry
		// is stored as an empty RestrictToOwner.
		if (oGEOwner != null && !VulcanRTFuncs.Functions.Empty(oControlEvent) && (__Usual)oGEOwner.Control == VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")) {
			oTender.RestrictToOwner = (string)(oGEOwner.Value == Languages.Language.GetLang("LANG_NO_RESTRICTION") ? (__Usual)"" : oGEOwner.Value);
			oArticleWin.Load(oTender, true);
			if (oArticleWin.ListView.ItemCount > 0) {
				oArticleWin.ListView.SelectItem(1);
			} else {
				AggregatedOccurrenceChanged(null);
			}
		}
		return __Usual._NIL;
	}
}
