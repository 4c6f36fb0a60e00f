/*
 * Shows a project's systems as a tree grouped by system classification, with an optional filter,
 * renaming of classifications and dragging of items into the companion TdbViewWindow. The
 * constructor, SetFilter and RebuildSystemTree each replace aBuildFactories and oTopLevelItem and
 * then call BuildTreeView. Deeper levels come from GetFactoryForExpandingItem, which reads the
 * same cFilter. oTdbViewWindow must be set before any method that uses it runs.
 */
using System;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Languages;

using Library;
using Vulcan.Internal;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
using Symbol = Vulcan.__Symbol;

namespace CsProjectLibrary
{
	public class TdbSystemTreeWindow : TdbTreeWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as the navigation tabs make it: the project's system classifications under
		/// its top item, unfiltered; the systems of a classification load when it opens (GetFactoryForExpandingItem).
		/// </summary>
		public TdbSystemTreeWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// args[1] must hold a Project; the cast throws if it holds another type.
			oProject = (Project)Usual.ToObject(args[1]);
			this.aBuildFactories = new Array(new Usual[] { __Usual.op_Implicit(new TdbSystemClassificationLevelItemFactory()) });
			this.oTopLevelItem = new TdbSystemTopItem(0, oProject.Name, oProject);
			this.BuildTreeView();
		}

		/// <summary>
		/// Filter text after SetFilter has trimmed it and mapped * to % and ? to _; null or empty
		/// means unfiltered. GetFactoryForExpandingItem and RebuildSystemTree read it, so it
		/// persists across rebuilds.
		/// </summary>
		protected string cFilter;

		/// <summary>
		/// Builds a new system factory for each opened classification, with ExtraParams carrying
		/// the classification ID and, when filtering, the filter as well. Example: parent ID 7 with
		/// cFilter "pu%mp" gives SystemFilter true and ExtraParams {7, "pu%mp"}; with no filter the
		/// result is just {7}.
		/// </summary>
		public override LevelItemFactory GetFactoryForExpandingItem(LevelItem oParentLevelItem)
		{
			LevelItemFactory result =  new TdbSystemLevelItemFactory();
			if (!string.IsNullOrEmpty(cFilter))
			{
				((TdbSystemLevelItemFactory)result).SystemFilter = true;
				result.ExtraParams = new Array(new Usual[] { oParentLevelItem.ID, cFilter });
			}
			else
			{
				result.ExtraParams = new Array(new Usual[] { oParentLevelItem.ID });
			}
			return result;
		}

		/// <summary>
		/// Example: " pu*mp? " trims to "pu*mp?", which is kept in cText for the top label, and is
		/// stored as "pu%mp_". The current selection is read before ClearTreeView so it can be
		/// found again in the rebuilt tree.
		/// </summary>
		public virtual void SetFilter(string cFilter)
		{
			string cTemp = "";
			string cText = "";
			// Code
			cText = VulcanRTFuncs.Functions.AllTrim(cFilter);
			this.cFilter = cText;
			this.cFilter = this.cFilter.Replace("*", "%");
			this.cFilter = this.cFilter.Replace("?", "_");
			LevelItem oLevelItem = (LevelItem)Usual.ToObject(this.GetSelectedValue());
			string cCode = "";
			string cParentCode = "";
			// For a selected system, both its code and its classification's code are kept; for any
			// other item, its own code is kept as the parent to reselect.
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevelItem)))
			{
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLevelItem), "TDBSYSTEM"))
				{
					cCode = oLevelItem.StrId;
					cParentCode = oLevelItem.ParentStrId;
				}
				else
				{
					cParentCode = oLevelItem.StrId;
				}
			}
			VulcanRTFuncs.Functions.__InternalSend(oTdbViewWindow.StatusBar, "setmessage", new Usual[] { Language.GetLang("LANG_LOADING_SYSTEMS"), 3 });
			Library.Functions.ShowWaitCursor();
			oTdbViewWindow.Notify(new Symbol("TREEFILTERCHANGED"), this.cFilter);
			this.ClearTreeView();
			cTemp = oProject.Name;
			TdbSystemClassificationLevelItemFactory oTopLevelItemFactory = new TdbSystemClassificationLevelItemFactory();
			// The top factory gets the filter only when one is set, and the top label shows the
			// user's trimmed text rather than the wildcard form.
			if (!string.IsNullOrEmpty(this.cFilter))
			{
				oTopLevelItemFactory.SystemFilter = true;
				((LevelItemFactory)oTopLevelItemFactory).ExtraParams = new Array(new Usual[] { this.cFilter });
				cTemp += " - " + Language.GetLang("LANG_FILTER") + ": " + cText;
			}
			this.aBuildFactories = new Array(new Usual[] { __Usual.op_Implicit(oTopLevelItemFactory) });
			this.oTopLevelItem = new TdbSystemTopItem(0, cTemp, oProject);
			this.BuildTreeView();
			VulcanRTFuncs.Functions.__InternalSend(oTdbViewWindow.StatusBar, "setmessage", new Usual[] { " ", 3 });
			Library.Functions.ShowNormalCursor();
			// The old system may have been filtered out. The parent is expanded so its systems
			// load, and the system is selected only if the tree still has it; otherwise its
			// classification is selected.
			if (!string.IsNullOrEmpty(cCode))
			{
				oTreeView.Expand(VulcanRTFuncs.Functions.String2Symbol(cParentCode));
				if (!VulcanRTFuncs.Functions.Empty(oTreeView.GetItemAttributes(VulcanRTFuncs.Functions.String2Symbol(cCode))))
				{
					oTreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(cCode));
				}
				else
				{
					oTreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(cParentCode));
				}
			}
			else
			{
				oTreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(cParentCode));
			}
		}
		/// <summary>
		/// These values are read by the base window when it lays out its panes: the tree goes in
		/// pane index 1, and horizontal drag is off.
		/// </summary>
		protected override void SetCustomLayout()
		{
			this.oCustomLayout = new Dimension(1, 2);
			nTreeWiewPaneIndex = 1;
			lEnableHorizontalDrag = false;
		}

		/// <summary>
		/// Runs as each item is added. A classification with system children is bolded and given a
		/// dummy child, and bold then spreads up its ancestors. The walk stops at the first
		/// ancestor that is already bold, or when GetParentItem yields an empty value.
		/// </summary>
		public override void PostAdd(Vulcan.VO.TreeViewItem oTVI)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOf(Usual.ToObject(oTVI.Value), "TDBSYSTEMCLASSIFICATION"))
			{
				TdbSystemClassification oSystemClassification = (TdbSystemClassification)Usual.ToObject(oTVI.Value);
				if (oSystemClassification.HasSystemChildren)
				{
					oTVI.Bold = true;

					CreateDummyItem(oSystemClassification);

					Vulcan.VO.TreeViewItem oTViParent = (Vulcan.VO.TreeViewItem)Usual.ToObject(oTreeView.GetParentItem(oTVI));

					while (!VulcanRTFuncs.Functions.Empty(oTViParent) && oTViParent.Bold == false)
					{
						oTViParent.Bold = true;
						oTreeView.SetItemAttributes(oTViParent);
						oTViParent = (Vulcan.VO.TreeViewItem)Usual.ToObject(oTreeView.GetParentItem(oTViParent));
					}
				}
				oTreeView.SetItemAttributes(oTVI);
			}
		}

		/// <summary>
		/// Edits the selected classification's number and name in a dialog. An empty number shows
		/// an error and reopens the dialog with the entered values, since aDynValues carries over.
		/// A result other than 1 ends the loop without saving.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override void RenameLevel(params Usual[] __args)
		{
			bool lEndless = true;
			string cName = "";
			string cNumber = "";

			// Var declarations
			DynamicGUIDialog oDynDialog = null;
			Vulcan.VO.TreeViewItem oTVI;
			TdbSystemClassification oSysClass;
			Array aDynValues;

			// Code
			oTVI = GetSelectedItem();
			if (!VulcanRTFuncs.Functions.Empty(oTVI) && VulcanRTFuncs.Functions.IsInstanceOfUsual(oTVI.Value, "TDBSYSTEMCLASSIFICATION"))
			{
				oSysClass = (TdbSystemClassification)Usual.ToObject(oTVI.Value);
				aDynValues = new Array(new Usual[] {
				oSysClass.Number,
				oSysClass.Name});
				while (lEndless)
				{
					lEndless = false;
					oDynDialog = new DynamicGUIDialog(this, 1, Language.GetLang("LANG_RENAME_LEVEL"), new Array(new Usual[] {
					Language.GetLang("LANG_NUMBER"),
					Language.GetLang("LANG_NAME")}), new Array(new Usual[] {
					"C",
					"C"}), aDynValues, true);
					oDynDialog.Show(3);
					if (((Vulcan.VO.DialogWindow)oDynDialog).Result == 1)
					{
						aDynValues = oDynDialog.Values;
						cNumber = VulcanRTFuncs.Functions.AllTrim((string)aDynValues.__GetElement(0));
						cName = VulcanRTFuncs.Functions.AllTrim((string)aDynValues.__GetElement(1));
						if (VulcanRTFuncs.Functions.Empty(cNumber))
						{
							Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_YOU_MUST_ENTER_NUMBER"), this);
							lEndless = true;
						}
						else
						{
							((TdbLevelItem)oSysClass).Number = cNumber;
							((DBRecord)oSysClass).Name = cName;
							oSysClass.Save();
							oTVI.TextValue = oSysClass.Label;
							oTreeView.SetItemAttributes(oTVI);
							oTreeView.EnsureVisible(oTVI);
						}
					}
				}
			}
		}
		/// <summary>
		/// Rebuilds the tree with the current cFilter. Unlike SetFilter, it restores no selection,
		/// notifies nobody and shows the wildcard form in the top label, e.g. "pu%mp_" rather than
		/// "pu*mp?".
		/// </summary>
		public virtual void RebuildSystemTree()
		{
			string cTemp = "";
			Library.Functions.ShowWaitCursor();
			oTreeView.DeleteAll();
			this.ClearTreeView();
			cTemp = oProject.Name;
			var oTopLevelItemFactory = new TdbSystemClassificationLevelItemFactory();
			if (!string.IsNullOrEmpty(this.cFilter))
			{
				oTopLevelItemFactory.SystemFilter = true;
				((LevelItemFactory)oTopLevelItemFactory).ExtraParams = new Array(new Usual[] { this.cFilter });
				cTemp += " - " + Language.GetLang("LANG_FILTER") + ": " + this.cFilter;
			}
			this.aBuildFactories = new Array(new Usual[] { __Usual.op_Implicit(oTopLevelItemFactory) });
			this.oTopLevelItem = new TdbSystemTopItem(0, cTemp, oProject);
			this.BuildTreeView();
			VulcanRTFuncs.Functions.__InternalSend(oTdbViewWindow.StatusBar, "setmessage", new Usual[] { " ", 3 });
			Library.Functions.ShowNormalCursor();
		}

		/// <summary>
		/// Lists the selected classification's systems in the view window, passing false as the
		/// second argument where ShowAllChildSystemsWithComponents passes true. Does nothing if the
		/// selection is not a classification.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void ShowAllChildSystems(params Usual[] __args)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(Usual.ToObject(oTreeView.GetSelectedItem()), "Value"), "TDBSYSTEMCLASSIFICATION"))
			{
				TdbSystemClassification oSysClass = (TdbSystemClassification)Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Usual.ToObject(oTreeView.GetSelectedItem()), "Value"));
				oTdbViewWindow.FillListFromClassification(oSysClass, false, true);
			}
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void ShowAllChildSystemsWithComponents(params Usual[] __args)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(Usual.ToObject(oTreeView.GetSelectedItem()), "Value"), "TDBSYSTEMCLASSIFICATION"))
			{
				TdbSystemClassification oSysClass = (TdbSystemClassification)Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Usual.ToObject(oTreeView.GetSelectedItem()), "Value"));
				oTdbViewWindow.FillListFromClassification(oSysClass, true, true);
			}
		}

		/// <summary>
		/// The base handler runs first, and its result is returned. On a left-button drag, a user
		/// with TdbRights of 2 or more who drags anything but a system gets the no-entry cursor and
		/// no drag. Otherwise StartDrag is asked for a drop window, and if one comes back, the
		/// mouse is captured to it.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override unsafe Usual TreeViewItemDrag(params Usual[] __args)
		{ 
		    // ##### Parameter declarations #####

			Usual oEvent = (__args != null && __args.Length > 0 ? __args[0] : Usual._NIL);

		    // ##### Initializations #####

		    Usual uReturn = Usual._NIL; 


		    // #####  Codeblock  ##### 
			if (!VulcanRTFuncs.Functions.Empty(oEvent))
			{
				uReturn = base.TreeViewItemDrag(new Usual[] {oEvent});

				TreeViewDragEvent oDragEvent = (TreeViewDragEvent)Usual.ToObject(oEvent);
				if (((oDragEvent.IsLeftButton) && (!VulcanRTFuncs.Functions.Empty(oDragEvent.TreeViewItem))))
				{
					var oDragItem = (DBItem)Usual.ToObject(oDragEvent.TreeViewItem.Value);
					if (((int)oProject.User.TdbRights >= 2) && (!VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDragItem), "TDBSYSTEM")))
					{
						// 32648 = IDC_NO
						VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor(null, (Vulcan.__Psz)(void*)32648));
						VulcanVOWin32APILibrary.Functions.ShowCursor(true);
						return uReturn;
					}
					else
					{
						var oDragEM = (Window)Usual.ToObject(oTdbViewWindow.StartDrag(__Usual.op_Implicit(this), new Array(new Usual[] { __Usual.op_Implicit(oDragItem) })));
						if (!VulcanRTFuncs.Functions.Empty(oDragEM))
						{
							// 32648 = IDC_NO
							VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor(null, (Vulcan.__Psz)(void*)32648));
							VulcanVOWin32APILibrary.Functions.ShowCursor(true);
							VulcanVOWin32APILibrary.Functions.SetCapture(oDragEM.Handle());
						}
					}
				}
			}
				
			// ##### Function return #####

			return uReturn; 

		} 
	}
}
