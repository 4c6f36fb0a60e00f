/*
 * Lists the entries of one folder by name in a single-column list. Opening a folder entry selects
 * that folder in the owning view window. Dropping onto the list only shows a hint to choose a leaf
 * folder. Load caches the folder it last showed and skips reloading unless a different folder is
 * passed or a reload is forced.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using static Library.Functions;
using static VulcanRTFuncs.Functions;
using static Languages.Language;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbFolderRecordListWindow : DBRecordListWindow
{
	/// <summary>
	/// VO's Init(oViewWindow, oProject) as TdbViewWindow makes it: the sub folders of the chosen folder by name;
	/// opening one selects it in the view window (DoOpen).
	/// </summary>
	public TdbFolderRecordListWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The first constructor argument must be the owning TdbViewWindow, which DoOpen later
		// selects folders in.
		oViewWindow = (TdbViewWindow)__Usual.ToObject(args[0]);
		aListViewColumFields = new __Array(new __Usual[] { "Name" });
		aListViewColumNames = new __Array(new __Usual[] { GetLang("LANG_NAME") });
		aListViewColumWidth = new __Array(new __Usual[] { 40 });
		BuildListView();
	}

	protected TdbViewWindow oViewWindow;
	protected TdbFolder oItem;

	#region		Methods

	public override void DoOpen(DBRecord oItem)
	{
		// Without an explicit record, the row currently selected in the list is opened.
		if (Empty(__Usual.op_Implicit(oItem)))
			oItem = this.GetSelectedDBRecord();
		if (IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBFOLDER"))
		{
			TdbFolder oFolderItem = (TdbFolder)oItem;
			this.oViewWindow.SelectLevelItem(oFolderItem);
		}
	} // DoOpen [method]

	[ClipperCallingConvention(new string[] { "oDragEvent" })]
	public override __Usual Drop(params __Usual[] args)
	{
		InformationBox(GetLang("LANG_CHOOSE_SUB_FOLDER"), GetLang("LANG_MIDAFEN_CHOOSE_A_LEAF_FOLDER"), this);
		return __Usual._NIL;
	} // Drop [method]

	public override int GetImageIndex(DBRecord oItem)
	{
		int RETVAL;
		if (IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TDBFOLDER"))
		{
			TdbFolder oFolder = (TdbFolder)oItem;
			// Shifts the tree's image index down by one, so a folder with TreeImageIndex 3 shows
			// image 2.
			RETVAL = checked(oFolder.TreeImageIndex - 1);
		}
		// else: Unknown
		else
		{
			RETVAL = 0;
		}
		return RETVAL;
	} // GetImageIndex [method]

	public virtual bool Load(DBItem oItem, bool lForceReload)
	{
		bool RETVAL;
		// Compares by reference: the same folder without lForceReload keeps the current list. Both
		// branches return true.
		if (!Empty(__Usual.op_Implicit(this.oItem)) && this.oItem == oItem && !lForceReload)
		{
			RETVAL = true;
		}
		else
		{
			ShowWaitCursor();
			this.oItem = (TdbFolder)oItem;
			// An empty folder clears the list rather than calling GetFiles on it.
			if (Empty(__Usual.op_Implicit(oItem)))
			{
				this.aItems = new __Array(new __Usual[0]);
			}
			else
			{
				this.aItems = oItem.GetFiles();
			}
			this.RefreshListView();
			ShowNormalCursor();
			RETVAL = true;
		}
		return RETVAL;
	} // Load [method]
	#endregion
} // TdbFolderRecordListWindow [class]
