/*
 * Shows a project folder tree with user-defined grouping folders and loads their sub-levels on
 * demand. _AddViews turns a list of level codes into a chain of factories, each pointing to the
 * next through NextLevelFactory, and attaches the head of that chain to a new grouping folder.
 * When that folder is expanded, GetFactoryForExpandingItem hands out its factory bound to that
 * folder. Refresh rebuilds the levels that are already expanded, and DownloadFiles copies a
 * folder's files to disk with progress and cancel support.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using static Library.Functions;
using static VulcanRTFuncs.Functions;
using static Languages.Language;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbFolderAndMetaFolderTreeWindow : TdbFolderTreeWindow
{
	public TdbFolderAndMetaFolderTreeWindow(params Vulcan.__Usual[] args) : base(args) { }

	/// <summary>
	/// Fixed grouping roots; Refresh leaves them alone and AddNewGrouping compares the selection
	/// with oInFolder.
	/// </summary>
	protected TdbGroupByFolder oOutFolder;
	protected TdbGroupByFolder oInFolder;
	/// <summary>
	/// Source of the ids for grouping folders that _AddViews creates.
	/// </summary>
	protected Serial oSerial;

	#region		Methods

	public override bool _AddLevelItem(LevelItem oLevelItem)
	{
		bool RETVAL;
		bool lValue = base._AddLevelItem(oLevelItem);
		// Only grouping folders that have a factory get a dummy child. Refresh treats a dummy
		// first child as a level that has not been expanded yet.
		if (lValue && IsInstanceOfUsual(__Usual.op_Implicit(oLevelItem), "TDBGROUPBYFOLDER"))
		{
			TdbGroupByFolder oGroupByItem = (TdbGroupByFolder)oLevelItem;
			if (!Empty(__Usual.op_Implicit(oGroupByItem.Factory)))
			{
				this.CreateDummyItem(oGroupByItem);
			}
			// else: keep it as leaflevelitem - don't create dummy childs
		}
		RETVAL = lValue;
		return RETVAL;
	}

	/// <summary>
	/// Each code in aFactories becomes one level: 1 contract, 2 system, 3 types, 4 product folder.
	/// For example, {1,4,3} gives the text "Contract / Product folder / Types" (localised) and the
	/// chain Contracts → FolderClassification → Classifications. The new folder's Factory is the
	/// first link. With an empty array it stays null, so _AddLevelItem adds the folder as a leaf.
	/// </summary>
	public virtual void _AddViews(TdbGroupByFolder oAddToFolder, __Array aFactories, Serial oSerial, bool lLimitToOnlyDocumentedFolders)
	{
		TdbGroupByFolderFactory oFirstLevelFactory = null, oNewLevelFactory = null;
		string sText = "";
		uint i;
		uint len = ALen(aFactories);
		sText = "";
		TdbGroupByFolderFactory oPrevLevelFactory = null;
		for (i = 1; i <= len; ++i)
		{
			if (i > 1)
				sText += " / ";
			switch ((int)aFactories.__GetElement(checked((int)i - 1)))
			{
				case 1:
					sText += GetLang("LANG_CONTRACT");
					oNewLevelFactory = new TdbGetContractsFactory(oProject, oSerial);
					break;

				case 2:
					sText += GetLang("LANG_SYSTEM");
					oNewLevelFactory = new TdbGetSystemClassificationFactory(oProject, oSerial);
					break;

				case 3:
					sText += GetLang("LANG_TFM_TYPES");
					oNewLevelFactory = new TdbGetClassificationsFactory(oProject, oSerial);
					break;

				case 4:
					sText += GetLang("LANG_MIDAFEN_PRODUCT_FOLDER");
					oNewLevelFactory = new TdbGetFolderClassificationFactory(oProject, oSerial);
					break;
			}
			oNewLevelFactory.LimitToOnlyDocumentedFolders = lLimitToOnlyDocumentedFolders;
			if (i == 1)
			{
				oFirstLevelFactory = oNewLevelFactory;
			}
			else
			{
				// Links the new level after the previous one, so expanding one level's items uses
				// the next factory.
				oPrevLevelFactory.NextLevelFactory = oNewLevelFactory;
			}
			oPrevLevelFactory = oNewLevelFactory;
		} // for
		TdbGroupByFolder oGroupByFolder = new TdbGroupByFolder((int)oSerial.NextVal, sText, oProject);
		oGroupByFolder.Factory = oFirstLevelFactory;
		oAddToFolder.AppendChild(oGroupByFolder);
		this.AddLevelItem(oGroupByFolder);
	}

	public override LevelItemFactory GetFactoryForExpandingItem(LevelItem oParentLevelItem)
	{
		LevelItemFactory RETVAL;
		// Only grouping folders carry factories. Any other parent logs an error and returns null.
		if (!IsInstanceOfUsual(__Usual.op_Implicit(oParentLevelItem), "TDBGROUPBYFOLDER"))
		{
			DebugOutput("ERROR: unknown parent level item", AsString(__Usual.op_Implicit(oParentLevelItem)));
			RETVAL = null;
		}
		else
		{
			TdbGroupByFolderFactory oNewLevelFactory;
			TdbGroupByFolder oParent_IN = (TdbGroupByFolder)oParentLevelItem;
			if (Empty(__Usual.op_Implicit(oParent_IN.Factory)))
			{
				DebugOutput("ERROR: no more factories - at bottom?");
				RETVAL = null;
			}
			else
			{
				oNewLevelFactory = (TdbGroupByFolderFactory)oParent_IN.Factory;
				// Binds the factory to the folder being expanded before returning it. The same
				// factory object is reused for each expansion of this folder.
				oNewLevelFactory.CreateItemsForLevelItem = oParent_IN;
				RETVAL = oNewLevelFactory;
			}
		}
		return RETVAL;
	}

	[ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
	public override __Usual OnKey(params __Usual[] args)
	{
		__Usual oCon = default(__Usual), wKeyCode = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oCon = args[0];
			if (args.Length > 1)
				wKeyCode = args[1];
		}
		// For key 0x2E, the key is swallowed and never reaches base.OnKey when: nothing is
		// selected, the top item is selected, or the selection is a folder that has child folders
		// or a file folder that still has files.
		if (wKeyCode == 0x2E)
		{
			TreeViewItem oTreeViewItem = (TreeViewItem)__Usual.ToObject(this.oTreeView.GetSelectedItem());
			if (Empty(oTreeViewItem) || (oTreeViewItem.Value == this.oTopLevelItem))
				return __Usual._NIL;
			LevelItem oLevelItem = (LevelItem)__Usual.ToObject(oTreeViewItem.Value);
			if (IsInstanceOfUsual(__Usual.op_Implicit(oLevelItem), "TDBFOLDER"))
			{
				TdbFolder oFolder = (TdbFolder)oLevelItem;
				if (ALen(oFolder.Children) > 0)
					return __Usual._NIL;
				if (IsInstanceOfUsual(__Usual.op_Implicit(oFolder), "TDBFILEFOLDER") && !Empty(((TdbFileFolder)oFolder).GetFiles()))
					return __Usual._NIL;
			}
		}
		base.OnKey(oCon, wKeyCode);
		// Key 0x74 is first passed to the base handler and then rebuilds the selected grouping.
		if (wKeyCode == 0x74)
		{
			this.Refresh();
		}
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void AddNewGrouping(params __Usual[] args)
	{
		// Each pair is a display text and the level code that _AddViews understands. Code 3 is not
		// offered because it is always appended as the last level.
		__Array aGroupings = new __Array(new __Usual[]
		{
			new __Array(new __Usual[]
			{
				GetLang("LANG_CONTRACT"), 1
			}),
			new __Array(new __Usual[]
			{
				GetLang("LANG_SYSTEM"), 2
			}),
			new __Array(new __Usual[]
			{
				GetLang("LANG_MIDAFEN_PRODUCT_FOLDER"), 4
			})
		});
		DynamicGUIDialog oDynamicDialog = new DynamicGUIDialog(this, 1, GetLang("LANG_NEW_GROUPING"),
			new __Array(new __Usual[] { GetLang("LANG_GROUP_BY2") + " 1", GetLang("LANG_GROUP_BY2") + " 2", GetLang("LANG_GROUP_BY2") + " 3" }),
			new __Array(new __Usual[] { "CB", "CB", "CB" }),
			new __Array(new __Usual[] { aGroupings, aGroupings, aGroupings }),
			true);
		oDynamicDialog.Show();
		if (oDynamicDialog.Result == 1)
		{
			__Array aValues;
			__Array aValuesArray = oDynamicDialog.Values;
			__Array aNonEmptyValues = new __Array(new __Usual[0]);
			uint nIndex;
			uint nCount = ALen(aValuesArray);
			// Blank combo boxes are dropped. For example, picking Contract, nothing, Product
			// folder gives {1,4}, and with the appended 3 that becomes {1,4,3}.
			for (nIndex = 1; nIndex <= nCount; ++nIndex)
			{
				if (!Empty(aValuesArray.__GetElement(checked((int)nIndex - 1))))
					AAdd(aNonEmptyValues, aValuesArray.__GetElement(checked((int)nIndex - 1)));
			}
			aValues = aNonEmptyValues;
			AAdd(aValues, 3);
			// The selected item becomes the parent and must be a grouping folder. Only the
			// in-folder gets groupings that also include folders without documents.
			this._AddViews((TdbGroupByFolder)this.GetSelectedLevelItem(), aValues, this.oSerial, (this.GetSelectedLevelItem() != this.oInFolder));
		}
	} // AddNewGrouping [method]

	[ClipperCallingConvention(new string[] { })]
	public virtual void DownloadFiles(params __Usual[] args)
	{
		TdbFolder fld;
		fld = (TdbFolder)__Usual.ToObject(IVarGet(__Usual.ToObject(this.oTreeView.GetSelectedItem()), "Value"));
		// Only the top item or a file folder can be downloaded. For any other selection nothing
		// happens.
		if (IsInstanceOfUsual(__Usual.op_Implicit(fld), "TDBFOLDERTOPITEM") || IsInstanceOfUsual(__Usual.op_Implicit(fld), "TDBFILEFOLDER"))
		{
			string sPath = "";
			string sTitle = "";
			sTitle = GetLang("LANG_CHOOSE_FOLDER");
			StandardFolderDialog oFolderWindow = new StandardFolderDialog(__Usual.op_Implicit(this), sTitle);
			oFolderWindow.Show();
			sPath = (string)oFolderWindow.FolderName;
			if (!Empty(sPath))
			{
				ShowWaitCursor();
				__Array aResult;
				FileRecord oFile;
				uint i;
				uint j;
				long nSumSize;
				ProgressBarMLDialog oProgressWindow = new ProgressBarMLDialog(this.oProject.ShellWindow, 600, 300, true, true);
				oProgressWindow.Show(3);
				aResult = new __Array(new __Usual[0]);
				// Fills aResult with pairs {directory path, array of FileRecord}, one pair per
				// folder under sPath.
				fld.GetFilesAndFoldersArray(sPath, aResult);
				nSumSize = 0L;
				uint i__to = ALen(aResult);
				// First pass: sums the compressed sizes so the progress range can be set before
				// any file is written.
				for (i = 1; i <= i__to; ++i)
				{
					uint j__to = ALen((__Array)aResult.__GetElement(new int[] { checked((int)i - 1), 1 }));
					for (j = 1; j <= j__to; ++j)
					{
						oFile = (FileRecord)__Usual.ToObject(aResult.__GetElement(new int[] { checked((int)i - 1), 1, checked((int)j - 1) }));
						nSumSize = checked(nSumSize + oFile.CompressedSize);
					}
				}
				Range oRange = new Range(1, nSumSize);
				oProgressWindow.Range = oRange;
				bool lCancelByUserOrError = false;
				for (i = 1; i <= i__to; ++i)
				{
					// Stops at the next folder once the user cancels or a file fails to save.
					if (oProgressWindow.IsCanceled || lCancelByUserOrError)
						break;
					sPath = (string)aResult.__GetElement(new int[] { checked((int)i - 1), 0 });
					oProgressWindow.AppendProgress(sPath);
					// A directory that cannot be created shows an error and ends the whole
					// download.
					if (DirMake(sPath) != 0)
					{
						new ErrorBox(__Usual._NIL, "Unable to create directory: " + sPath + "\r\n" + "\r\n" + DosErrString(FError())).Show(3);
						break;
					}
					else
					{
						uint j__to = ALen((__Array)aResult.__GetElement(new int[] { checked((int)i - 1), 1 }));
						for (j = 1; j <= j__to; ++j)
						{
							if (oProgressWindow.IsCanceled)
								break;
							oFile = (FileRecord)__Usual.ToObject(aResult.__GetElement(new int[] { checked((int)i - 1), 1, checked((int)j - 1) }));
							oProgressWindow.AppendProgress(sPath + "\\" + oFile.Name);
							if (!oFile.SaveToFolder(sPath))
							{
								lCancelByUserOrError = true;
								break;
							}
							else
							{
								// Advances by compressed size so the steps add up to the range
								// computed in the first pass.
								oProgressWindow.AdvanceProgressSteps(checked((int)oFile.CompressedSize));
							}
						}
					}
				}
				ShowNormalCursor();
				oProgressWindow.EndDialog();
			}
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void Refresh(params __Usual[] args)
	{
		TdbGroupByFolder oGroupByItem;
		TdbGroupByFolderFactory oGroupByFactory;
		LevelItem oLevelItem = this.GetSelectedLevelItem();
		TreeViewItem oTSelected = this.GetSelectedItem();
		if (IsInstanceOfUsual(__Usual.op_Implicit(oLevelItem), "TDBGROUPBYFOLDER") && !Empty(oTSelected))
		{
			oGroupByItem = (TdbGroupByFolder)oLevelItem;
			TreeViewItem oTChild = (TreeViewItem)__Usual.ToObject(oTSelected.FirstChild);
			// Rebuilds only a level that is already expanded (its first child is not the dummy)
			// and never the in- or out-folder roots.
			if (!Empty(oTChild) && !IsInstanceOfUsual(oTChild.Value, "DUMMYLEVELITEM") && !(oLevelItem == this.oInFolder || oLevelItem == this.oOutFolder))
			{
				while (!Empty(oTChild))
				{
					// Reads the next sibling before the current node is deleted, because deleting
					// it would break the walk.
					TreeViewItem oTTemp = (TreeViewItem)__Usual.ToObject(oTChild.NextSibling);
					oGroupByItem.RemoveChild((LevelItem)__Usual.ToObject(oTChild.Value));
					this.oTreeView.DeleteItem(oTChild);
					oTChild = oTTemp;
				}
				oGroupByFactory = (TdbGroupByFolderFactory)oGroupByItem.Factory;
				// Rebuilds the query before _BuildLevelItems re-creates the removed children with
				// this folder's factory.
				oGroupByFactory.BuildQueryAndParams();
				if (!this._BuildLevelItems(oGroupByFactory))
				{
					DebugOutput("ERROR: An error occurred when building items");
				}
			}
		}
	} // Refresh [method]
	#endregion
} // TdbFolderAndMetaFolderTreeWindow [class]
