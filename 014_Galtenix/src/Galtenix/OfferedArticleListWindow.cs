/*
 * Lists the offered articles of one offer (the window's oItem, used as an Offer) and runs the
 * actions on them. The constructor fills the column arrays, builds the list view and, outside
 * dialog mode, adds a context menu, a tender subgroup submenu and drag-and-drop. Menu commands add
 * articles from chosen occurrences, create alternatives, or open detail, specification and tender
 * article windows. Dropped Excel files are imported into the offer. Selecting a subgroup toggles
 * the tender's subgroup filter and reloads the list. The offer, oProject and lUseInDialog are
 * shared by all actions.
 */
using System;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using static VulcanVOGUIClasses.Functions;
using Torvoza.Galtenix.Classes;
using Library;
using Torvoza.Galtenix.Language;
using VulcanVOGUIClasses;
using Domain;
using Offer = Torvoza.Galtenix.Classes.Offer;
using Tender = Torvoza.Galtenix.Classes.Tender;
using TenderGroup = Torvoza.Galtenix.Classes.TenderGroup;
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;
using OfferedArticleDetailViewWindow = Torvoza.Galtenix.OfferedArticleDetailViewWindow;
using OfferedArticleSpesificationWindow = Torvoza.Galtenix.OfferedArticleSpesificationWindow;
namespace galteNix {
	/// <summary>This window provides the browse utility for the offered articles</summary>
	public class OfferedArticleListWindow : PurchaseArticleOccurrenceWindow {
		public OfferedArticleListWindow(__Usual oOwner, __Usual oProject, __Usual lUseInDialog, Domain.EquipmentListType oListType)
		: base(oOwner, oProject, __Usual._NIL, __Usual._NIL, Vulcan.__Usual.op_Implicit(oListType)) {
			Default(ref lUseInDialog, false);
			this.lUseInDialog = lUseInDialog;
			// Set the Related members used x the ListView handling
			aListViewColumFields  = new __Array(new __Usual[] { "TenderArticleNumber", "TenderArticleName", "TenderArticleBimId", "ModelNo", "Name", "ModelName", "Fabricate", "ManufacturerName", "TenderArticlePrice", "CurrencyCalculatedPrice", "CorrectedPrice", "LifeTimeCostPrice", "Comment" });
			// The four column arrays are parallel: entry n of each describes column n, and all
			// have 13 entries. Adding or removing a column means changing every array. The unit
			// price caption includes the project's default currency.
			aListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_ARTICLE_NO")+":", Language.GetLang("LANG_NAME")+":", Language.GetLang("LANG_BIM_ID")+":" ,
			                                      Language.GetLang("LANG_SUPPLIER_ARTICLE_NO")+":", Language.GetLang("LANG_SUPPLIERS_MODEL_NAME")+":",
			                                      Language.GetLang("LANG_MODEL")+":", Language.GetLang("LANG_MANUFACTURE")+":", Language.GetLang("LANG_MANUFACTURER")+":",
			                                      Language.GetLang("LANG_BUDGET_PRICE")+":", Language.GetLang("LANG_UNIT_PRICE")+" ("+this.oProject.AppData.DefaultCurrency+"):",
			                                      Language.GetLang("LANG_CORRECTED_UNIT_PRICE")+":", Language.GetLang("LANG_LIFETIME_COST")+":",
			                                      Language.GetLang("LANG_COMMENT")+":" });
			aListViewColumWidth = new __Array(new __Usual[] { 12, 16, 12, 8, 16, 10, 8, 12, 12, 11, 11, 11, 10 });
			// Only the four price columns get the "Price" type; the other columns have an empty
			// type.
			aListViewColumType  = new __Array(new __Usual[] { "", "", "", "", "", "", "", "", "Price", "Price", "Price", "Price", "" });
			// oListView is used right after this call, so the context menu and drag-drop setup
			// must stay below it.
			BuildListView();
			// In dialog mode the list gets no context menu and no drag-and-drop, and DoOpen opens
			// nothing.
			if(!(Boolean)lUseInDialog) {
				// Item 1284 is made the default here, and MenuInit enables it only when exactly
				// one row is selected.
				oListView.ContextMenu = new Vo.ProjectLibrary.ContextMenu(new __Array(new __Usual[] { 1284, 1283, 1198, -1, 1208, 1151, 1197, 1266 }), oProject, 4, 3);
				Send(oListView.ContextMenu, "SetDefault", 1284);
				// Add the Tender Subgroup system menu item
				Send(IVarGet(__Usual.ToObject(oListView.ContextMenu), "Menu"), "AppendItem", new TenderSubgroupMenu(oProject, 4), 3, Language.GetLang("LANG_ONLY_SUBGROUP"));
				// The submenu is enabled by its caption, so this call and AppendItem must use the
				// same language string.
				Send(IVarGet(__Usual.ToObject(oListView.ContextMenu), "Menu"), "EnableSubMenu", Language.GetLang("LANG_ONLY_SUBGROUP"), true);
				EnableDragDropClient(true);
			}
		}
		// use in dialog display handeling
		protected  bool lUseInDialog;
		/// <exclude />
		[ClipperCallingConvention(new string[] { })]
		public virtual void AddMenuCommand(params __Usual[] a) {
			// An unapproved offer needs a Yes answer before anything is added. A Yes does not
			// approve the offer here; the add just goes ahead.
			if (!((Offer)oItem).Approved && !Library.Functions.YesNoBox(Language.GetLang("LANG_OFFER_NOT_APPROVED"), Language.GetLang("LANG_APPROV_OFFFER"), this)) return;
			OfferChooseOccurrencesDialog dia=new OfferChooseOccurrencesDialog(__Usual.op_Implicit(this),Vulcan.__Usual.op_Implicit(oProject),Vulcan.__Usual.op_Implicit(oItem));
			dia.Show(3);
			// Nothing is added unless the dialog returns 1.
			if(dia.Result == 1) {
				__Array aOccurrenceIds = dia.Occurrences;
				uint cAlen=ALen(aOccurrenceIds);
				Vo.Library.ProgressBarDialog oProgress=new Vo.Library.ProgressBarDialog(__Usual.op_Implicit(this));
				// The range runs from 0 to the count, and Position is set to 1, 2, … after each
				// article, so with 3 articles it ends at 3.
				oProgress.Range = new Range(0, cAlen);
				oProgress.Caption = Language.GetLang("LANG_ADDING");
				oProgress.Show(3);
				// ApplicationExec lets pending window events run, so the progress dialog can
				// repaint during the loop.
				ApplicationExec(1);
				for(uint cAnum = 1; cAnum <= cAlen; cAnum++) {
					// The array is read zero-based, hence cAnum-1. Each element is used as a
					// TenderArticle.
					TenderArticle oArticle = (TenderArticle)__Usual.ToObject(aOccurrenceIds.__GetElement((int)cAnum-1));
					// oArticle is the source article, now add it as an offered article on the project tender
					oProgress.AppendProgress(oArticle.Name);
					// Id 0 is passed for the new record. Each article is saved as soon as it is
					// built, so articles saved before a failure stay saved.
					var oNewArticle = new OfferedArticle(0,oProject, (Offer)oItem,oArticle);
					oNewArticle.Save();
					oProgress.Position=cAnum;
					ApplicationExec(1);
				}
				// all the selected occurrences have been added ... refresh the view
				Load(oItem, true);
				// The list is reloaded before the progress dialog closes.
				oProgress.EndDialog(1);
			}
		}
		/// <summary>
		/// Nothing opens for an empty record or in dialog mode. Otherwise the detail window gets a
		/// back reference to this list through ListWindow.
		/// </summary>
		public override void DoOpen(DBRecord oItem) {
			if (Empty(__Usual.op_Implicit(oItem)) || lUseInDialog)
				return ;
			var oViewWindow = new OfferedArticleDetailViewWindow(oProject.ShellWindow, Vulcan.__Usual.op_Implicit(oProject), Vulcan.__Usual.op_Implicit(oItem));
			oViewWindow.ListWindow = this ;
			oViewWindow.Show();
		}
		/// <exclude />
		[ClipperCallingConvention(new string[] { })]
		public virtual void AddAlternativeOfferedArticle(params __Usual[] a) {
			// get the selected article
			var oOriginalArticle=(DBItem)GetSelectedDBRecord();
			// Nothing happens when no row is selected.
			if(Empty(__Usual.op_Implicit((Object)oOriginalArticle)))
					return ;
			OfferedArticle origianl=(OfferedArticle)oOriginalArticle;
			// A non-empty AlternativeToId marks an alternative. Alternatives are only one level
			// deep.
			if (!Empty(origianl.AlternativeToId)) {
				// This offered article is already an alt offered article - so it is not possible to create an alt offered article to an alt offered article
				Library.Functions.InformationBox("", Language.GetLang("LANG_UNABLE_TO_CREATE_ALTERNATIVE_TO_ALTERNATIVE_ARTICLE"), this);
				return ;
			}
			if (!Library.Functions.YesNoBox("", Language.GetLang("LANG_CONFIRM_CREATE_ALTERNATIVE_ARTICLE")+origianl.TenderArticleNumber, this))
				return ;
			// The new alternative is added to the list and then opened with DoOpen, which does
			// nothing in dialog mode.
			OfferedArticle oAlt=origianl.AddAlternative();
			base.Add(oAlt);
			DoOpen(oAlt);
		}

		/// <exclude />
		[ClipperCallingConvention(new string[] { "oDragEvent" })]
		public override __Usual Drop(params __Usual[] a) {

			// The parameters arrive as an untyped array; a missing event becomes NIL and ends the
			// call.
			__Usual oDragEvent = default(__Usual);
			if (a != null && a.Length > 0) {
				oDragEvent = a[0];
			}
			if(Empty(oDragEvent))
				return __Usual._NIL;
			uint uiCount=(uint)IVarGet(__Usual.ToObject(oDragEvent), "FileCount");
			// A drag with no files is ignored.
			if(uiCount==0)
					return __Usual._NIL;
			__Array FileNames=new __Array(new __Usual[0]);
			string strText=Language.GetLang("LANG_IMPORT_OFFERED_ARTICLES_FROM_FILES");
			String strFileName;
			for(uint uiFileCount=1;uiFileCount<=uiCount;uiFileCount++) {
				strFileName = (string)Send(oDragEvent, "FileName", uiFileCount);
				// A negative start makes SubStr take characters from the end, and Upper makes the
				// test case-insensitive. For "Book.xlsx" the last four characters give "XLSX"; for
				// "a.xls" the last three give "XLS". Files with other extensions are skipped
				// without notice.
				if((Upper(SubStr(strFileName,-3))=="XLS") || (Upper(SubStr(strFileName,-4))=="XLSX")) {
					AAdd(FileNames,strFileName);
					// Each accepted file is added on its own line of the confirmation text.
					strText+="\r\n"+strFileName;
				}
			}
			if(ALen(FileNames)>0) {
				TextBox msgBox = new TextBox(__Usual.op_Implicit((Object)this),Language.GetLang("LANG_IMPORT_FROM_EXCEL"), strText, 4);
				// The files are imported in drop order, and only when the box returns 6.
				if(msgBox.Show() == 6)
						for(uint uiAct=1;uiAct<=ALen(FileNames);uiAct++)
							ImportOfferedArticlesFromExcel(FileNames.__GetElement((int)uiAct-1));
			}
			return __Usual._NIL;
		}

		/// <exclude />
		[ClipperCallingConvention(new string[] { "cFileName" })]
		public virtual void ImportOfferedArticlesFromExcel(params __Usual[] a) {

			__Usual cFileName = default(__Usual);
			if (a != null && a.Length > 0) {
				cFileName = a[0];
			}
			// A missing file name becomes an empty string.
			Default(ref cFileName, "");
			// The import needs the window item to be an OFFER instance. The error text here is
			// fixed English, not a language lookup.
			if(!IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "OFFER")) {
				new ErrorBox( __Usual._NIL, "Not an valid offer - unable to import offered articles" ).Show();
				return ;
			}
			PurchaseExcelExportImportManager oExport=new PurchaseExcelExportImportManager(Vulcan.__Usual.op_Implicit(oProject));
			oExport.ImportOfferedArticles((Offer)oItem,(string)cFileName);
			// The list is refreshed after the import.
			Refresh();
		}
		/// <exclude />
		[ClipperCallingConvention(new string[] { })]
		public virtual void DoOpenMenuCommand(params __Usual[] a) {
			// DoOpen handles both an empty selection and dialog mode.
			DoOpen(GetSelectedDBRecord());
		}

		/// <exclude />
		[ClipperCallingConvention(new string[] { })]
		public virtual void OpenOfferedArticleSpesification(params __Usual[] a) {
			// get selected item
			var oArticle=(OfferedArticle)GetSelectedDBRecord();
			// Nothing happens when no row is selected.
			if(Empty(__Usual.op_Implicit(oArticle)))
				return ;
			var oWin=new OfferedArticleSpesificationWindow(oProject.ShellWindow, Vulcan.__Usual.op_Implicit(oProject), this);
			// The specification window is given this list window as its owner argument.
			oWin.Load(oArticle, false, true);
			oWin.Show();
		}
		/// <exclude />
		[ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
		public override __Usual GetListItemDesc(params __Usual[] a) {
			// With a second argument, the caller supplies the fallback name used for items that
			// are not offered articles.
			__Usual oItem = default(__Usual);
			__Usual cDefaultName = default(__Usual);
			if (a != null && a.Length > 0) {
				oItem = a[0];
				if ( a.Length > 1 ) {
					cDefaultName = a[1];
				}
			}
			// return a list item description for the passed offered article
			if(IsInstanceOfUsual(oItem, "OFFEREDARTICLE")) {
				var oArticle=(OfferedArticle)__Usual.ToObject(oItem);
				// An offered article is described by its tender article number instead of the
				// default name.
				return Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc( oArticle.TenderArticleNumber, oItem ));
			} else
				return Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc( cDefaultName, oItem ));
		}
		/// <exclude />
		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual MenuCommand(params __Usual[] a) {
			__Usual oEvent = default(__Usual);
			if (a != null && a.Length > 0) {
				oEvent = a[0];
			}
			 // dispatch menu selection
			if(IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym")==(__Usual)new __Symbol("FILTERINSUBGROUP")) {
				HyperLabelWithCargo oHl=(HyperLabelWithCargo)__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
				// Set the subgroup in the tender
				Tender oTender=((Offer)oItem).Tender;
				// Choosing the subgroup that is already the filter clears the filter; choosing any
				// other subgroup sets it as the filter. The two are compared by reference.
				if((object)oTender.SubGroupFilter==oHl.Cargo)
					oTender.SubGroupFilter=null;
				else
					oTender.SubGroupFilter=(TenderGroup)__Usual.ToObject(oHl.Cargo);

				// Refresh
				Load(oItem,true);
				// Set the change to the other windows
				Send(IVarGet(__Usual.ToObject(this.Owner), "Owner"), new __Symbol("NOTIFY"), new __Symbol("UPDATE"), Vulcan.__Usual.op_Implicit(oTender));
			}
			// The base class also sees the subgroup command.
			return base.MenuCommand(oEvent);
		}
		/// <exclude />
		[ClipperCallingConvention(new string[] { "oME" })]
		public override __Usual MenuInit(params __Usual[] a) {
			__Usual oME = default(__Usual);
			if (a != null && a.Length > 0) {
				oME = a[0];
			}
			_Menu oMenu=(_Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu"));
			Offer oOffer=(Offer)oItem;
			// These two items are enabled whatever the selection.
			oMenu.EnableItem(1208);
			oMenu.EnableItem(1266);
			// The five single-row items are enabled only when exactly one row is selected. With 0
			// or 2 rows selected, all five are disabled.
			if(SelectedCount == 0 || SelectedCount > 1) {
				oMenu.DisableItem( 1284 );
				oMenu.DisableItem( 1283 );
				oMenu.DisableItem( 1198 );
				oMenu.DisableItem( 1197 );
				oMenu.DisableItem( 1151 );
			} else {
				oMenu.EnableItem( 1284 );
				oMenu.EnableItem( 1283 );
				oMenu.EnableItem( 1198 );
				oMenu.EnableItem( 1197 );
				oMenu.EnableItem( 1151 );
			}
			// The subgroup submenu is rebuilt from the offer's tender each time it opens, with the
			// pointer changed during the rebuild and set back afterwards.
			if (IsInstanceOf(oMenu, "TENDERSUBGROUPMENU")) {
				Tender oTender=oOffer.Tender;
				var oMyMenu=((TenderSubgroupMenu)oMenu);
				this.Pointer=new Pointer(5);
				oMyMenu.RebuildFromArray(oTender);
				this.Pointer=new Pointer(6);
			}

			return __Usual._NIL;
		}

		/// <exclude />
		[ClipperCallingConvention(new string[] { })]
		public virtual void OpenTenderArticle(params __Usual[] a) {
			OfferedArticle oOfferedArticle = (OfferedArticle)GetSelectedDBRecord();
			if (Empty(__Usual.op_Implicit((Object)oOfferedArticle))) {
				return;
			} else {
				// This opens the tender article behind the offered article, not the offered
				// article itself.
				var oDialog = new VO.TenderArticleViewWindow(oProject.ShellWindow, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oOfferedArticle.TenderArticle));
				oDialog.ListWindow = this;
				oDialog.Show();
			}
		}

		/// <summary>
		/// Properties never uses a separate edit window. An empty argument falls back to the
		/// selected row, and the returned record is whichever one was opened.
		/// </summary>
		public override DBRecord Properties(DBRecord oItem) {
			// do not use the default edit windows, since the offered article properties are in the detail view window
			if (Empty(__Usual.op_Implicit((Object)oItem))) {
				oItem = GetSelectedDBRecord();
			}
			DoOpen(oItem);
			return oItem;
		}
	}
}
