/*
 * Lists the component classifications that have standard components and fills the view window's
 * standard-component list from them. LoadClassificationsInUse reads those classifications from the
 * database, wraps each one in a folder record and makes the folders the list's Items. Choosing a
 * folder, or running Search or ShowAll from the search pane, asks the TDB manager for standard
 * components and assigns the result to the view window's StdListItems. Each of these three paths
 * returns early, leaving the list as it is, unless the view window is showing standard components.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbNavigateStandardComponentWindow : DBRecordListWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as the navigation tabs make it (owner: their tab control, in the navigation pane
	/// of the view window): the component types that have standard components, by type and name
	/// (LoadClassificationsInUse, when the tab is chosen); choosing one lists its standard components in the view
	/// window. Over the list, in place of its header, the standard-component search pane (Search reads it).
	/// </summary>
	public TdbNavigateStandardComponentWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The view window is the owner of the owner of args[0], and the cast throws if that object
		// is not a TdbViewWindow.
		oViewWindow = (TdbViewWindow)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(args[0]), "Owner")), "Owner"));
		// Columns are described by three parallel arrays with one entry per column in the same
		// order (field, heading, width), and they are set before BuildListView is called.
		aListViewColumFields = new __Array(new __Usual[] { "ClassificationId", "Name" });
		aListViewColumNames = new __Array(new __Usual[] { Languages.Language.GetLang("LANG_TFM_TYPE"), Languages.Language.GetLang("LANG_NAME") });
		aListViewColumWidth = new __Array(new __Usual[] { 10, 30 });
		BuildListView();
		oListHeader.Hide();
		oSearchWin = new TdbSearchStandardComponentWindow(this, __Usual.op_Implicit(oProject));
		SetPaneClient(oSearchWin, 1);
	}

	protected TdbSearchStandardComponentWindow oSearchWin;
	protected TdbViewWindow oViewWindow;

	[ClipperCallingConvention(new string[] { })]
	public virtual bool LoadClassificationsInUse(params __Usual[] args)
	{
		string cQuery;
		__Array aClassificationFolders;
		Vo.Library.SQLQuery oSQ;
		TdbComponentClassificationFolder oFolder;

		cQuery = "";

		// Selects each classification that has at least one row in
		// tdb_standard_component_classification, ordered by classification and then by name.
		cQuery += "SELECT cc.classification, cc.name FROM tdb_component_classification cc ";
		cQuery += "WHERE EXISTS (SELECT * FROM tdb_standard_component_classification sys ";
		cQuery += "WHERE sys.classification = cc.classification)";
		cQuery += "ORDER BY 1,2 ";

		oSQ = new Vo.Library.SQLQuery(oProject.Connection, cQuery, new __Array(new __Usual[0]), false);

		// When the query fails, the method returns false and Items keeps its previous contents.
		if (!oSQ.Success)
		{
			oSQ.Close();
			return false;
		}

		aClassificationFolders = new __Array(new __Usual[0]);

		while (!oSQ.EOF)
		{
			oFolder = new TdbComponentClassificationFolder(0, oSQ.FieldGetByName("name"), oProject);
			// The classification id is set apart from the constructor, which gets 0 and the name,
			// and it is converted from its database form to a string.
			oFolder.ClassificationId = Library.Functions.FromDBToString(oSQ.FieldGetByName("classification"));

			Functions.AAdd(aClassificationFolders, __Usual.op_Implicit(oFolder));

			oSQ.Skip(1);
		}

		oSQ.Close();

		// Items is replaced as a whole, so an empty result gives an empty list.
		this.Items = aClassificationFolders;

		return true;
	}

	[ClipperCallingConvention(new string[] { "oE" })]
	public override __Usual ListViewSelectionChanged(params __Usual[] args)
	{
		__Usual oE = default(__Usual);
		DBRecord oDBRec;
		TdbManager oTdbManager;
		__Array aStandardComponents;
		TdbComponentClassificationFolder oCcFolder;

		if (args != null && args.Length > 0)
		{
			oE = args[0];
		}

		base.ListViewSelectionChanged(oE);

		// The base handling has already run at this point, so only the standard-component list is
		// left untouched when the view shows something else.
		if (!oViewWindow.IsStandardComponentView)
		{
			return __Usual._NIL;
		}

		oDBRec = this.GetSelectedDBRecord();
		oTdbManager = (TdbManager)oProject.TdbManager;

		// When a record of any other type is selected, the view window's list stays as it was.
		if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDBRec), "TDBCOMPONENTCLASSIFICATIONFOLDER"))
		{
			oCcFolder = (TdbComponentClassificationFolder)oDBRec;
			Library.Functions.ShowWaitCursor();
			aStandardComponents = oTdbManager.GetStandardComponentsForComponentClassification(oCcFolder);
			oViewWindow.StdListItems = aStandardComponents;
			Library.Functions.ShowNormalCursor();
		}

		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void Search(params __Usual[] args)
	{
		__Array aResult;

		if (!oViewWindow.IsStandardComponentView)
		{
			return;
		}

		TdbManager oTdbManager = (TdbManager)oProject.TdbManager;

		// The checked conversion throws OverflowException when the row count entered in the search
		// pane is negative.
		aResult = oTdbManager.SearchStandardComponents(oSearchWin.SearchQuery, checked((uint)oSearchWin.MaxRows));
		oViewWindow.StdListItems = aResult;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ShowAll(params __Usual[] args)
	{
		__Array aResult;
		TdbManager oTdbManager = (TdbManager)oProject.TdbManager;

		if (!oViewWindow.IsStandardComponentView)
		{
			return;
		}

		// ShowAll passes "*" as the query and 0 as the row limit, the value that the search pane
		// treats as no limit.
		aResult = oTdbManager.SearchStandardComponents("*", 0u);
		oViewWindow.StdListItems = aResult;
	}
}
