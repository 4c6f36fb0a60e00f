/*
 * Gathers what the user picked in a tree hosted by a modal dialog and closes the dialog with a
 * result code: Cancel ends it with 0 and Ok with 1. A subclass builds its tree and passes it to
 * ShowTreeWindow. That must happen before Checkboxes or Ok run, since both go through oTreeWindow.
 * Ok sorts the picked nodes into the four protected lists, which the read-only properties return
 * as the same arrays.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
#pragma warning disable 219
#pragma warning disable 1591

namespace Vo.Library
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TreeDialog : Vulcan.VO.DialogWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject[, ...]), the part every tree dialog shares: the empty lists Ok collects the
		/// chosen levels, items and their numbers into (Id, SelectedLevels, SelectedItems, SelectedItemFuncNos),
		/// and the OK/Cancel buttons (the tender group dialogs enable OK by selection). The kind gives the tree.
		/// </summary>
		public TreeDialog(params __Usual[] args) : base(args)
		{
			aID = new __Array();
			aSelectedLevels = new __Array();
			aSelectedItems = new __Array();
			aSelectedItemFuncNos = new __Array();
			this.Size = new Dimension(400, 500);
			// The buttons sit at y 9 in the top strip. ShowTreeWindow then puts the tree from y 40
			// to 460 (40 + 420) inside the 500-high dialog.
			oOkButton = new PushButton(this, 1, new Point(210, 9), new Dimension(80, 20));
			oOkButton.HyperLabel = new HyperLabel(new __Symbol("OK"), Languages.Language.GetLang("LANG_OK"));
			oOkButton.Show();
			oCancelButton = new PushButton(this, 2, new Point(300, 9), new Dimension(80, 20));
			oCancelButton.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Languages.Language.GetLang("LANG_CANCEL"));
			oCancelButton.Show();
		}

		/// <summary>
		/// The kind's tree (its Init makes it over the owner and project), above the buttons.
		/// </summary>
		protected virtual void ShowTreeWindow(TreeWindow oWindow)
		{
			oTreeWindow = oWindow;
			oTreeWindow.Origin = new Point(5, 40);
			oTreeWindow.Size = new Dimension(380, 420);
			oTreeWindow.Show();
		}

		/// <summary>
		/// This is the Win32 tree-view checkbox style bit. Ok tests it to decide whether to collect
		/// every checked node or only the selected one.
		/// </summary>
		private const uint TVS_CHECKBOXES = 0x0100;

		protected TreeWindow oTreeWindow;
		protected PushButton oOkButton;
		protected PushButton oCancelButton;
		protected __Array aID;
		protected __Array aSelectedLevels;
		protected __Array aSelectedItems;
		protected __Array aSelectedItemFuncNos;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void Cancel(params __Usual[] a)
		{
			// The result 0 is what tells the caller this was Cancel, as opposed to Ok's 1.
			this.EndDialog(0);

			return;
		}

		/// <summary>
		/// Needs oTreeWindow already set by ShowTreeWindow. Switching the style on makes Ok collect
		/// every checked node instead of the single selection.
		/// </summary>
		public override void Checkboxes(bool l)
		{
			((Vulcan.VO.Control)oTreeWindow.TreeView).SetStyle(TVS_CHECKBOXES, l);

			return;
		}

		public override __Array SelectedItems
		{
			get { return aSelectedItems; }
		}

		public override __Array Id
		{
			get { return aID; }
		}

		public virtual TreeWindow TreeWindow
		{
			get { return oTreeWindow; }
		}

		public override __Array SelectedLevels
		{
			get { return aSelectedLevels; }
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual unsafe void Ok(params __Usual[] a)
		{
			uint i;
			TreeViewItem oTI;
			Vulcan.VO.TreeView oTreeView;
			TreeItemDesc oTID;
			TreeItemFuncNoDesc oTIFD;
			TreeWindowWithItems oTWWI;

			// i counts from 1, as ALen does, so each element is read at index i - 1.
			i = 1;

			global::Library.Functions.ShowWaitCursor();

			// For a TreeWindowWithItems tree, DisableLevelSelectionChanged is set before any node
			// is read.
			if (VulcanRTFuncs.Functions.IsInstanceOf((object)oTreeWindow, "TREEWINDOWWITHITEMS"))
			{
				oTWWI = (TreeWindowWithItems)(object)oTreeWindow;
				oTWWI.DisableLevelSelectionChanged = true;
			}
			// Suspends painting of the dialog. Both exits below release the lock with null and
			// restore the normal cursor.
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());

			__Array aTreeItems;
			aTreeItems = global::Library.Functions.TreeView_AsArray(oTreeWindow.TreeView);

			oTreeView = oTreeWindow.TreeView;
			// With no tree view, the method returns without ending the dialog and without adding
			// anything to the lists.
			if (oTreeView == null)
			{
				VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
				global::Library.Functions.ShowNormalCursor();
				return;
			}
			if (((Vulcan.VO.Control)oTreeView).HasStyle(TVS_CHECKBOXES))
			{
				// Walks every node returned by TreeView_AsArray. Unchecked nodes and values of any
				// other class are skipped without a message.
				while (i <= VulcanRTFuncs.Functions.ALen(aTreeItems))
				{
					oTI = (TreeViewItem)__Usual.ToObject(aTreeItems.__GetElement((int)i - 1));
					if (global::Library.Functions.TreeView_ItemChecked(oTreeWindow.TreeView, (__Symbol)oTI.NameSym))
					{
						if (VulcanRTFuncs.Functions.IsObject(oTI.Value))
						{
							if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oTI.Value), "TREEITEMDESC"))
							{
								oTID = (TreeItemDesc)__Usual.ToObject(oTI.Value);
								if (oTID.Type == 2) //Item
								{
									// SubStr from position 6 drops the first five characters of
									// the node's symbol name, so a name such as "ABCDE123" is
									// stored as "123".
									VulcanRTFuncs.Functions.AAdd(aSelectedItems, VulcanRTFuncs.Functions.SubStr(VulcanRTFuncs.Functions.Symbol2String((__Symbol)oTI.NameSym), 6));
									// FuncNo is added only for TreeItemFuncNoDesc items. So
									// aSelectedItemFuncNos can be shorter than aSelectedItems, and
									// the two lists need not line up by position.
									if (VulcanRTFuncs.Functions.IsInstanceOf((object)oTID, "TREEITEMFUNCNODESC"))
									{
										oTIFD = (TreeItemFuncNoDesc)oTID;
										VulcanRTFuncs.Functions.AAdd(aSelectedItemFuncNos, oTIFD.FuncNo);
									}
								}
								else if (oTID.Type == 1) //Level
								{
									// Levels keep the whole symbol name, whereas items lose the
									// first five characters.
									VulcanRTFuncs.Functions.AAdd(aSelectedLevels, VulcanRTFuncs.Functions.Symbol2String((__Symbol)oTI.NameSym));
								}
							}
							else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oTI.Value), "DBITEM"))
							{
								// A DBITEM goes into aSelectedLevels as the object itself, so that
								// list can hold both strings and objects.
								VulcanRTFuncs.Functions.AAdd(aSelectedLevels, oTI.Value);
							}
						}
					}

					i += 1;
				}
			}
			else
			{
				// Without checkboxes only the selected node counts. If nothing is selected,
				// nothing is added, but the dialog still ends with 1.
				oTI = (TreeViewItem)__Usual.ToObject(oTreeView.GetSelectedItem());
				if (oTI != null)
				{
					if (VulcanRTFuncs.Functions.IsObject(oTI.Value))
					{
						if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oTI.Value), "DBITEM"))
						{
							VulcanRTFuncs.Functions.AAdd(aSelectedLevels, oTI.Value);
						}
						else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oTI.Value), "TREEITEMDESC"))
						{
							oTID = (TreeItemDesc)__Usual.ToObject(oTI.Value);
							if (oTID.Type == 2) //Item
							{
								VulcanRTFuncs.Functions.AAdd(aSelectedItems, VulcanRTFuncs.Functions.SubStr(VulcanRTFuncs.Functions.Symbol2String((__Symbol)oTI.NameSym), 6));
								if (VulcanRTFuncs.Functions.IsInstanceOf((object)oTID, "TREEITEMFUNCNODESC"))
								{
									oTIFD = (TreeItemFuncNoDesc)oTID;
									VulcanRTFuncs.Functions.AAdd(aSelectedItemFuncNos, oTIFD.FuncNo);
								}
							}
							else if (oTID.Type == 1) //Level
							{
								VulcanRTFuncs.Functions.AAdd(aSelectedLevels, VulcanRTFuncs.Functions.Symbol2String((__Symbol)oTI.NameSym));
							}
						}
						else
						{
							// Unlike checkbox mode, which skips such values silently, a value of
							// any other class is logged here.
							global::Library.Functions.DebugOutput("ERROR in TreeDialog:Ok(). Item does not have value object or is of wrong class:", oTI.Value);
						}
					}
				}
			}

			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
			global::Library.Functions.ShowNormalCursor();
			// 1 marks acceptance. The caller then reads the results through the properties.
			this.EndDialog(1);

			return;
		}

		public override __Array SelectedItemFuncNos
		{
			get { return aSelectedItemFuncNos; }
		}
	}
}
