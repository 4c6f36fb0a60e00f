/*
 * Opens and edits offered articles. OfferedArticleSpesificationWindowStarter keeps the arguments
 * of Start in its fields and hands its BuildWindow method to VulcanDialogService.ShowDialog.
 * BuildWindow turns cType into an optional #NOPRICE symbol and builds the window from it. That
 * symbol picks both the detail pane and the field data manager, so the two always match. The two
 * list windows show the loaded article's part-of articles and price corrections, and each edits
 * one row through a modal dialog. Each list window's Load must run before its Add command, because
 * Add reads the article that Load stored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vo;
using Vo.Library;
using Vo.ProjectLibrary;
using System.ServiceModel;
using Torvoza.Galtenix.Classes;
using System.Windows.Forms;
using Desktop.Common.Dialogs.Legacy;
using Desktop.Common.Dialogs;

namespace Torvoza.Galtenix
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class OfferedArticleSpesificationWindowStarter
	{
		private Project oProject;

		private DBItem oItem;

		private ListWindowCommon oListWindow;

		private bool lForceReload;

		private bool lSetReadOnly;

		/// <summary>
		/// Only the exact, case-sensitive value "NoPrice" changes anything; the empty default and
		/// any other text build the full window with prices.
		/// </summary>
		private string cType = "";

		public OfferedArticleSpesificationWindowStarter()
		{

		}
		/// <summary>
		/// Reads the fields that Start stored, so it builds the window Start asked for only when
		/// Start has set them before the dialog service runs it.
		/// </summary>
		public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<dynamic> oDialogParams)
		{
			// Example: cType "NoPrice" passes #NOPRICE as the fourth argument, so the constructor
			// picks the no-price detail pane and the limited field manager. "noprice" fails Equals
			// and passes a null symbol, which gives the full window.
			OfferedArticleSpesificationWindow offeredArticleSpesificationWindow = new OfferedArticleSpesificationWindow(oParentPointer, __Usual.op_Implicit(this.oProject), this.oListWindow, ((!(string.IsNullOrEmpty(cType)) && (cType.Equals("NoPrice"))) ? new __Symbol("NOPRICE") : new __Symbol((string)null)));
			// Loads without saving first (false), with the caller's force-reload flag.
			offeredArticleSpesificationWindow.Load(this.oItem, false, this.lForceReload);
			if (this.lSetReadOnly)
			{
				// The SetReadOnly override passes the flag on to the detail pane as well as the
				// tab area.
				offeredArticleSpesificationWindow.SetReadOnly(true);
			}
			return offeredArticleSpesificationWindow;
		}

		public virtual void Start(Project oProject, DBItem oItem, ListWindowCommon oListWindow, bool lForceReload, bool lSetReadOnly, string cType = "")
		{
			this.oProject = oProject;
			this.oItem = oItem;
			this.oListWindow = oListWindow;
			this.lForceReload = lForceReload;
			this.lSetReadOnly = lSetReadOnly;
			this.cType = cType;
			// Start overwrites all six fields on each call, so a reused starter never keeps values
			// from an earlier call.
			global::Desktop.Common.Dialogs.Legacy.VulcanDialogService.ShowDialog(BuildWindow);
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class OfferedArticleSpesificationWindow : DynamicTabWindow, IVulcanDialog
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, oListWindow, sType) as its starter makes it: above, the offered article's detail
		/// pane (its Resize keeps it 170 high; with #NOPRICE the one without prices), below, the data sheet's tabs of
		/// the article type cache (the offered article's data, only the limited data with #NOPRICE), stepping through
		/// the list window it came from.
		/// </summary>
		public OfferedArticleSpesificationWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// The fourth argument is optional: with three or fewer arguments, or any value other
			// than #NOPRICE, the window shows prices.
			bool lNoPrice = args.Length > 3 && args[3] == (__Usual)new __Symbol("NOPRICE");
			this.Layout = new Vulcan.VO.Dimension(1, 2);
			this.oDetailWindow = lNoPrice ? (OfferedArticleDetailBaseWindow)new OfferedArticleSpesificationDetailNoPriceWindow(__Usual.op_Implicit(this), args[1]) : new OfferedArticleSpesificationDetailWindow(__Usual.op_Implicit(this), args[1]);
			// The detail pane goes in pane 1; nPane = 2 below sends the tab dialog to the second
			// pane.
			this.SetPaneClient(__Usual.op_Implicit(this.oDetailWindow), 1);
			// Uses the same lNoPrice test as the detail pane, so the tabs never show price data
			// that the pane above hides.
			this.oFieldDataManager = lNoPrice ? new OfferedArticleFieldDataLimitedManager(this.oProject) : new OfferedArticleFieldDataManager(this.oProject);
			this.oWindowCache = this.oProject.ArticleTypeWindowCache;
			this.nPane = 2;
			this.DrawDynamicTabDialog();
			// The list window is optional; a missing or empty third argument leaves ListWindow
			// unset.
			if (args.Length > 2 && !Functions.Empty(args[2]))
			{
				this.ListWindow = (ListWindowCommon)__Usual.ToObject(args[2]);
			}
		}

		protected OfferedArticleDetailBaseWindow oDetailWindow;
		/// <summary>
		/// Raised only from Destroy, with 0, when a handler is attached.
		/// </summary>
		private System.EventHandler<int> eDialogClosingEvent;

		public override EventHandler<int> DialogClosingEvent
		{
			get { return eDialogClosingEvent; }
			set { eDialogClosingEvent = value; }
		}

		[ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual QueryClose(params __Usual[] a)
		{
			__Usual result;
			__Usual uEvent = default(__Usual);
			if (a != null && a.Length > 0)
			{
				uEvent = a[0];
			}
			// The detail pane is asked only when the base agrees to close. If the base refuses,
			// the detail pane's QueryClose never runs and the result is false.
			bool lCanClose = (bool)base.QueryClose(uEvent);
			if (lCanClose)
			{
				lCanClose = (bool)this.oDetailWindow.QueryClose(new __Usual[0]);
			}
			result = (__Usual)lCanClose;
			return result;
		}

		public override void Focus()
		{
			this.SetFocus(new __Usual[0]);
		}

		public override bool CheckListItemDesc(ListItemDesc oLID)
		{
			return oLID.IncludeItem(2);
		}

		public unsafe override IntPtr GetHandle()
		{
			return (IntPtr)this.Handle(new __Usual[0]);
		}

		public override string GetCaption()
		{
			return (string)base.Caption;
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Usual Destroy(params __Usual[] a)
		{
			if (((this.eDialogClosingEvent == null) ? 1 : 0) == 0)
			{
				this.eDialogClosingEvent((object)this, 0);
			}
			return base.Destroy(new __Usual[0]);
		}

		/// <summary>
		/// Runs QueryClose first and uses none of its result. Offered articles load directly. Room
		/// article occurrences and articles load their OfferedArticle property, read by name
		/// through IVarGet. Any other input loads nothing and returns false.
		/// </summary>
		public override bool FillDataSavingFirst(__Usual xIn)
		{
			this.QueryClose(new __Usual[0]);
			bool result;
			if (Functions.IsInstanceOfUsual(xIn, "OFFEREDARTICLE"))
			{
				result = base.FillDataSavingFirst(xIn);
			}
			else if (Functions.IsInstanceOfUsual(xIn, "ROOMARTICLEOCCURRENCE"))
			{
				result = base.FillDataSavingFirst(Functions.IVarGet((object)__Usual.ToObject(xIn), "OfferedArticle"));
			}
			else if (Functions.IsInstanceOfUsual(xIn, "ARTICLE"))
			{
				result = base.FillDataSavingFirst(Functions.IVarGet((object)__Usual.ToObject(xIn), "OfferedArticle"));
			}
			else
			{
				result = false;
			}
			return result;
		}

		public override bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst, bool lForceReload)
		{
			bool lLoaded = base.Load(oItem, lSavingFirst, lForceReload);
			// The cast assumes every item given to this window is an OfferedArticle; any other
			// DBItem throws here, after the base load.
			OfferedArticle offeredArticle = (OfferedArticle)oItem;

			// Example: tender number 12, tender name "Chair", Name "Blue" gives "<offered article
			// label>: 12 - Chair (Blue)". An empty Name drops the parenthesised part.
			this.Caption = (__Usual)(Languages.Language.GetLang("LANG_OFFERED_ARTICLE") + ": " + offeredArticle.TenderArticleNumber + " - " + offeredArticle.TenderArticleName + ((!Functions.Empty((__Usual)offeredArticle.Name)) ? (" (" + offeredArticle.Name + ")"): ""));
			oDetailWindow.Caption = this.Caption;
			// The detail pane gets the same caption and item, so both panes always describe one
			// article.
			oDetailWindow.Load((DBRecord)oItem, true);
			oTabDialog.MarkElements = true;

			// Toolbar item 1090 is the report that MenuCommand runs. It is hidden when the article
			// has no agreement or TenderRights is above 3, for example 4, and shown otherwise.
			// Each Load sets it again.
			if (Functions.Empty(__Usual.op_Implicit((object)offeredArticle.Agreement)) || (int)oProject.User.TenderRights > 3)
			{
				Functions.__InternalSend(base.ToolBar, "HideITem", new __Usual[]
				{
				(__Usual) 1090
				});
			}
			else
			{
				Functions.__InternalSend(base.ToolBar, "ShowItem", new __Usual[]
				{
				(__Usual) 1090
				});
			}
			return lLoaded;
		}

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual MenuCommand(params __Usual[] a)
		{
			__Usual result;
			__Usual u_Usual = default(__Usual);
			if (a != null && a.Length > 0)
			{
				u_Usual = a[0];
			}
			// Item 1090 prints the report and is still passed on to the base MenuCommand
			// afterwards, so base handling of other items is unchanged.
			if (Functions.IVarGet((object)__Usual.ToObject(u_Usual), "ItemId") == 1090)
			{
				this.PrintReport();
			}
			result = base.MenuCommand(u_Usual);
			return result;
		}

		public virtual void PrintReport()
		{
			JrxmlReportManager oReportManager = (JrxmlReportManager)this.oProject.ReportManager;
			// Uses the item loaded into the detail pane, which Load set to the same article as the
			// window.
			OfferedArticle offeredArticle = (OfferedArticle)this.oDetailWindow.Item;
			// Report 60 gets a query string. Example: article number "A1" and agreement ID 7 give
			// "&article-no=A1&agreement-selection=7".
			oReportManager.RunReport(60, "&article-no=" + offeredArticle.ArticleNumber + "&agreement-selection=" + Functions.AsString((__Usual)offeredArticle.Agreement.ID));
		}

		[ClipperCallingConvention(new string[] { })]
		public override bool Save(params __Usual[] a)
		{
			// && short-circuits: the detail pane saves only if the base save returned true, and
			// the result is true only when both saves do.
			return base.Save(new __Usual[0]) && this.oDetailWindow.Save(new __Usual[0]);
		}

		public override void SetReadOnly(bool lValue)
		{
			base.SetReadOnly(lValue);
			this.oDetailWindow.SetReadOnly(lValue);
		}
	}
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class PartOfOfferedArticleListWindow : DBRecordListWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as OfferedArticleDetailViewWindow makes its part-of pane: one row per offered
		/// article that is part of the loaded one (its number, supplier's number, name and price) and the menu that adds
		/// one (AddMenuCommand) and opens the one selected (PropertiesMenuCommand).
		/// </summary>
		public PartOfOfferedArticleListWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// The four arrays are parallel by index. Column i takes field i, label i, width i and
			// type i, so a new column needs an entry in all four. Only the unit price column has
			// the "Price" type.
			this.aListViewColumFields = new __Array(new __Usual[] { "TenderArticleNumber", "ModelNo", "Name", "Price" });
			this.aListViewColumNames = new __Array(new __Usual[] { Languages.Language.GetLang("LANG_ARTICLE_NO"), Languages.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO"), Languages.Language.GetLang("LANG_NAME"), Languages.Language.GetLang("LANG_UNIT_PRICE") });
			this.aListViewColumWidth = new __Array(new __Usual[] { 10, 10, 20, 10 });
			this.aListViewColumType = new __Array(new __Usual[] { "", "", "", "Price" });
			this.BuildListView();
			// The menu items name the methods AddMenuCommand and PROPERTIESMENUCOMMAND by symbol,
			// so renaming those methods breaks the menu.
			Vo.ProjectLibrary.ContextMenu oMenu = new Vo.ProjectLibrary.ContextMenu(new __Array(), __Usual.op_Implicit(this.oProject), 4, 1);
			oMenu.AddItem(Languages.Language.GetLang("LANG_ADD"), new __Symbol("ADDMENUCOMMAND"), 1, true);
			oMenu.AddItem(Languages.Language.GetLang("LANG_PROPERTIES"), new __Symbol("PROPERTIESMENUCOMMAND"), 1, true);
			this.oListView.ContextMenu = __Usual.op_Implicit(oMenu);
		}

		/// <summary>
		/// Set only by Load; AddMenuCommand reads it for the new part's offer and parent ID.
		/// </summary>
		protected OfferedArticle oParentArticle;

		[ClipperCallingConvention(new string[] { })]
		public virtual void AddMenuCommand(params __Usual[] a)
		{
			// The new part starts with ID 0 and no article, and is linked to the parent's offer
			// and the parent record's ID.
			PartOfOfferedArticle partOfOfferedArticle = new PartOfOfferedArticle(0, this.oProject, this.oParentArticle.Offer, (Article)null, ((DBRecord)this.oParentArticle).ID);
			NewOfferedArticleDialog newOfferedArticleDialog = new NewOfferedArticleDialog(new __Usual[]
			{
			__Usual.op_Implicit(this),
			__Usual.op_Implicit(this.oProject),
			__Usual.op_Implicit(partOfOfferedArticle)
			});
			newOfferedArticleDialog.Show(new __Usual[]
			{
				(__Usual)3
			});
			// Only a Result of 1 saves the new part and adds its row; any other result drops it
			// unsaved.
			if (newOfferedArticleDialog.Result == 1)
			{
				((OfferedArticle)partOfOfferedArticle).Save();
				base.Add((DBRecord)partOfOfferedArticle);
			}
		}

		/// <summary>
		/// Opens the same dialog on an existing part; on a Result of 1 it saves the part and
		/// refreshes that row in place.
		/// </summary>
		public override void DoOpen(DBRecord oItem)
		{
			PartOfOfferedArticle partOfOfferedArticle = (PartOfOfferedArticle)oItem;
			NewOfferedArticleDialog newOfferedArticleDialog = new NewOfferedArticleDialog(new __Usual[]
			{
			__Usual.op_Implicit(this),
			__Usual.op_Implicit(this.oProject),
			__Usual.op_Implicit(partOfOfferedArticle)
			});
			newOfferedArticleDialog.Show(new __Usual[]
			{
				(__Usual)3
			});
			if (newOfferedArticleDialog.Result == 1)
			{
				((OfferedArticle)partOfOfferedArticle).Save();
				base._UpdateItem((DBRecord)partOfOfferedArticle, new __Symbol("UPDATE"));
			}
		}

		public virtual bool Load(OfferedArticle oItem)
		{
			this.oParentArticle = oItem;
			// Replaces the whole item list with the parent's sub-components before redrawing, so
			// rows from an earlier article are gone.
			this.aItems = this.oParentArticle.GetSubComponents(new __Usual[0]);
			this.RefreshListView(new __Usual[0]);
			return true;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void PropertiesMenuCommand(params __Usual[] a)
		{
			// Passes the selected record to DoOpen, which casts it to PartOfOfferedArticle.
			this.DoOpen(this.GetSelectedDBRecord(new __Usual[0]));
		}
	}
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class PriceCorrectionListWindow : DBRecordListWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as OfferedArticleDetailViewWindow makes its price-correction pane: one row per
		/// price correction of the loaded offered article (its comment, amount and currency, the fields
		/// EditPriceCorrection edits) and the menu that adds one (AddMenuCommand) and edits the one selected
		/// (PropertiesMenuCommand).
		/// </summary>
		public PriceCorrectionListWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// Parallel by index like the part-of list; only the amount column uses the "Price"
			// type.
			this.aListViewColumFields = new __Array(new __Usual[] { "Comment", "Value", "Currency" });
			this.aListViewColumNames = new __Array(new __Usual[] { Languages.Language.GetLang("LANG_COMMENT"), Languages.Language.GetLang("LANG_AMOUNT"), Languages.Language.GetLang("LANG_CURRENCY") });
			this.aListViewColumWidth = new __Array(new __Usual[] { 20, 10, 6 });
			this.aListViewColumType = new __Array(new __Usual[] { "", "Price", "" });
			this.BuildListView();
			Vo.ProjectLibrary.ContextMenu oMenu = new Vo.ProjectLibrary.ContextMenu(new __Array(), __Usual.op_Implicit(this.oProject), 4, 1);
			oMenu.AddItem(Languages.Language.GetLang("LANG_ADD"), new __Symbol("ADDMENUCOMMAND"), 1, true);
			oMenu.AddItem(Languages.Language.GetLang("LANG_PROPERTIES"), new __Symbol("PROPERTIESMENUCOMMAND"), 1, true);
			this.oListView.ContextMenu = __Usual.op_Implicit(oMenu);
		}

		protected OfferedArticle oOfferedArticle;

		[ClipperCallingConvention(new string[] { })]
		public virtual void AddMenuCommand(params __Usual[] a)
		{
			// The new correction comes from the article and goes straight into the editor. A
			// cancelled edit returns null, so no row is added.
			PriceCorrection priceCorrection = this.EditPriceCorrection(this.oOfferedArticle.AddPriceCorrection(new __Usual[0]));
			if (!Functions.Empty(__Usual.op_Implicit(priceCorrection)))
			{
				base.Add((DBRecord)priceCorrection);
				// Owners without a Notify method are skipped. An accepted add reaches the owner
				// twice, once from EditPriceCorrection and once here.
				if (Functions.IsMethod((object)__Usual.ToObject(base.Owner), "NOTIFY"))
				{
					Functions.Send(new __Usual[]
					{
					this.Owner,
					new __Symbol("NOTIFY"),
					new __Symbol("UPDATE"),
					__Usual.op_Implicit(priceCorrection)
					});
				}
			}
		}

		public override void DoOpen(DBRecord oItem)
		{
			// Refreshes the row only when the edit returned the correction, meaning the user
			// accepted it.
			if (!Functions.Empty(__Usual.op_Implicit(this.EditPriceCorrection((PriceCorrection)oItem))))
			{
				base._UpdateItem(oItem, new __Symbol("UPDATE"));
			}
		}

		public virtual PriceCorrection EditPriceCorrection(PriceCorrection oPC)
		{
			PriceCorrection result;
			// An empty correction is logged and returns null, which callers treat the same as a
			// cancelled dialog.
			if (Functions.Empty(__Usual.op_Implicit(oPC)))
			{
				global::Library.Functions.DebugOutput(new __Usual[]
				{
				"ERROR: Empty price correction object. Not editing"
				});
				result = null;
			}
			else
			{
				// The drawer lays out labelled controls in the order added: amount, currency,
				// comment. The container binds each control to the record. Each bind pairs a
				// control, a property of that control and a field of the correction, for example
				// TEXTVALUE with CURRENCY.
				DynamicGUIDrawer dynamicGUIDrawer = new DynamicGUIDrawer(new __Usual[0]);
				GUIElementDBItemContainer dynamicItemContainer = new GUIElementDBItemContainer();
				dynamicGUIDrawer.Add(new __Usual[]
				{
				Languages.Language.GetLang("LANG_AMOUNT"),
				dynamicItemContainer.bind(new __Usual[]
				{
					__Usual.op_Implicit(new GUIElementNumeric(new __Usual[]
					{
						__Usual._NIL,
						__Usual._NIL,
						__Usual.op_Implicit(new priceFieldSpec(new __Usual[0]))
					})),
					(__Usual)new __Symbol("VALUE"),
					(__Usual)new __Symbol("VALUE")
				})
				});
				dynamicGUIDrawer.Add(new __Usual[]
				{
				Languages.Language.GetLang("LANG_CURRENCY"),
				dynamicItemContainer.bind(new __Usual[]
				{
					__Usual.op_Implicit(new GUIElementComboBox(new __Usual[]
					{
						this.oProject.VOAppData.Currencies,
						4
					})),
					(__Usual)new __Symbol("TEXTVALUE"),
					(__Usual)new __Symbol("CURRENCY")
				})
				});
				dynamicGUIDrawer.Add(new __Usual[]
				{
				Languages.Language.GetLang("LANG_COMMENT"),
				dynamicItemContainer.bind(new __Usual[]
				{
					__Usual.op_Implicit(new GUIElementMultiLine(new __Usual[]
					{
						(__Usual)new __Array(new __Usual[]
						{
							(__Usual)140,
							(__Usual)4
						}),
						2
					})),
					(__Usual)new __Symbol("TEXTVALUE"),
					(__Usual)new __Symbol("COMMENT")
				})
				});
				// The dialog gets the owner, the drawer, the container, the correction being
				// edited and the caption.
				DynamicDrawerDBRecordDialog dynamicDrawerDBRecordDialog = new DynamicDrawerDBRecordDialog(new __Usual[]
				{
				__Usual.op_Implicit(this),
				__Usual.op_Implicit(dynamicGUIDrawer),
				__Usual.op_Implicit(dynamicItemContainer),
				__Usual.op_Implicit(oPC),
				Languages.Language.GetLang("LANG_PRICE_CORRECTION")
				});
				dynamicDrawerDBRecordDialog.Show(new __Usual[0]);
				// A Result of 1 means accepted: the owner is notified if it has Notify, and the
				// same correction is returned. Any other result returns null.
				if (dynamicDrawerDBRecordDialog.Result == 1)
				{
					if (Functions.IsMethod((object)__Usual.ToObject(base.Owner), "NOTIFY"))
					{
						Functions.Send(new __Usual[]
						{
						this.Owner,
						new __Symbol("NOTIFY"),
						new __Symbol("UPDATE"),
						__Usual.op_Implicit(oPC)
						});
					}
					result = oPC;
				}
				else
				{
					result = null;
				}
			}
			return result;
		}

		public virtual bool Load(OfferedArticle oItem)
		{
			this.oOfferedArticle = oItem;
			// Replaces the whole item list with the article's price corrections, so AddMenuCommand
			// must not run before this Load.
			this.aItems = this.oOfferedArticle.GetPriceCorrections(new __Usual[0]);
			this.RefreshListView(new __Usual[0]);
			return true;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void PropertiesMenuCommand(params __Usual[] a)
		{
			this.DoOpen(this.GetSelectedDBRecord(new __Usual[0]));
		}
	}
}
