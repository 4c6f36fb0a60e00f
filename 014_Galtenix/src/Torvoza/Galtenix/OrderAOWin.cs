/*
 * Shows and manages the accumulated article occurrences of one order, which the window holds in
 * oItem, building on PurchaseArticleOccurrenceWindow. The constructor defines the list columns in
 * four parallel arrays, builds the list view and attaches a context menu. Adding and deleting are
 * both refused while the order is locked. Adding lets the user pick occurrences in a dialog, saves
 * each one behind a progress dialog, then refreshes the list. Opening a row shows either the
 * offered article's specification window or its detail view, and PrintReport runs a report
 * filtered on the order's ID.
 */
using System;
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
using VulcanVOGUIClasses;
using Vo.Library;
using Library;
using Torvoza.Galtenix;
using Vo.ProjectLibrary;
using Domain;

using Order = Torvoza.Galtenix.Classes.Order;
namespace Torvoza.Galtenix
{
	public class OrderAOWin : PurchaseArticleOccurrenceWindow
	{
		/// <summary>
		/// Adds occurrences to the order, which the order's Locked flag blocks. The work runs only
		/// when the chooser dialog's Result equals 1; any other result leaves the order unchanged.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual void AddMenuCommand(params __Usual[] a)
		{
			Order oOrder = null;
			OrderChooseOccurrencsDialog oOrderChooseOccurrencesDialog = null;
			uint nCounter = 0;
			__Array aOccurrences = null;
			uint nLength = 0;
			OrderOccurrenceAccumulatedToInclude oOrderOccurrenceAccumulated = null;
			ProgressBarDialog oProgress = null;
			oOrder = (Order)(oItem);
			if (oOrder.Locked)
			{
				global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ORDER_IS_LOCKED"), Language.Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"), this);
			}
			else
			{
				oOrderChooseOccurrencesDialog = new OrderChooseOccurrencsDialog(__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject), __Usual.op_Implicit(oItem));
				oOrderChooseOccurrencesDialog.Show(3);
				if (oOrderChooseOccurrencesDialog.Result == 1)
				{
					aOccurrences = (oOrderChooseOccurrencesDialog.Occurrences);
					// The progress range runs from 0 to the number of chosen occurrences, so after
					// the last save the position equals the range's upper end.
					nLength = VulcanRTFuncs.Functions.ALen(aOccurrences);
					oProgress = new ProgressBarDialog(__Usual.op_Implicit(this));
					oProgress.Range = new Vulcan.VO.Range(0, nLength);
					((Window)(oProgress)).Caption = (String)(Language.Language.GetLang("LANG_ADDING"));
					((DialogWindow)(oProgress)).Show(3);
					// ApplicationExec is called once before the loop and again after each save, so
					// the progress dialog can update while the saves run.
					VulcanVOGUIClasses.Functions.ApplicationExec(1);
					// The counter is 1-based, matching ALen, so the zero-based element index is
					// nCounter - 1. With three occurrences the positions are 1, 2 and 3 and the
					// elements read are 0, 1 and 2.
					for (nCounter = 1; ((nCounter <= nLength)); nCounter = nCounter + 1)
					{
						oOrderOccurrenceAccumulated = (OrderOccurrenceAccumulatedToInclude)(__Usual.ToObject(aOccurrences.__GetElement((int)(nCounter) - 1)));
						oOrderOccurrenceAccumulated.Save();
						// The progress line shows the TENDERARTICLENAME value of each saved
						// occurrence's Item, read by late-bound name.
						oProgress.AppendProgress((String)(VulcanRTFuncs.Functions.IVarGet(oOrderOccurrenceAccumulated.Item, "TENDERARTICLENAME")));
						oProgress.Position = (int)nCounter;
						VulcanVOGUIClasses.Functions.ApplicationExec(1);
					}
					// The list is refreshed only after every chosen occurrence has been saved, and
					// only then is the progress dialog closed.
					Refresh();
					((DialogWindow)(oProgress)).EndDialog(1);
				}
			}
		}

		/// <summary>
		/// Uses the same lock check as AddMenuCommand; the base class deletion runs only when the
		/// order is not locked.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public override void Delete(params __Usual[] a)
		{
			Order oOrder = null;
			oOrder = (Order)(oItem);
			if (oOrder.Locked)
			{
				global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ORDER_IS_LOCKED"), Language.Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"), this);
			}
			else
			{
				base.Delete();
			}
		}

		/// <summary>
		/// The record argument is ignored and the currently selected row is opened, which is why
		/// DoOpenMenuCommand can pass null.
		/// </summary>
		public override void DoOpen(DBRecord oItem)
		{
			OpenOfferedArticleSpesification();
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual void DoOpenMenuCommand(params __Usual[] a)
		{
			DoOpen(null);
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual void OpenOfferedArticleSpesification(params __Usual[] a)
		{
			DBRecord oDBRecord = null;
			OrderOccurrenceAccumulated oOrderOccurrenceAccumulated = null;
			OfferedArticleSpesificationWindow oOfferedArticleSpesificationWindow = null;
			oDBRecord = GetSelectedDBRecord();
			// With no selected record the method does nothing.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oDBRecord)))
			{
			}
			else
			{
				oOrderOccurrenceAccumulated = (OrderOccurrenceAccumulated)(oDBRecord);
				// The specification window is owned by the project's shell window and also
				// receives this list window as its third argument.
				oOfferedArticleSpesificationWindow = new OfferedArticleSpesificationWindow(oProject.ShellWindow, Vulcan.__Usual.op_Implicit(oProject), __Usual.op_Implicit(this));
				oOfferedArticleSpesificationWindow.Load(oOrderOccurrenceAccumulated.OfferedArticle, false, true);
				oOfferedArticleSpesificationWindow.Show();
			}
		}

		/// <summary>
		/// The base constructor gets NIL for two of its arguments; the list type is passed through
		/// as the last one.
		/// </summary>
		public OrderAOWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType) : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, __Usual.op_Implicit(oListType))
		{
			// The four column arrays are parallel and must stay the same length (11 entries) and
			// in the same order. Every entry is a nested array naming an ITEM field, except
			// "Quantity", which is a plain field name.
			aListViewColumFields = new Vulcan.__Array(new __Usual[]
			{
				new Vulcan.__Array(new __Usual[]
				{
					2,
					new __Symbol("ITEM"),
					"TenderArticleNumber"
				}),
				new Vulcan.__Array(new __Usual[]
				{
					2,
					new __Symbol("ITEM"),
					"TenderArticleName"
				}),
				new Vulcan.__Array(new __Usual[]
				{
					2,
					new __Symbol("ITEM"),
					"TenderArticleBimId"
				}),
				new Vulcan.__Array(new __Usual[]
				{
					2,
					new __Symbol("ITEM"),
					"ModelNo"
				}),
				new Vulcan.__Array(new __Usual[]
				{
					2,
					new __Symbol("ITEM"),
					"Name"
				}),
				new Vulcan.__Array(new __Usual[]
				{
					2,
					new __Symbol("ITEM"),
					"ModelName"
				}),
				new Vulcan.__Array(new __Usual[]
				{
					2,
					new __Symbol("ITEM"),
					"CurrencyCalculatedPrice"
				}),
				new Vulcan.__Array(new __Usual[]
				{
					2,
					new __Symbol("ITEM"),
					"BudgetGroup"
				}),
				new Vulcan.__Array(new __Usual[]
				{
					2,
					new __Symbol("ITEM"),
					"Responsibility"
				}),
				"Quantity",
				new Vulcan.__Array(new __Usual[]
				{
					2,
					new __Symbol("ITEM"),
					"PartOfArticleNumber"
				})
			});
			// The unit price header includes the project's default currency in parentheses, after
			// the localized label.
			aListViewColumNames = new Vulcan.__Array(new __Usual[]
			{
				Language.Language.GetLang("LANG_ARTICLE_NO") + ":",
				Language.Language.GetLang("LANG_NAME") + ":",
				Language.Language.GetLang("LANG_BIM_ID") + ":",
				Language.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":",
				Language.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":",
				Language.Language.GetLang("LANG_MODEL") + ":",
				Language.Language.GetLang("LANG_UNIT_PRICE") + "(" + this.oProject.AppData.DefaultCurrency + "):",
				Language.Language.GetLang("LANG_BUDGETGROUP") + ":",
				Language.Language.GetLang("LANG_RESPONSIBILITY") + ":",
				Language.Language.GetLang("LANG_QUANTITY") + ":",
				Language.Language.GetLang("LANG_SUB_COMPONENT_OF") + ":"
			});
			aListViewColumWidth = new Vulcan.__Array(new __Usual[]
			{
				12,
				15,
				12,
				10,
				10,
				10,
				12,
				12,
				8,
				9,
				10
			});
			// Only the price column is typed "Price" and the quantity column "I"; the others use
			// an empty type.
			aListViewColumType = new Vulcan.__Array(new __Usual[]
			{
				"",
				"",
				"",
				"",
				"",
				"",
				"Price",
				"",
				"",
				"I",
				""
			});
			// All four column arrays are assigned before BuildListView runs, so they are in place
			// when the list is built.
			BuildListView();
			oListView.ContextMenu = new Vo.ProjectLibrary.ContextMenu(__Usual._NIL, oProject, 4, 3);
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.Control)(oListView)).ContextMenu, "AddAID", new __Usual[]
			{
				1283
			});
			// The custom item is bound to the OPENOFFEREDARTICLE symbol, the name of the
			// OpenOfferedArticle method below.
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.Control)(oListView)).ContextMenu, "AddItem", new __Usual[]
			{
				Language.Language.GetLang("LANG_OPEN_OFFERED_ARTICLE"),
				new __Symbol("OPENOFFEREDARTICLE"),
				3,
				true
			});
			// The entry added with ID 1283 is made the menu's default item.
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.Control)(oListView)).ContextMenu, "SetDefault", new __Usual[]
			{
				1283
			});
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.Control)(oListView)).ContextMenu, "AddAID", new __Usual[]
			{
				1205
			});
			// ID 1151 is the same item that MenuInit enables or disables depending on the
			// selection.
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.Control)(oListView)).ContextMenu, "AddAID", new __Usual[]
			{
				1151
			});
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.Control)(oListView)).ContextMenu, "AddAID", new __Usual[]
			{
				1090
			});
		}

		/// <summary>
		/// Arguments are read by position, and both are optional. The local oItem here is the list
		/// row, not the window's order. The row is cast to OrderOccurrenceAccumulated, and its
		/// offered article supplies both the tender article number shown and the record attached to
		/// the description.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oItem", "cDefaultName" })]
		public override __Usual GetListItemDesc(params __Usual[] a)
		{
			__Usual oReturn = __Usual._NIL;
			__Usual oItem = __Usual._NIL;
			__Usual cDefaultName = __Usual._NIL;
			OrderOccurrenceAccumulated oOrderOccurrenceAccumulated = null;
			OfferedArticle oOfferedArticle = null;
			#region Check parameters
			int nParamCount = (a == null) ? 0 : a.Length;
			if (nParamCount > 0)
			{
				oItem = a[0];
				if (nParamCount > 1)
				{
					cDefaultName = a[1];
				}
			}
			#endregion
			oOrderOccurrenceAccumulated = ((OrderOccurrenceAccumulated)(__Usual.ToObject(oItem)));
			oOfferedArticle = (OfferedArticle)(oOrderOccurrenceAccumulated.OfferedArticle);
			oReturn = Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc(oOfferedArticle.TenderArticleNumber, Vulcan.__Usual.op_Implicit(oOfferedArticle)));
			return oReturn;
		}

		/// <summary>
		/// Does nothing unless oME is non-empty and has a non-empty Menu. In that case 1205 and
		/// 1206 are always enabled, and 1151 only while at least one row is selected. Always
		/// returns NIL.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oME" })]
		public override __Usual MenuInit(params __Usual[] a)
		{
			__Usual oReturn = __Usual._NIL;
			__Usual oME = __Usual._NIL;
			_Menu oMenu = null;

			#region Check parameters
			int nParamCount = (a == null) ? 0 : a.Length;
			if (nParamCount > 0)
			{
				oME = a[0];
			}
			#endregion
			if (!VulcanRTFuncs.Functions.Empty(oME))
			{
				oMenu = (_Menu)(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu")));
				if (!VulcanRTFuncs.Functions.Empty(((_Menu)(oMenu))))
				{
					oMenu.EnableItem(1205);
					oMenu.EnableItem(1206);
					if (SelectedCount > 0)
					{
						oMenu.EnableItem(1151);
					}
					else
					{
						oMenu.DisableItem(1151);
					}
				}
			}
			oReturn = __Usual._NIL;
			return oReturn;
		}

		/// <summary>
		/// Opens the read-only detail view for the selected occurrence's offered article, and does
		/// nothing when no row is selected.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual void OpenOfferedArticle(params __Usual[] a)
		{
			DBRecord oDBRecord = null;
			OrderOccurrenceAccumulated oOrderOccurrence = null;
			OfferedArticleDetailViewWindow oOfferedArticleWindow = null;
			oDBRecord = GetSelectedDBRecord();
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oDBRecord)))
			{
			}
			else
			{
				oOrderOccurrence = (OrderOccurrenceAccumulated)(oDBRecord);
				oOfferedArticleWindow = new OfferedArticleDetailViewWindow(oProject.ShellWindow, Vulcan.__Usual.op_Implicit(oProject), __Usual.op_Implicit(oOrderOccurrence.OfferedArticle));
				// Setting ListWindow lets the detail window refer back to this list.
				oOfferedArticleWindow.ListWindow = this;
				oOfferedArticleWindow.Show();
			}
		}

		/// <summary>
		/// Casts the project's report manager to JrxmlReportManager and runs report 49. For an
		/// order whose ID is 17, the parameter string is
		/// "&amp;order-occurrence=true&amp;order-selection=17".
		/// </summary>
		public virtual void PrintReport()
		{
			JrxmlReportManager reportManager = (JrxmlReportManager) oProject.ReportManager;
			reportManager.RunReport(49, "&order-occurrence=true"
			                        + "&order-selection="
			                        + VulcanRTFuncs.Functions.AsString(((DBRecord)oItem).ID));
		}
	}
}
