/*
 * Shows the current project's existing equipment as a list with tabs, filled either in full from
 * an ExistingArticleManager or from a search query. A checkbox decides whether the full list is
 * shown: checking it reloads everything, unchecking it empties the list, and a search unchecks it
 * before showing its hits. After each fill the status bar shows how many rows are shown out of the
 * total. Closing is refused while RefreshListView runs, because that method processes pending
 * window events during the load. Dropping one .xls file, or the import command, opens the Excel
 * importer.
 */
using System.Windows.Forms;
using Vulcan;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using static VulcanVOGUIClasses.Functions;
using static VulcanVOWin32APILibrary.Functions;
using static Library.Functions;
using Pointer = Vulcan.VO.Pointer;

namespace Torvoza.Galtenix
{
	///////////////////////////////////////////////////////////////////////////
	// CLASS ExistingEquipmentView
	///////////////////////////////////////////////////////////////////////////

	public class ExistingEquipmentView : ListAndTabWindow
	{
		public ExistingEquipmentView(params Vulcan.__Usual[] args) : base(args) { }

		/// <summary>
		/// Supplies all rows (GetAll), the total count (GetNoItems) and the log view for this
		/// project's existing equipment.
		/// </summary>
		protected ExistingArticleManager oManager;
		/// <summary>
		/// Checked means the whole list is loaded; see ButtonClick and Search.
		/// </summary>
		protected Vulcan.VO.CheckBox oCB;
		/// <summary>
		/// False while RefreshListView is loading and true after it finishes; QueryClose refuses to
		/// close while it is false.
		/// </summary>
		protected __Usual lAllowClose;
		////////////////////////////////////////////////////////////////////
		// METHOD AddMenuCommand
		////////////////////////////////////////////////////////////////////
		public virtual void AddMenuCommand(params __Usual[] args)
		{
			AddEA();
		}
		/// <summary>
		/// Creates an ExistingArticle bound only to the current project and passes it to the
		/// inherited Add.
		/// </summary>
		public virtual void AddEA()
		{
			var oItem = new Torvoza.Galtenix.Classes.ExistingArticle(Vulcan.__Usual.op_Implicit(oProject));
			base.Add(oItem);
		}
		////////////////////////////////////////////////////////////////////
		// METHOD GetImageIndex
		////////////////////////////////////////////////////////////////////
		public override int GetImageIndex(Classes.DBRecord oItem) {
			// An item with at least one image gets index 1; an empty item or one without images
			// gets 99.
			var oExistingArticle = (Classes.ExistingArticle)oItem;
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oExistingArticle))) {
				if (oExistingArticle.ImageCount > 0) {
					return 1;
				}
			}
			return 99;
		}

		public virtual ExistingArticleExcelImporterDialog OpenExistingArticleImportFromExcel(params __Usual[] args)
		{
			// The dialog is returned so the caller can keep working with it after it is shown.
			var dialog = new ExistingArticleExcelImporterDialog(this, oProject, this);
			dialog.Show(3);
			return dialog;
		}

		////////////////////////////////////////////////////////////////////
		// METHOD MenuInit
		////////////////////////////////////////////////////////////////////
		public override __Usual MenuInit(params __Usual[] args)
		{
			__Usual oME = args.Length>0?args[0]:__Usual._NIL;
			
			base.MenuInit(oME);
			// Nothing changes unless the event carries a _MENU, and only the existing-article view
			// menu is adjusted.
			if (IVarGet(__Usual.ToObject(oME), "Menu") != __Usual._NIL){
				if (!IsInstanceOf(__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu")), "_MENU")){
					return __Usual._NIL;
				}
				_Menu oMenu = (_Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oME), "Menu"));
				if (IsInstanceOf(oMenu, "EXISTINGARTICLEVIEWMENU")) {
					oMenu.EnableItem(1148);
					oMenu.EnableItem(1143);
					oMenu.EnableItem(1293);
					// With several rows selected, 1222, 1220 and 1221 are enabled but 1149 and
					// 1142 are disabled; exactly one row enables all five; no selection disables
					// all five.
					if (SelectedCount > 1) {
						oMenu.EnableItem(1222);
						oMenu.EnableItem(1220);
						oMenu.EnableItem(1221);
						oMenu.DisableItem(1149);
						oMenu.DisableItem(1142);
					} else if (SelectedCount == 1) {
						oMenu.EnableItem(1222);
						oMenu.EnableItem(1220);
						oMenu.EnableItem(1221);
						oMenu.EnableItem(1149);
						oMenu.EnableItem(1142);
					} else {
						oMenu.DisableItem(1222);
						oMenu.DisableItem(1149);
						oMenu.DisableItem(1220);
						oMenu.DisableItem(1221);
						oMenu.DisableItem(1142);
					}
				}
			}
			return __Usual._NIL;
		}

		////////////////////////////////////////////////////////////////////
		// METHOD ButtonClick
		////////////////////////////////////////////////////////////////////
		public override __Usual ButtonClick(params __Usual[] args)
		{
			__Usual oControlEvent = args.Length>0?args[0]:__Usual._NIL;
			base.ButtonClick(oControlEvent);
			// Only the checkbox is handled here; any other button gets just the base handling.
			if (IVarGet(__Usual.ToObject(oControlEvent), "Control") == oCB){
				if ((bool)oCB.Checked){
					RefreshListView();
				} else {
					// Unchecking clears the list without reloading and shows zero out of the
					// total, for example "0/340".
					__InternalSend(StatusBar, "SetText", new __Usual[] { "0/" + AsString(oManager.GetNoItems()), new __Symbol("NO") });
					ListView.DeleteAll();
				}
			}
			return __Usual._NIL;
		}		
		////////////////////////////////////////////////////////////////////
		// METHOD Drop
		////////////////////////////////////////////////////////////////////
		public override __Usual Drop(params __Usual[] args)
		{
			__Usual oDragEvent = args.Length>0?args[0]:__Usual._NIL;
			int cnt;
			string cFilename = "";
			if (VulcanRTFuncs.Functions.Empty(oDragEvent)){
				return __Usual._NIL;
			}
			cnt = (int)IVarGet(__Usual.ToObject(oDragEvent), "FileCount");
			// Only a drop of exactly one file is handled; a drop of several files is ignored.
			if (cnt != 1){
				return __Usual._NIL;
			}
			cFilename = (string)__InternalSend(oDragEvent, "FileName", new __Usual[] { 1 });
			// The check uses the last three characters in upper case, so "Items.xls" opens the
			// importer while "Items.xlsx" ends in "LSX" and is ignored.
			if (Upper(SubStr(cFilename, -3)) != "XLS"){
				return __Usual._NIL;
			}
			var dialog = new ExistingArticleExcelImporterDialog(this, oProject, this);
			// The dropped file is handed to the importer before it is shown.
			dialog.OpenFile(cFilename);
			dialog.Show(3);
			return __Usual._NIL;
		}
		////////////////////////////////////////////////////////////////////
		// METHOD GetListItemDesc
		////////////////////////////////////////////////////////////////////
		public override __Usual GetListItemDesc(params __Usual[] args)
		{
			__Usual oItem = args.Length>0?args[0]:__Usual._NIL;
			__Usual cDefaultName = args.Length>1?args[1]:__Usual._NIL;
			return Vulcan.__Usual.op_Implicit(new ExistingArticleListItemDesc(cDefaultName, oItem));
		}
		////////////////////////////////////////////////////////////////////
		// METHOD QueryClose
		////////////////////////////////////////////////////////////////////
		public override __Usual QueryClose(params __Usual[] args)
		{
			__Usual o = args.Length>0?args[0]:__Usual._NIL;
			if (!lAllowClose) {
				return false;
			}
			return base.QueryClose(o);
		}

		public override void RefreshListView(params __Usual[] args)
		{
			// The ApplicationExec calls below let window events run during the load, so a close
			// request can arrive mid-refresh; this flag makes QueryClose refuse it until the list
			// is filled.
			lAllowClose = false;

			__InternalSend(StatusBar, "SetText", new __Usual[] { Language.Language.GetLang("LANG_LOADING_EXISTING_EQUIPMENT"), new __Symbol("SEARCHTEXT") });
			// Processes pending events so the loading text is drawn before GetAll runs.
			ApplicationExec(1);

			Pointer = new Pointer(5);
			// The full set from the manager goes into aItems before the inherited RefreshListView
			// redraws the list.
			aItems = oManager.GetAll();

			__InternalSend(StatusBar, "SetText", new __Usual[] { Language.Language.GetLang("LANG_FILLING_LIST"), new __Symbol("SEARCHTEXT") });
			Pointer = new Pointer(6);

			base.RefreshListView();
			// Shows shown/total, so 25 rows out of 340 gives "25/340"; the search text area is
			// then cleared.
			__InternalSend(StatusBar, "SetText", new __Usual[] { AsString(oListView.ItemCount) + "/" + AsString(oManager.GetNoItems()), new __Symbol("NO") });
			ApplicationExec(1);
			__InternalSend(StatusBar, "SetText", new __Usual[] { "", new __Symbol("SEARCHTEXT") });
			ApplicationExec(1);

			lAllowClose = true;
		}

		public override void Search(string cSearch)
		{
			SQLQuery oQY;
			SearchManager oSrchMgr;
			
			string cSelectPart = global::Library.Functions.StringMerge("SELECT e.*, (SELECT count(*) FROM existing_article_image WHERE existing_article_id=e.id) as image_count, e.created, r.name AS room_name, r.room_func_no, r.arcitect_no, r.user_room_no, a.article_func_no, a.name AS to_article_name, a.price as to_article_price " +
				" FROM article_existing_equipment e" +
				" LEFT JOIN room r ON e.room_id=r.id" +
				" LEFT JOIN article a USING (article_id) " +
				" WHERE project_id = %1 ", "'" + oProject.Number + "' AND ");
			Classes.ExistingArticle oDBU;
			__Array aItems = new __Array(new __Usual[0]);
			oPointer = new Pointer(5);

			// Unchecked because the list is about to hold search hits instead of the full set.
			oCB.Checked = false;

			oSrchMgr = new SearchManager();
			oQY = oSrchMgr.GetSearch(cSelectPart, 0, new __Array(new __Usual[] { "article_name", "current_level_1", "registration_no", "status", "room_func_no", "arcitect_no", "article_func_no", "article_model", "manufacture", "supplier" }), cSearch, "article_name", oProject, this, null);

			// An empty query leaves the list unchanged.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQY))){
				return;
			}

			while (!(oQY.EOF))
			{
				oDBU = new Classes.ExistingArticle(Vulcan.__Usual.op_Implicit(oProject), __Usual._NIL, __Usual.op_Implicit(oQY));
				VulcanRTFuncs.Functions.AAdd(aItems, __Usual.op_Implicit(oDBU));
				oQY.Skip(1);
			}
			oQY.Close();
			// The local list shadows the field, so this. is needed to replace the view's items
			// with the hits.
			this.aItems = aItems;
			base.RefreshListView();
			// The search text and hit count are merged into the hit message, which is padded on
			// the left to 60 characters; the search box is then emptied for the next search.
			__InternalSend(StatusBar, "SetText", new __Usual[] { PadL(global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_SEARCH_HITS_RESULTS"), new __Array(new __Usual[] { oSLE.TextValue, oListView.ItemCount })), 60), new __Symbol("SEARCHTEXT") });
			__InternalSend(StatusBar, "SetText", new __Usual[] { AsString(oListView.ItemCount) + "/" + AsString(oManager.GetNoItems()), new __Symbol("NO") });
			oSLE.TextValue = "";
			oPointer = new Pointer(6);
			oListView.SetFocus();

		}

		public virtual void ShowLog(params __Usual[] args)
		{
			var selectedExistingArticle = (ExistingArticle)GetSelectedDBRecord();
			
			// Nothing happens when no row is selected.
			if (selectedExistingArticle != null) {
				oManager.ShowLog(selectedExistingArticle);
			}
		}
	}
}
