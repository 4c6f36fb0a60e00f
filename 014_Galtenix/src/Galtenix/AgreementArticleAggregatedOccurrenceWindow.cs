/*
 * Shows an agreement's accumulated article occurrences as a list. Each row is an
 * AgreementOccurrenceAccumulated, and most columns are read through the row's OfferedArticle. The
 * agreement itself is held in oItem and is cast to Agreement wherever its lock state, ID or
 * identity is needed. Updates that arrive for an OfferedArticle are redirected to the row that
 * wraps it before the base window handles them. Commands open dialogs to add occurrences, open
 * viewers for the selected row's offered article, and run a report keyed on the agreement ID.
 * AgreementArticleSplitWindow hands the agreement to its occurrence pane before the base load.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Domain;

using Agreement = Torvoza.Galtenix.Classes.Agreement;
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;
using AgreementChooseOccurrencesDialog = Vo.AgreementChooseOccurrencesDialog;
using OfferedArticleDetailViewWindow = Torvoza.Galtenix.OfferedArticleDetailViewWindow;
using OfferedArticleSpesificationWindow = Torvoza.Galtenix.OfferedArticleSpesificationWindow;
namespace galteNix
{
	/// <summary>
	/// List window whose rows are AgreementOccurrenceAccumulated objects; deleting is refused while
	/// the agreement in oItem is locked.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class AgreementArticleAggregatedOccurrenceWindow : PurchaseArticleOccurrenceWindow
	{
		/// <summary>
		/// Named values for the numeric arguments passed below to Show, the Pointer constructor,
		/// ApplicationExec and RunReport.
		/// </summary>
		private const int ShowCentered = 3;
		private const int PointerHourglass = 5;
		private const int PointerArrow = 6;
		private const int ExecWhileEvent = 1;
		private const int ReportAgreementArticleOccurrence = 48;

		#region Generated from DotNetVulcan
		/// <summary>
		/// An OfferedArticle is swapped for the row that holds it before the base update runs; any
		/// other item passes through unchanged. If no row holds the article, a debug message is
		/// written and the base update is skipped entirely.
		/// </summary>
		public override void _UpdateItem(Torvoza.Galtenix.Classes.DBRecord oItem, __Symbol sAction)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "OFFEREDARTICLE"))
			{
				AgreementOccurrenceAccumulated oOccurrence = null;
				bool lFound = false;
				uint nCount = VulcanRTFuncs.Functions.ALen(aItems);
				// The counter runs from 1 while elements are read at nIndex - 1. With three rows
				// and a match in the second, element 1 is found and the loop stops. An empty
				// aItems skips the loop and leaves lFound false.
				for (uint nIndex = 1; nIndex <= nCount; nIndex++)
				{
					oOccurrence = (AgreementOccurrenceAccumulated) Vulcan.__Usual.ToObject(aItems.__GetElement((int) nIndex - 1));
					// The comparison is by reference, so a different object carrying the same data
					// does not match.
					if ((object) oOccurrence.OfferedArticle == (object) oItem)
					{
						lFound = true;
						break;
					}
				}
				if (!lFound)
				{
					Library.Functions.DebugOutput("Offered article not found");
					return;
				}
				// From here the base method sees the occurrence row, not the article.
				oItem = oOccurrence;
			}
			base._UpdateItem(oItem, sAction);
		}

		/// <summary>
		/// The field, name, width and type arrays each hold 15 entries and must stay aligned by
		/// position. They are filled before BuildListView, which builds the columns from them.
		/// </summary>
		public AgreementArticleAggregatedOccurrenceWindow(__Usual oOwner, __Usual oProject, Domain.EquipmentListType oListType) : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, Vulcan.__Usual.op_Implicit(oListType))
		{
			AgreementArticleAggregatedOccurrenceWindow oThis = this;
			// Nested entries pair the OFFEREDARTICLE symbol with a field name. The plain strings
			// Quantity, QuantityOption and QuantityOrder name a field directly.
			this.aListViewColumFields = new __Array(new __Usual[] { new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleNumber" }), new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleName" }), new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticleBimId" }), new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "ModelNo" }), new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Fabricate" }), new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "ManufacturerName" }), new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "ModelName" }), new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Name" }), "Quantity", "QuantityOption", "QuantityOrder", new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "CurrencyCalculatedPrice" }), new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "TenderArticlePrice" }), new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "BudgetGroup" }), new __Array(new __Usual[] { 2, new __Symbol("OFFEREDARTICLE"), "Responsibility" }) });
			// The unit-price header appends the project's default currency in parentheses. This
			// relies on oProject already being set by the base constructor.
			this.aListViewColumNames = new __Array(new __Usual[] { (String) Language.GetLang("LANG_ARTICLE_NO")+":", (String) Language.GetLang("LANG_NAME")+":", (String) Language.GetLang("LANG_BIM_ID")+":", (String) Language.GetLang("LANG_SUPPLIER_ARTICLE_NO")+":", (String) Language.GetLang("LANG_MANUFACTURE")+":", (String) Language.GetLang("LANG_MANUFACTURER")+":", (String) Language.GetLang("LANG_MODEL")+":", (String) Language.GetLang("LANG_SUPPLIERS_MODEL_NAME")+":", (String) Language.GetLang("LANG_QUANTITY")+":", (String) Language.GetLang("LANG_QUANTITY_OPTION")+":", (String) Language.GetLang("LANG_ORDER")+":", (String) Language.GetLang("LANG_UNIT_PRICE")+"("+((Torvoza.Galtenix.Classes.ProjectBase) oThis.oProject).AppData.DefaultCurrency+")"+":", (String) Language.GetLang("LANG_BUDGET_PRICE")+":", (String) Language.GetLang("LANG_BUDGETGROUP")+":", (String) Language.GetLang("LANG_RESPONSIBILITY")+":" });
			this.aListViewColumWidth = new __Array(new __Usual[] { 10, 20, 10, 8, 10, 10, 8, 8, 8, 8, 8, 11, 8, 8, 8 });
			// "I" marks the three quantity columns and "Price" the two price columns; empty
			// strings are used for the text columns.
			this.aListViewColumType = new __Array(new __Usual[] { "", "", "", "", "", "", "", "", "I", "I", "I", "Price", "Price", "", "" });
			base.BuildListView();
			// The open command is added first and made the default item. Items 1151, 1204 and 1206
			// are later enabled or disabled in MenuInit.
			Vo.ProjectLibrary.ContextMenu oContextMenu = new Vo.ProjectLibrary.ContextMenu(__Usual._NIL, Vulcan.__Usual.op_Implicit(this.oProject), 4, 3);
			((_Menu) oContextMenu).SetDefault((uint) oContextMenu.AddItem(Language.GetLang("LANG_OPEN_OFFERED_ARTICLE"), new __Symbol("DOOPENMENUCOMMAND"), 3, true));
			oContextMenu.AddAID(1283);
			oContextMenu.AddAID(1204);
			oContextMenu.AddAID(1151);
			oContextMenu.AddAID(1206);
			oContextMenu.AddAID(1090);
			this.oListView.ContextMenu = oContextMenu;
		}

		/// <summary>
		/// The pointer switches to the hourglass only after the modal dialog returns. It is reset
		/// to the arrow whether or not anything was added.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void AddMenuCommand(params __Usual[] args)
		{
			AgreementChooseOccurrencesDialog oDialog = new AgreementChooseOccurrencesDialog(new __Usual[] { __Usual.op_Implicit(this),
Vulcan.__Usual.op_Implicit(this.oProject),
Vulcan.__Usual.op_Implicit(this.oItem) });
			oDialog.Show(ShowCentered);
			this.Pointer = new Vulcan.VO.Pointer(PointerHourglass);
			if (oDialog.Result == 1)
			{
				__Array aOccurrences;
				aOccurrences = oDialog.Occurrences;
				uint nHits;
				nHits = VulcanRTFuncs.Functions.ALen(aOccurrences);
				// The bar's range is 0 to the number of chosen occurrences. With 3 occurrences its
				// position goes 1, 2, 3 as each one is saved.
				ProgressBarDialog oBar = new ProgressBarDialog(__Usual.op_Implicit(this));
				oBar.Range = new Range(0, nHits);
				oBar.Caption = Language.GetLang("LANG_ADDING");
				((DialogWindow) oBar).Show(ShowCentered);
				// Processes pending events once, after the bar is shown and before the save loop
				// starts.
				VulcanVOGUIClasses.Functions.ApplicationExec(ExecWhileEvent);
				for (uint nIndex = 1; nIndex <= nHits; nIndex++)
				{
					AgreementOccurrenceAccumulatedToInclude oOccurrence;
					oOccurrence = (AgreementOccurrenceAccumulatedToInclude)__Usual.ToObject(aOccurrences.__GetElement((int) nIndex - 1));
					// Each item's name is appended to the bar before the occurrence is saved.
					oBar.AppendProgress(((Torvoza.Galtenix.Classes.DBRecord) oOccurrence.Item).Name);
					oOccurrence.Save();
					oBar.Position = (int)nIndex;
				}
				// The forced reload makes the newly saved occurrences appear; the bar is closed
				// only after it.
				this.Load(oItem, true);
				((DialogWindow) oBar).EndDialog(1);
			}
			this.Pointer = new Vulcan.VO.Pointer(PointerArrow);
		}

		/// <summary>
		/// A locked agreement shows an information box and never reaches the base delete.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void Delete(params __Usual[] args)
		{
			Agreement oAgreement;
			oAgreement = (Agreement) oItem;
			if (oAgreement.Locked)
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
			}
			else
			{
				base.Delete();
			}
		}

		/// <summary>
		/// An empty argument falls back to the selected row, and the method returns if there is
		/// none. The detail window opens on the row's OfferedArticle and gets this window as its
		/// ListWindow.
		/// </summary>
		public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
		{
			OfferedArticleDetailViewWindow oDetailView;
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
			{
				oItem = this.GetSelectedDBRecord();
				if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
				{
					return;
				}
			}
			AgreementOccurrenceAccumulated oOccurrenceAccumulatedResult;
			oOccurrenceAccumulatedResult = (AgreementOccurrenceAccumulated) oItem;
			oDetailView = new OfferedArticleDetailViewWindow(new __Usual[] { this.oProject.ShellWindow,
Vulcan.__Usual.op_Implicit(this.oProject),
__Usual.op_Implicit(oOccurrenceAccumulatedResult.OfferedArticle) });
			oDetailView.ListWindow = this;
			oDetailView.Show();
		}

		/// <summary>
		/// The selected row's offered article, if any, is passed to the dialog; otherwise null is
		/// passed. The list refreshes only when the dialog returns 1.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void AddOccurrence(params __Usual[] args)
		{
			Agreement oAgreement;
			oAgreement = (Agreement) oItem;
			AgreementOccurrenceAccumulated oOccurrence;
			oOccurrence = (AgreementOccurrenceAccumulated) this.GetSelectedDBRecord();
			OfferedArticle oSelectedOfferedArticle = null;
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOccurrence)))
			{
				oSelectedOfferedArticle = oOccurrence.OfferedArticle;
			}
			NewAgreementOccurrenceDialog oDialog = new NewAgreementOccurrenceDialog(new __Usual[] { __Usual.op_Implicit(this),
Vulcan.__Usual.op_Implicit(this.oProject),
__Usual.op_Implicit(oAgreement),
__Usual.op_Implicit(oSelectedOfferedArticle) });
			oDialog.Show(ShowCentered);
			if (oDialog.Result == 1)
			{
				this.Refresh();
			}
		}

		/// <summary>
		/// Target of the default context-menu item; passing null makes DoOpen use the current
		/// selection.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void DoOpenMenuCommand(params __Usual[] args)
		{
			this.DoOpen(null);
		}

		/// <summary>
		/// Arguments are read by position, and a missing one becomes NIL. The description pairs the
		/// article's TenderArticleNumber with the OfferedArticle itself, not with the occurrence
		/// row.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
		public override __Usual GetListItemDesc(params __Usual[] args)
		{
			__Usual cRetVal;
			__Usual oItem = args != null && args.Length > 0 ? args[0] : __Usual._NIL;
			__Usual cDefaultName = args != null && args.Length > 1 ? args[1] : __Usual._NIL;
			AgreementOccurrenceAccumulated oOccurrence;
			oOccurrence = (AgreementOccurrenceAccumulated)__Usual.ToObject(oItem);
			OfferedArticle oArticle;
			oArticle = (OfferedArticle) oOccurrence.OfferedArticle;
			cRetVal = Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc(oArticle.TenderArticleNumber, Vulcan.__Usual.op_Implicit(oArticle)));
			return cRetVal;
		}

		/// <summary>
		/// The menu is read from the event's Menu instance variable and left alone when empty. The
		/// method always returns NIL.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
		public override __Usual MenuInit(params __Usual[] args)
		{
			__Usual cRetVal = __Usual._NIL;
			__Usual oMenuInitEvent = args != null && args.Length > 0 ? args[0] : __Usual._NIL;
			if (!VulcanRTFuncs.Functions.Empty(oMenuInitEvent))
			{
				Vo.ProjectLibrary._Menu oMenu = (Vo.ProjectLibrary._Menu) VulcanRTFuncs.Functions.IVarGet((object)__Usual.ToObject(oMenuInitEvent), "Menu");
				if (!VulcanRTFuncs.Functions.Empty(oMenu))
				{
					// Item 1151 is enabled only while at least one row is selected.
					if (this.SelectedCount > 0)
					{
						oMenu.EnableItem((__Usual) 1151);
					}
					else
					{
						oMenu.DisableItem((__Usual) 1151);
					}
					Agreement oAgreement;
					oAgreement = (Agreement) oItem;
					// Items 1204 and 1206 are disabled only when an agreement is present and
					// locked. When there is no agreement, they are enabled.
					if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oAgreement)) && oAgreement.Locked)
					{
						oMenu.DisableItem((__Usual) 1204);
						oMenu.DisableItem((__Usual) 1206);
					}
					else
					{
						oMenu.EnableItem((__Usual) 1204);
						oMenu.EnableItem((__Usual) 1206);
					}
				}
			}
			return cRetVal;
		}

		/// <summary>
		/// Nothing opens without a selected row. The specification window is created with this
		/// window as its third argument, then loaded with the row's OfferedArticle.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void OpenOfferedArticleSpesification(params __Usual[] args)
		{
			OfferedArticleSpesificationWindow oDetailView;
			__Usual oItem;
			oItem = Vulcan.__Usual.op_Implicit(this.GetSelectedDBRecord());
			if (VulcanRTFuncs.Functions.Empty(oItem))
			{
				return;
			}
			AgreementOccurrenceAccumulated oOccurrenceAccumulatedResult;
			oOccurrenceAccumulatedResult = (AgreementOccurrenceAccumulated)__Usual.ToObject(oItem);
			oDetailView = new OfferedArticleSpesificationWindow(new __Usual[] { this.oProject.ShellWindow,
Vulcan.__Usual.op_Implicit(this.oProject),
__Usual.op_Implicit(this) });
			oDetailView.Load(oOccurrenceAccumulatedResult.OfferedArticle, false, true);
			oDetailView.Show();
		}

		/// <summary>
		/// The query suffix carries the agreement ID converted to a string; an ID of 42 gives
		/// "&amp;agreement-occurrence=true&amp;agreement-selection=42".
		/// </summary>
		public virtual void PrintReport()
		{
			JrxmlReportManager oJR;
			oJR = (JrxmlReportManager) oProject.ReportManager;
			oJR.RunReport(ReportAgreementArticleOccurrence, "&agreement-occurrence=true&agreement-selection=" + VulcanRTFuncs.Functions.AsString(((Torvoza.Galtenix.Classes.DBRecord) oItem).ID));
		}
		#endregion
	}


	/// <summary>
	/// Split view whose occurrence pane is an AgreementOIRWin.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class AgreementArticleSplitWindow : PurchaseOccurrenceSplitWindow
	{
		#region Generated from DotNetVulcan
		/// <summary>
		/// The agreement is assigned to the pane before base.Load so the pane has it during
		/// loading. oLI must be an Agreement and oOccurrenceWin an AgreementOIRWin, otherwise the
		/// casts throw InvalidCastException.
		/// </summary>
		public override bool Load(Torvoza.Galtenix.Classes.LevelItem oLI, bool lForceReload)
		{
			bool lResult;
			AgreementOIRWin tmpWin;
			tmpWin = (AgreementOIRWin) oOccurrenceWin;
			tmpWin.Agreement = (Torvoza.Galtenix.Classes.Agreement) oLI;
			lResult = base.Load(oLI, lForceReload);
			return lResult;
		}
		#endregion
	}

}
