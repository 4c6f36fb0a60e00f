/*
 * Builds a tree of a project's document folders from a single TdbFileFolderFactory, with a
 * TdbFolderTopItem as the root. Edit opens a record dialog for the selected folder's name,
 * position and product-folder flag. The record is saved and the tree item refreshed only when that
 * dialog returns 1. PostAdd registers each TdbFileFolder that is added to the tree with the
 * project's TdbManager.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;

public class TdbFolderTreeWindow : PartialLevelItemTreeWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as the navigation tabs make it: the project's document folders under their top
	/// item, each under its parent folder.
	/// </summary>
	public TdbFolderTreeWindow(params Vulcan.__Usual[] args) : base(args)
	{
		oProject = (Project)__Usual.ToObject(args[1]);
		aBuildFactories = new __Array(new __Usual[] { __Usual.op_Implicit(new TdbFileFolderFactory(oProject)) });
		oTopLevelItem = new TdbFolderTopItem(0, Languages.Language.GetLang("LANG_DOCUMENTS"), oProject);
		// Called only after oProject, the factory list and the top item have been assigned.
		BuildTreeView();
	}


[ClipperCallingConvention(new string[] { })]
public virtual void Edit(params __Usual[] uArg)
{
	// Does nothing when no level item is selected.
	if (Functions.Empty(Vulcan.__Usual.op_Implicit(GetSelectedLevelItem())))
		return;

	DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
	GUIElementDBItemContainer oItemContainer = new GUIElementDBItemContainer();

	// Each bind links one property of a GUI element to one field of the record, named by the
	// second and third symbols.
	oDrawer.Add(Languages.Language.GetLang("LANG_NAME"),
		oItemContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("NAME")));
	oDrawer.Add(Languages.Language.GetLang("LANG_POSITION"),
		oItemContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementNumeric(2, 0)), new __Symbol("VALUE"), new __Symbol("POSITION")));
	oDrawer.Add(Languages.Language.GetLang("LANG_MIDAFEN_PRODUCT_FOLDER"),
		oItemContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementLogical()), new __Symbol("VALUE"), new __Symbol("ISCOMPONENTFOLDER")));

	DynamicDrawerDBRecordDialog eLevelItem = new DynamicDrawerDBRecordDialog(this, Vulcan.__Usual.op_Implicit(oDrawer), Vulcan.__Usual.op_Implicit(oItemContainer), Vulcan.__Usual.op_Implicit(GetSelectedLevelItem()), Languages.Language.GetLang("LANG_EDIT"), true, false);

	eLevelItem.Show();
	// Only a Result of 1 saves the record and refreshes the tree. Any other result leaves the
	// record unsaved.
	if (((DialogWindow)eLevelItem).Result == (__Usual)1)
	{
		eLevelItem.DBRecord.Save();
		UpdateTreeViewItem((TreeViewItem)null);
	}
}


public override void PostAdd(TreeViewItem oTVI)
{
	TdbManager oTdbManager = (TdbManager)oProject.TdbManager;
	// Only TdbFileFolder values are registered. Other values, such as the top item, are skipped.
	if (Functions.IsInstanceOfUsual(oTVI.Value, "TDBFILEFOLDER"))
		oTdbManager.AddFolder((TdbFileFolder)__Usual.ToObject(oTVI.Value));
}


}
