/*
 * Builds the dialog that uploads a new file record or edits a stored one. The screen has three
 * sections, each a group box with a Choose button: the file (name and description), the folders it
 * lies in, and the systems and components it belongs to. ChooseFile sets lFileSet and SetFolders
 * sets lFolderSet, and _UpdateOKStatus enables OK only when both are true. OK writes the folder
 * tree and the item list back to the record. For a new file it also saves unsaved items, uploads
 * the file and saves the record, and it ends the dialog with 1 only when every step succeeds.
 */
using Vulcan;
using Vulcan.VO;
using TdbSelectedFolderTreeWindow = Vo.ProjectLibrary.TdbSelectedFolderTreeWindow;

public class TdbFilePropertiesDialog : Vo.Library.ResizableDialog
{
	/// <summary>
	/// VO's Init(oOwner, oProject, oFile, lGetOnlyComponentFolders) as TdbFileRecordListWindow makes it for a new
	/// file (New; its path when already known) or for a file's properties (Properties): the file's name and
	/// description (the container OK saves; Choose picks the file to upload), the folders it lies in (Choose; the
	/// grouping folder's suggestions) and the systems and components it belongs to (Choose, Remove, Remove all),
	/// each under its heading; a stored file shows its folders and items (LoadMaps), since OK writes both back;
	/// OK, enabled once a file and a folder are set, and Cancel.
	/// </summary>
	public TdbFilePropertiesDialog(params Vulcan.__Usual[] args) : base(args[0], __Usual._NIL, true)
	{
		oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[1]);
		oFile = (Torvoza.Galtenix.Classes.TdbFileRecord)__Usual.ToObject(args[2]);
		// The fourth argument is optional and counts only when it is a logic value that is true;
		// otherwise the folder chooser is not limited to component folders.
		lGetOnlyComponentFolders = args.Length > 3 && VulcanRTFuncs.Functions.IsLogic(args[3]) && (bool)args[3];
		Size = new Dimension(500, 600);
		Caption = oFile.Name;
		// The canvas width places the right-hand buttons and sizes the tree and list, which leave
		// 140 pixels beside them for those buttons.
		int nWidth = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width");

		// With nY 570 and height 110, _AddHeadingAndButton puts the group box at y 455 with height
		// 130 and the Choose button at y 550.
		oChooseFilePB = _AddHeadingAndButton(Languages.Language.GetLang("LANG_FILE"), new __Symbol("CHOOSEFILE"), 570, 110);
		oContainer = new Vo.ProjectLibrary.GUIElementDBItemContainer();
		Vo.ProjectLibrary.DynamicGUIDrawer oDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer();
		// The name is bound read-only because it comes from the record, while the description
		// control is editable and saved by OK.
		oDrawer.Add(Languages.Language.GetLang("LANG_NAME"), oContainer.bindOnlyRead(__Usual.op_Implicit(new Vo.ProjectLibrary.GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("NAME")));
		oDescGE = new Vo.ProjectLibrary.GUIElementMultiLine(new __Array(new __Usual[] { 250, 3 }), 2);
		oDrawer.Add(Languages.Language.GetLang("LANG_DESCRIPTION"), oContainer.bind(__Usual.op_Implicit(oDescGE), new __Symbol("TEXTVALUE"), new __Symbol("DESCRIPTION")));
		oDrawer.Draw(this, new Point(20, 545));
		// The item is assigned after drawing, so the bound controls are filled from oFile once
		// they exist.
		oContainer.Item = oFile;

		oChooseFoldersPB = _AddHeadingAndButton(Languages.Language.GetLang("LANG_FOLDERS"), new __Symbol("CHOOSEFOLDERS"), 430, 150);
		oFolderTree = new TdbSelectedFolderTreeWindow(this, __Usual.op_Implicit(oProject));
		oFolderTree.Origin = new Point(20, 280);
		oFolderTree.Size = new Dimension(nWidth - 140, 130);
		oFolderTree.Show();
		oPBSuggestions = new PushButton(__Usual.op_Implicit(this), -1, new Point(nWidth - 110, 385), new Dimension(100, 20));
		oPBSuggestions.HyperLabel = new HyperLabel(new __Symbol("FILLTDBITEMSUGGETSIONS"), Languages.Language.GetLang("LANG_TDB_COMPONENT_SUGGESTIONS"));
		// Stays disabled until a grouping folder arrives through the TdbGroupByFolder setter or
		// SetFolders, and only if the file is editable and the user's rights are below 3.
		oPBSuggestions.Disable();

		oChooseTdbItemsPB = _AddHeadingAndButton(Languages.Language.GetLang("LANG_SYSTEMS") + " / " + Languages.Language.GetLang("LANG_COMPONENTS"), new __Symbol("CHOOSETDBITEMS"), 250, 180);
		oTdbItemsList = new TdbChooseComponentListWin(this, __Usual.op_Implicit(oProject));
		oTdbItemsList.Origin = new Point(20, 70);
		oTdbItemsList.Size = new Dimension(nWidth - 140, 160);
		oTdbItemsList.Show();
		PushButton oButton = new PushButton(__Usual.op_Implicit(this), -1, new Point(nWidth - 110, 205), new Dimension(100, 20));
		oButton.HyperLabel = new HyperLabel(new __Symbol("REMOVETDBITEM"), Languages.Language.GetLang("LANG_REMOVE"));
		oButton = new PushButton(__Usual.op_Implicit(this), -1, new Point(nWidth - 110, 180), new Dimension(100, 20));
		oButton.HyperLabel = new HyperLabel(new __Symbol("REMOVEALLTDBITEM"), Languages.Language.GetLang("LANG_REMOVE_ALL"));

		// Button ids 1 and 2 are used for OK and Cancel; the ids of the other buttons are -1.
		oOkButton = new PushButton(__Usual.op_Implicit(this), 1, new Point(nWidth - 190, 9), new Dimension(80, 20), "", 65537);
		oOkButton.HyperLabel = new HyperLabel(new __Symbol("OK"), Languages.Language.GetLang("LANG_OK"));
		oButton = new PushButton(__Usual.op_Implicit(this), 2, new Point(nWidth - 100, 9), new Dimension(80, 20), "", 65536);
		oButton.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Languages.Language.GetLang("LANG_CANCEL"));

		// A stored file counts as already set; a new file counts only when its upload path was
		// passed in non-empty.
		lFileSet = !oFile.IsNew || !VulcanRTFuncs.Functions.Empty(oFile.UploadFilePath);
		if (!oFile.IsNew)
		{
			// LoadMaps runs before TdbItems and Folders are read, so a stored file's existing
			// links are shown.
			oFile.LoadMaps();
			SetTdbItems(oFile.TdbItems);
		}
		// Runs for new files too, and its closing _UpdateOKStatus call sets OK's initial state.
		SetFolders(oFile.Folders);
	}

	/// <summary>
	/// Win32 open-dialog and window style flags passed to SetStyle and SetExStyle below.
	/// </summary>
	private const uint OFN_SHOWHELP = 0x00000010;
	private const uint OFN_ALLOWMULTISELECT = 0x00000200;
	private const uint OFN_ENABLESIZING = 0x00800000;
	private const uint WS_EX_TRANSPARENT = 0x00000020;
	private const uint WS_TABSTOP = 0x00010000;
	private const uint WS_CLIPSIBLINGS = 0x04000000;

	protected Torvoza.Galtenix.Classes.Project oProject;
	protected bool lGetOnlyComponentFolders;

	protected Vo.ProjectLibrary.GUIElementMultiLine oDescGE;
	protected Vo.ProjectLibrary.GUIElementMultiLine oFolderGE;

	protected TdbChooseComponentListWin oTdbItemsList;
	protected TdbSelectedFolderTreeWindow oFolderTree;

	protected Torvoza.Galtenix.Classes.TdbFileRecord oFile;
	protected Vo.ProjectLibrary.GUIElementDBItemContainer oContainer;

	protected GroupBox oGroupBox;
	/// <summary>
	/// Grouping folder whose suggestions FillTdbItemSuggetsions adds; it is kept here and never
	/// added to the folder tree.
	/// </summary>
	protected Torvoza.Galtenix.Classes.TdbGroupByFolder oGBFolder;

	protected PushButton oChooseFilePB;
	protected PushButton oChooseFoldersPB;
	protected PushButton oChooseTdbItemsPB;
	protected PushButton oOkButton;
	protected PushButton oPBSuggestions;

	protected bool lFileSet;
	protected bool lFolderSet;

	public virtual Torvoza.Galtenix.Classes.TdbGroupByFolder TdbGroupByFolder
	{
		set
		{
			oGBFolder = value;

			// Nothing in this class disables the suggestions button again once this enables it.
			if (!oFile.ReadOnly && (int)oProject.User.TdbRights < 3)
			{
				oPBSuggestions.Enable();
			}
		}
	}

	/// <summary>
	/// The button sits at x = 10 + (width - 120), y = nY - 20. The box spans nY - nHeight - 5 with
	/// height nHeight + 20, so with nY 430 and height 150 the box is at 275, height 170, and the
	/// button at 410. Each call overwrites oGroupBox, so that field keeps the last box created.
	/// </summary>
	public virtual PushButton _AddHeadingAndButton(string cHeading, __Symbol sMethodSym, int nY, __Usual nHeight)
	{
		int nButtonWidth;
		int nGBWidth;
		PushButton oButton;

		nButtonWidth = 100;
		nGBWidth = (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - 20 - nButtonWidth);

		oButton = new PushButton(__Usual.op_Implicit(this), -1,
								new Point(10 + nGBWidth, nY - 20),
								new Dimension(nButtonWidth, 20));
		oButton.HyperLabel = new HyperLabel(sMethodSym, Languages.Language.GetLang("LANG_CHOOSE"));
		oButton.OwnerAlignment = 16512u;
		oButton.Show();

		oGroupBox = new GroupBox(__Usual.op_Implicit(this), -1,
								new Point(10, nY - nHeight - 5),
								new Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - 15, nHeight + 20), cHeading);
		oGroupBox.OwnerAlignment = 1152u;
		oGroupBox.SetExStyle(WS_EX_TRANSPARENT);
		oGroupBox.SetStyle(WS_CLIPSIBLINGS);
		oGroupBox.SetStyle(WS_TABSTOP, false);
		oGroupBox.Show();

		return oButton;
	}

	public virtual void SetTdbItems(__Array aItems)
	{
		int i;

		// The loop index is 1-based, as ALen counts, and is shifted to 0-based for __GetElement.
		for (i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aItems); i++)
		{
			object oItem = __Usual.ToObject(aItems.__GetElement(i - 1));

			// AScanExact returns 0 when no element matches, so an item whose class name and id are
			// already in the list is skipped rather than added twice.
			if (VulcanRTFuncs.Functions.AScanExact(oTdbItemsList.Items, new SameItemCodeblock(oItem)) == 0u)
			{
				oTdbItemsList.Add((Torvoza.Galtenix.Classes.DBRecord)oItem);
			}
		}
	}

	public virtual void _UpdateOKStatus(params __Usual[] a)
	{
		if (lFileSet && lFolderSet)
		{
			oOkButton.Enable();
		}
		else
		{
			oOkButton.Disable();
		}
	}

	public virtual void ChooseFile(params __Usual[] a)
	{
		__Usual cPath;
		StandardFileDialog dlgFileOpen;

		dlgFileOpen = new OpenDialog(__Usual.op_Implicit(this), "");

		//	Setting the styles of the Open File Dialog
		dlgFileOpen.SetStyle(OFN_ALLOWMULTISELECT, false);
		dlgFileOpen.SetStyle(OFN_SHOWHELP, false);
		dlgFileOpen.SetStyle(OFN_ENABLESIZING, true);

		// Opening the dialog window
		dlgFileOpen.Show(3);

		cPath = dlgFileOpen.FileName;

		// A non-string result is replaced by an empty path, which leaves lFileSet false and OK
		// disabled.
		if (!VulcanRTFuncs.Functions.IsString(cPath))
		{
			Library.Functions.DebugOutput("ERROR: file is not string: ", cPath);
			cPath = "";
		}

		oFile.UploadFilePath = (string)cPath;

		// Assigning the record to the container again, as the constructor does, lets the bound
		// controls show the record after its upload path changed.
		oContainer.Item = (Torvoza.Galtenix.Classes.DBRecord)oFile;

		this.lFileSet = !VulcanRTFuncs.Functions.Empty(cPath);

		if (lFileSet)
		{
			this.Icon = oFile.SmallIcon;
		}
		else
		{
			this.Icon = new Vo.Library.ICONROFUS();
		}

		this.Caption = oFile.Name;

		this._UpdateOKStatus();
	}

	public virtual void Cancel(params __Usual[] a)
	{
		this.EndDialog(0);
	}

	public virtual void ChooseFolders(params __Usual[] a)
	{
		TdbChooseFolderTreeDialog oChooseFolderWindow;

		// The current tree selection is passed in so the chooser opens with those folders
		// selected.
		oChooseFolderWindow = new TdbChooseFolderTreeDialog(this,
															__Usual.op_Implicit(oProject),
															lGetOnlyComponentFolders,
															oFolderTree.SelectedLevels);

		oChooseFolderWindow.Show(3);

		Library.Functions.DebugArray(oChooseFolderWindow.SelectedLevels);

		// The folders are replaced only when the chooser's Result is 1; otherwise the tree and
		// lFolderSet stay as they were.
		if (oChooseFolderWindow.Result == 1)
		{
			this.SetFolders(oChooseFolderWindow.SelectedLevels);
		}
	}

	public virtual void ChooseTdbItems(params __Usual[] a)
	{
		TdbChooseSystemAndComponentDialog oChooseDialog;

		oChooseDialog = new TdbChooseSystemAndComponentDialog(Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject));

		// The search is limited to editable items.
		oChooseDialog.SearchOnlyEditable = true;

		oChooseDialog.Show(3);

		if (oChooseDialog.Result == 1)
		{
			__Array aSelectedItems;

			aSelectedItems = oChooseDialog.SelectedItems;

			// Merges into the list: existing entries stay and duplicates are skipped by
			// SetTdbItems.
			this.SetTdbItems(aSelectedItems);
		}
	}

	public virtual void FillTdbItemSuggetsions(params __Usual[] a)
	{
		__Array aSuggestions;
		uint i;
		Torvoza.Galtenix.Classes.DBRecord oTdbItem;

		// Does nothing until a grouping folder has been set.
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oGBFolder)))
		{
			aSuggestions = oGBFolder.GetSuggestionForTdbItems();

			for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aSuggestions); i++)
			{
				oTdbItem = (Torvoza.Galtenix.Classes.DBRecord)__Usual.ToObject(aSuggestions.__GetElement((int)i - 1));

				// Suggestions already in the list, by type and id, are not added again.
				if (!oTdbItemsList.ContainsByTypeAndID(oTdbItem))
				{
					oTdbItemsList.Add(oTdbItem);
				}
			}
		}
	}

	public virtual __Array GetTdbItems(params __Usual[] a)
	{
		__Array aItems;

		aItems = oTdbItemsList.Items;

		return aItems;
	}

	public virtual void OK(params __Usual[] a)
	{
		uint i;
		__Array aItems;
		Torvoza.Galtenix.Classes.DBItem oTdbItem;

		if (oFile.IsNew)
		{
			aItems = oTdbItemsList.Items;

			for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aItems); i++)
			{
				oTdbItem = (Torvoza.Galtenix.Classes.DBItem)__Usual.ToObject(aItems.__GetElement((int)i - 1));

				// Items that are not yet stored are saved before the file record that links to
				// them is saved.
				if (oTdbItem.IsNew)
				{
					oTdbItem.Save();
				}
			}

			// Copies the container's bound values into oFile before the maps and upload are set.
			oContainer.SaveToItem(oFile);

			oFile.TdbItems = aItems;
			oFile.Folders = oFolderTree.SelectedLevels;

			// If the upload or the save fails, the method returns and the dialog stays open for
			// another try.
			if (oFile.UploadFile(oFile.UploadFilePath))
			{
				// The description is taken from the control again right before the save.
				oFile.Description = (string)oDescGE.Control.TextValue;

				if (!oFile.Save())
				{
					return;
				}
			}
			else
			{
				return;
			}
		}
		else
		{
			// A stored file is not uploaded again; only its maps and the container's fields are
			// saved.
			oFile.Folders = oFolderTree.SelectedLevels;
			oFile.TdbItems = oTdbItemsList.Items;

			// A failed save returns without ending the dialog.
			if (!oContainer.Save())
			{
				return;
			}
		}

		// Reached only after every save in the chosen branch succeeded.
		this.EndDialog(1);
	}

	public virtual void RemoveAllTdbItem(params __Usual[] a)
	{
		// Clears every chosen system and component; OK then writes whatever Items holds back to
		// the record.
		oTdbItemsList.Items = null;
	}

	public virtual void RemoveTdbItem(params __Usual[] a)
	{
		oTdbItemsList.Delete();
	}

	/// <summary>
	/// Replaces the tree's contents: grouping folders go to oGBFolder (the last one wins), file
	/// folders go to the tree and set lFolderSet, and any other kind is ignored. For example, a
	/// grouping folder plus folder A gives a tree with only A and lFolderSet true.
	/// </summary>
	public virtual void SetFolders(__Array aFolders)
	{
		uint i;
		Torvoza.Galtenix.Classes.TdbFolder oLevelItem;

		//remove old folders first
		oFolderTree.DeleteAll();

		// Reset first, so a list with no file folders disables OK.
		lFolderSet = false;

		for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aFolders); i++)
		{
			oLevelItem = (Torvoza.Galtenix.Classes.TdbFolder)__Usual.ToObject(aFolders.__GetElement((int)i - 1));

			if (VulcanRTFuncs.Functions.IsInstanceOf(oLevelItem, "TDBGROUPBYFOLDER"))
			{
				oGBFolder = (Torvoza.Galtenix.Classes.TdbGroupByFolder)oLevelItem;
				if (!oFile.ReadOnly && (int)oProject.User.TdbRights < 3)
				{
					oPBSuggestions.Enable();
				}
			}
			else if (VulcanRTFuncs.Functions.IsInstanceOf(oLevelItem, "TDBFILEFOLDER"))
			{
				oFolderTree.AddLevelItem(oLevelItem);
				lFolderSet = true;
			}
		}

		this._UpdateOKStatus();
	}

	/// <summary>
	/// One-argument codeblock for AScanExact: Eval returns true when the scanned element has the
	/// same class name and id as the captured item.
	/// </summary>
	private sealed class SameItemCodeblock : Codeblock
	{
		private readonly object oItem;

		internal SameItemCodeblock(object item) : base(1)
		{
			oItem = item;
		}

		public override __Usual Eval(params __Usual[] a)
		{
			object x = __Usual.ToObject(Codeblock._BlockArg(a, 0));

			return VulcanRTFuncs.Functions.ClassName(oItem) == VulcanRTFuncs.Functions.ClassName(x)
				&& VulcanRTFuncs.Functions.IVarGet(oItem, "Id") == VulcanRTFuncs.Functions.IVarGet(x, "id");
		}
	}
}
