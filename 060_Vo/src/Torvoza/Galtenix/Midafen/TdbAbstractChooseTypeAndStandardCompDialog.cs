/*
 * Shared base for the choosers that list either component types or standard components. The
 * constructor reads the optional third argument: a string selects standard-component mode and sets
 * cComponentType, and any other value is tried as a TdbSystem. It then lays out the search
 * controls and calls ShowSuggestions, which fills the list through the virtual DoShowSuggestions.
 * Each helper first switches the shared list window to the matching column layout and then returns
 * records. These are suggestions for the system, standard components of one type, or types or
 * standard components matching the search text, and subclasses wire the helpers into DoSearch and
 * DoShowSuggestions.
 */
using System.Linq;
using System.Runtime.InteropServices;using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using static global::Library.Functions;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Midafen
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbAbstractChooseTypeAndStandardCompDialog : TdbAbstractChooseItemsDialog
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, oSystem or cComponentType) as the type and standard-component choosers make
		/// it: the system whose suggested types ShowSuggestions lists (TdbAddComponentDialog, TdbChooseComponentTypeDialog)
		/// or the component type whose standard components it lists (TdbChooseStandardComponentDialog); the header
		/// and its description, the search text with its Search (100) and suggestions buttons, the line telling
		/// what the list shows, over the list; the dialog opens with the suggestions.
		/// </summary>
		public TdbAbstractChooseTypeAndStandardCompDialog(params Vulcan.__Usual[] args) : base(args)
		{
			// Only a string third argument means standard-component mode, and that choice also
			// selects the header texts below.
			bool lStandardComponents = args.Length > 2 && IsString(args[2]);
			if (lStandardComponents)
			{
				cComponentType = (string)args[2];
			}
			else if (args.Length > 2)
			{
				// The as cast leaves oSystem null when the argument is not a TdbSystem, and
				// _GetSuggestionsFromSystem then treats the system as empty.
				oSystem = __Usual.ToObject(args[2]) as TdbSystem;
			}
			oTopHeader = new FixedText(this, -1, new Point(5, 470), new Dimension(640, 20), Languages.Language.GetLang(lStandardComponents ? "LANG_CHOOSE_STANDARD_COMPONENT" : "LANG_CHOOSE_COMPONENT_TYPE"));
			oSubHeader = new FixedText(this, -1, new Point(5, 445), new Dimension(640, 20), Languages.Language.GetLang(lStandardComponents ? "LANG_CHOOSE_STANDARD_COMPONENT_DESC" : "LANG_CHOOSE_TDB_COMPONENT_DESC"));
			oSearchSLE = new TdbComponentDialogSearch(this, -1, new Point(5, 415), new Dimension(440, 20), 65664);
			oSearchPB = new PushButton(this, 100, new Point(455, 415), new Dimension(90, 20), "", 65536);
			oSearchPB.HyperLabel = new HyperLabel(new __Symbol("SEARCH"), Languages.Language.GetLang("LANG_SEARCH"));
			oSuggestionPB = new PushButton(this, 101, new Point(555, 415), new Dimension(90, 20), "", 65536);
			oSuggestionPB.HyperLabel = new HyperLabel(new __Symbol("SHOWSUGGESTIONS"), Languages.Language.GetLang("LANG_TDB_COMPONENT_SUGGESTIONS"));
			oListDesc = new FixedText(this, -1, new Point(5, 390), new Dimension(640, 20), "");
			oListWin.Size = new Dimension(640, 345);
			((TdbChooseTypeAndStandardCompListWindow)oListWin).SubscribeToSelectionNotifications(this);
			// This call comes after every control exists, because the helpers write to oListDesc
			// and switch the list's columns; DoShowSuggestions dispatches to the concrete chooser
			// here.
			ShowSuggestions();
		}

		/// <summary>
		/// The list that switches its columns between standard components, searched types and suggested types.
		/// </summary>
		protected override DBRecordListWindow2 _CreateListWindow()
		{
			// The casts in the constructor and the helpers depend on this list type; no columns
			// are added here, because the Build methods add them when results are shown.
			TdbChooseTypeAndStandardCompListWindow oList = new TdbChooseTypeAndStandardCompListWindow(this, __Usual.op_Implicit(oProject));
			oList.SetProperties(new DBRecordListWindowProperties());
			return oList;
		}

	protected FixedText oTopHeader;
	protected FixedText oSubHeader;
	protected FixedText oListDesc;
	protected SingleLineEdit oSearchSLE;
	protected PushButton oSuggestionPB;
	protected TdbSystem oSystem;
	protected string cComponentType;
	public virtual __Array _GetStandardComponentsForComponentType(params __Usual[] args) {
		__Array aRet;
		__Array aResult;
		SQLQuery SQL;
		TdbStandardComponent oStandardComponent;
		string cSQL = "";
		TdbChooseTypeAndStandardCompListWindow oListwin;
		oListwin=(TdbChooseTypeAndStandardCompListWindow)oListWin;
		// The column layout is switched before the empty check, so even an empty result shows the
		// standard-component columns.
		oListwin.BuildStdCompListView();
		if (Empty(cComponentType))
		{
			DebugOutput("ERORR: Empty component type - not searching");
			aRet=new __Array();
			return aRet;
		}
		// Supplier and manufacturer names come from two left joins on the same supplier table, so
		// components lacking either still appear; the classification table limits the rows to the
		// requested type.
		cSQL=" SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no  FROM tdb_standard_component c LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer , tdb_standard_component_classification std_class WHERE TRUE  AND c.id = std_class.standard_component AND std_class.classification = ?  ORDER BY c.name";
		SQL=new SQLQuery(oProject.Connection,cSQL,new __Array(new __Usual[] { cComponentType }),false);
		if (!SQL.Success)
		{
			SQL.Close();
			aRet=new __Array();
			return aRet;
		}
		aResult=new __Array();
		while (!SQL.EOF)
		{
			oStandardComponent=new TdbStandardComponent((int)SQL.FieldGetByName("id"),oProject);
			// A record that fails to load ends the loop after an error box, and the components
			// loaded so far are still returned.
			if (!oStandardComponent.Load(SQL))
			{
				new ErrorBox(__Usual._NIL,"ERROR: Unable to load component. ").Show();
				SQL.Close();
				aRet=aResult;
				return aRet;
			}
			AAdd(aResult,__Usual.op_Implicit(oStandardComponent));
			SQL.Skip(1);
		}
		SQL.Close();
		aRet=aResult;
		
		return aRet;
	}
	public virtual __Array _GetSuggestionsFromSystem(params __Usual[] args) {
		__Array aRet;
		TdbChooseTypeAndStandardCompListWindow oListwin;
		oListwin=(TdbChooseTypeAndStandardCompListWindow)oListWin;
		oListwin.BuildTypeSuggestionListView();
		__Array aResult=new __Array();
		// Without a system no query runs and the list stays empty, although the suggestion columns
		// are already in place.
		if (Empty(__Usual.op_Implicit(oSystem)))
		{
			DebugOutput("WARNING: Empty system: Not showing suggestions");
			aRet=new __Array();
			return aRet;
		}
		// Suggestions are matched on the system's ClassificationId and joined to the
		// classification table for the name, examples and synonyms.
		SQLQuery SQL=new SQLQuery(oProject.Connection,"SELECT system_classification, classification, examples, synonyms, name, component_name FROM tdb_system_component_classification_suggestion JOIN tdb_component_classification ON (component_classification = classification) WHERE system_classification=?",new __Array(new __Usual[] { oSystem.ClassificationId }),false);
		if (SQL.Success)
		{
			TdbSystemComponentClassificationSuggestion oSuggestion;
			while (!SQL.EOF)
			{
				// The Load result is not checked, so a row is added for every result.
				oSuggestion=new TdbSystemComponentClassificationSuggestion((int)SQL.FieldGetByName("system_classification"),oProject);
				oSuggestion.Load(SQL);
				AAdd(aResult,__Usual.op_Implicit(oSuggestion));
				SQL.Skip(1);
			}
		}
		// Close runs whether or not the query succeeded, and a failed query gives an empty array.
		SQL.Close();
		aRet=aResult;
		
		return aRet;
	}
	public virtual __Array _SearchComponentTypes(params __Usual[] args) {
		__Array aRet;
		SQLQuery SQL;
		TdbChooseTypeAndStandardCompListWindow oListwin;
		string cWord = "";
		string cSQL = "";
		__Array aResult;
		TdbComponentClassificationRecord oClassificationType;
		oListwin=(TdbChooseTypeAndStandardCompListWindow)oListWin;
		oListwin.BuildTypeSearchListView();
		// The text is wrapped in % and each * becomes %, so "pump*valve" becomes "%pump%valve%"
		// and matches any value containing pump followed later by valve; ILIKE ignores case.
		cWord="%"+StrTran(oSearchSLE.TextValue,"*","%")+"%";
		cSQL="SELECT * FROM tdb_component_classification WHERE (classification ILIKE ? OR name ILIKE ? OR synonyms ILIKE ? OR examples ILIKE ?) ORDER BY classification, name";
		SQL=new SQLQuery(oProject.Connection,cSQL,new __Array(new __Usual[] { cWord, cWord, cWord, cWord }),false);
		aResult=new __Array();
		if (SQL.Success)
		{
			// The hit line shows the query's row count, which can exceed the number of records
			// added when some rows fail to load.
			oListDesc.TextValue=StringMergeArray(Languages.Language.GetLang("LANG_SEARCH_HITS_RESULTS"),new __Array(new __Usual[] { oSearchSLE.TextValue, SQL.RowCount }));
			while (!SQL.EOF)
			{
				oClassificationType=new TdbComponentClassificationRecord(1,oProject);
				if (oClassificationType.Load(SQL))
				{
					AAdd(aResult,__Usual.op_Implicit(oClassificationType));
				}
				SQL.Skip(1);
			}
		}
		SQL.Close();
		aRet=aResult;
		
		return aRet;
	}
	public virtual void ShowSuggestions(params __Usual[] args) {
		ShowWaitCursor();
		__Array aRet=DoShowSuggestions();
		// The description line tells whether any suggestions were found.
		if (ALen(aRet)!=0)
		{
			oListDesc.TextValue=Languages.Language.GetLang("LANG_TDB_COMPONENT_SUGGESTIONS");
		}
		else
		{
			oListDesc.TextValue=Languages.Language.GetLang("LANG_NO_TDB_COMPONENT_SUGGESTIONS");
		}
		oListWin.Items=aRet;
		if (!Empty(aRet))
		{
			oListWin.SetFocus();
			DialogWindow_ChangeDefaultPB(this,1);
		}
		else
		{
			oSearchSLE.SetFocus();
			// With no suggestions, the search field gets focus and Search (100) becomes the
			// default button, so Enter runs a search.
			DialogWindow_ChangeDefaultPB(this,100);
		}
		ShowNormalCursor();
		return;
	}
	public virtual __Array _SearchStandardComponents(params __Usual[] args) {
		__Array aRet;
		TdbChooseTypeAndStandardCompListWindow oListwin;
		TdbManager oManager=(TdbManager)oProject.TdbManager;
		__Array aItemsSearch;
		oListwin=(TdbChooseTypeAndStandardCompListWindow)oListWin;
		oListwin.BuildStdCompListView();
		// Unlike the type search, matching here is left to the TdbManager, and the hit line counts
		// the array it returns.
		aItemsSearch=oManager.SearchStandardComponents((string)oSearchSLE.TextValue,0);
		oListDesc.TextValue=StringMergeArray(Languages.Language.GetLang("LANG_SEARCH_HITS_RESULTS"),new __Array(new __Usual[] { oSearchSLE.TextValue, ALen(aItemsSearch) }));
		aRet=aItemsSearch;
		return aRet;
	}
	public virtual __Array DoShowSuggestions(params __Usual[] args) {
		__Array aTypes;
		// The base version only logs and returns an empty array, which ShowSuggestions reports as
		// no suggestions.
		DebugOutput("WARNING: Should be overwritten");
		aTypes=new __Array();
		return aTypes;
	}

}
}
