/*
 * Tree window whose leaf items are fetched on demand through a cursor-like protocol sent to
 * Manager (GetItems, Has, GetItemId/Value/TextValue, Skip, EndGet). Level nodes are filled the
 * first time they are selected, using a query built from the three query fields and the selected
 * level ID. When the tree view carries the checkbox style, a state image list is attached and
 * clicks or double-clicks on items toggle their state index between 1 and 2. Otherwise, a
 * double-click on an item calls the owner's OK. Selection changes are reported to the owner
 * through LEVELSELECTED or ITEMSELECTED when it defines them.
 */
using System;
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;

namespace Vo.Library
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class TreeWindowWithItems : TreeWindow
	{
		public TreeWindowWithItems(params __Usual[] args) : base(args) { }

		/// <summary>
		/// Win32 tree-view checkbox style bit; its presence switches items from
		/// confirm-on-double-click to toggle-on-click behaviour.
		/// </summary>
		private const int TVS_CHECKBOXES = 0x0100;

		/// <summary>
		/// Joined as cQuery + cLevelQuery + level ID + cOrderQuery with no separators added, so
		/// each fragment must carry its own spacing.
		/// </summary>
		protected string cQuery;
		protected string cOrderQuery;
		protected string cLevelQuery;

		/// <summary>
		/// Set only through DisableLevelSelectionChanged; when true, selection changes skip lazy
		/// loading and owner notification but still reach the base handler.
		/// </summary>
		protected bool lDisableSelectionChanged;

		public override void BuildTreeView(string cRootName)
		{
			if ((bool)((Control)oTreeView).HasStyle(TVS_CHECKBOXES))
			{
				// The order of the Add calls below fixes which icon each state image index shows;
				// the handlers use indexes 1 and 2 for items and 5 for levels.
				ImageList oIL = new ImageList(new __Usual[] { (__Usual)3, new __Usual((object)new Dimension(new __Usual[] { (__Usual)16, (__Usual)16 })), __Usual._NIL, (__Usual)33 });
				oIL.Add(new __Usual[] { new __Usual((object)new Icon(new __Usual[] { new __Usual((object)new Resource_IDT_X(new __Usual[0])) })) });
				oIL.Add(new __Usual[] { new __Usual((object)new Icon(new __Usual[] { new __Usual((object)new Resource_IDT_UNCHECKD(new __Usual[0])) })) });
				oIL.Add(new __Usual[] { new __Usual((object)new Icon(new __Usual[] { new __Usual((object)new Resource_IDT_CHECKD(new __Usual[0])) })) });
				oIL.Add(new __Usual[] { new __Usual((object)new Icon(new __Usual[] { new __Usual((object)new Resource_IDT_FOLDER(new __Usual[0])) })) });
				oTreeView.StateImageList = new __Usual((object)oIL);
			}

			// The state image list is attached before the base build runs.
			base.BuildTreeView(cRootName);

			// After building, the node named PROJECT is left collapsed.
			oTreeView.Collapse(new __Usual[] { (__Usual)new __Symbol("PROJECT") });
		}

		public virtual void BuildTreeViewItems(string cItemQuery, TreeViewItem oTVI)
		{
			// If GetItems fails, the method returns without calling EndGet or refreshing the
			// parent.
			if (!(bool)RT.__InternalSend(Manager, "GetItems", new __Usual[] { (__Usual)cItemQuery }))
			{
				return;
			}

			while ((bool)RT.__InternalSend(Manager, "Has", new __Usual[0]))
			{
				TreeViewItem oTI = new TreeViewItem(new __Usual[0]);
				// Each node is named from the current item ID, so ID 42 becomes the symbol
				// Item:42.
				oTI.NameSym = (__Usual)RT.String2Symbol((string)((__Usual)"Item:" + RT.__InternalSend(Manager, "GetItemId", new __Usual[0])));
				oTI.Value = RT.__InternalSend(Manager, "GetItemValue", new __Usual[0]);
				oTI.TextValue = RT.__InternalSend(Manager, "GetItemTextValue", new __Usual[0]);
				if ((bool)((Control)oTreeView).HasStyle(TVS_CHECKBOXES))
				{
					// New items start at state index 1, which the click handlers treat as one of
					// the two toggle states.
					oTI.StateImageIndex = (__Usual)1;
				}
				// The new item is added under the parent node's name symbol.
				oTreeView.AddItem(new __Usual[] { oTVI.NameSym, new __Usual((object)oTI) });
				RT.__InternalSend(Manager, "Skip", new __Usual[] { (__Usual)1 });
			}

			RT.__InternalSend(Manager, "EndGet", new __Usual[0]);

			// The parent is refreshed once, after all of its children have been added.
			oTreeView.SetItemAttributes(new __Usual[] { new __Usual((object)oTVI) });
		}

		/// <summary>
		/// Write-only; there is no getter for the flag.
		/// </summary>
		public virtual bool DisableLevelSelectionChanged
		{
			set { lDisableSelectionChanged = value; }
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oTVME" })]
		public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] args)
		{
			// Only items whose value is a TreeItemDesc of type Item react. Other state indexes are
			// left as they are, and the base handler is never called.
			TreeViewItem oTI = (TreeViewItem)__Usual.ToObject(oTreeView.GetSelectedItem(new __Usual[0]));
			if (!RT.Empty(new __Usual((object)oTI)))
			{
				TreeItemDesc oTID = (TreeItemDesc)__Usual.ToObject(oTI.Value);
				if (!RT.Empty(new __Usual((object)oTID)))
				{
					if (oTID.Type == TreeItemDesc.Item)
					{
						if ((bool)((Control)oTreeView).HasStyle(TVS_CHECKBOXES))
						{
							if (oTI.StateImageIndex == (__Usual)1)
							{
								oTI.StateImageIndex = (__Usual)2;
								oTreeView.SetItemAttributes(new __Usual[] { new __Usual((object)oTI) });
							}
							else if (oTI.StateImageIndex == (__Usual)2)
							{
								oTI.StateImageIndex = (__Usual)1;
								oTreeView.SetItemAttributes(new __Usual[] { new __Usual((object)oTI) });
							}
						}
						else
						{
							// Without checkboxes, a double-click confirms through the owner's OK,
							// but only if the owner defines it.
							if (RT.IsMethod(__Usual.ToObject(this.Owner), "OK"))
							{
								RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("OK") });
							}
						}
					}
				}
			}

			return __Usual._NIL;
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
		public override __Usual TreeViewMouseButtonDown(params __Usual[] args)
		{
			__Usual oEvent = default(__Usual);
			// The event is optional; when it is missing, oEvent stays NIL.
			if (args != null && args.Length > 0)
			{
				oEvent = args[0];
			}

			// Only clicks that land on the state image are handled here; every other click goes
			// straight to the base handler.
			if ((bool)RT.IVarGet(__Usual.ToObject(oEvent), "PointOnItemStateImage"))
			{
				TreeViewItem oTI = (TreeViewItem)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oEvent), "TreeViewItem"));
				if (!RT.Empty(new __Usual((object)oTI)))
				{
					// For a malformed item, the message and value are printed and NIL is returned
					// without calling the base handler.
					if (!RT.IsObject(oTI.Value) || !RT.IsInstanceOf(__Usual.ToObject(oTI.Value), "TREEITEMDESC"))
					{
						RT.QOut((__Usual)"ERROR in TreeWindowWithItems:TreeViewMouseButtonDown(). Item does not have value object or is of wrong class:");
						RT.QOut(oTI.Value);
						return __Usual._NIL;
					}
					TreeItemDesc oTID = (TreeItemDesc)__Usual.ToObject(oTI.Value);

					// An item click is fully consumed: every branch returns NIL, so the base never
					// sees it.
					if (oTID.Type == TreeItemDesc.Item)
					{
						if (oTI.StateImageIndex == (__Usual)1)
						{
							oTI.StateImageIndex = (__Usual)2;
							oTreeView.SetItemAttributes(new __Usual[] { new __Usual((object)oTI) });
							return __Usual._NIL;
						}
						else if (oTI.StateImageIndex == (__Usual)2)
						{
							oTI.StateImageIndex = (__Usual)1;
							oTreeView.SetItemAttributes(new __Usual[] { new __Usual((object)oTI) });
							return __Usual._NIL;
						}
						else
						{
							return __Usual._NIL;
						}
					}
					else if (oTID.Type == TreeItemDesc.Level)
					{
						// A level click forces state index 5 and then falls through to the base
						// handler.
						oTI.StateImageIndex = (__Usual)5;
						oTreeView.SetItemAttributes(new __Usual[] { new __Usual((object)oTI) });
					}
				}
			}

			return base.TreeViewMouseButtonDown(new __Usual[] { oEvent });
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
		public override __Usual TreeViewSelectionChanged(params __Usual[] args)
		{
			__Usual oEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oEvent = args[0];
			}
			string cQ = "";

			if (!lDisableSelectionChanged)
			{
				TreeViewItem oTI = (TreeViewItem)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oEvent), "NewTreeViewItem"));

				if (!RT.Empty(new __Usual((object)oTI)))
				{
					if (!RT.IsObject(oTI.Value) || !RT.IsInstanceOf(__Usual.ToObject(oTI.Value), "TREEITEMDESC"))
					{
						RT.QOut((__Usual)"ERROR in TreeWindowWithItems:TreeViewSelectionChanged(). Item does not have value object or is of wrong class:");
						RT.QOut(oTI.Value);
						// For an invalid item, the message is printed but the base handler still
						// runs.
						return base.TreeViewSelectionChanged(new __Usual[] { oEvent });
					}
					TreeItemDesc oTID = (TreeItemDesc)__Usual.ToObject(oTI.Value);
					if (oTID.Type == TreeItemDesc.Level)
					{
						// Loading happens only while the level has no children, so a level whose
						// query returned no rows is queried again each time it is selected.
						if (RT.Empty(oTI.FirstChild))
						{
							int nSelectedLevelID = this.GetSelectedLevelID(new __Usual[0]);
							// A level ID of 0 skips loading, although the owner is still notified
							// below.
							if (nSelectedLevelID != 0)
							{
								global::Library.Functions.ShowWaitCursor();
								// For level ID 12, the query is cQuery + cLevelQuery + "12" +
								// cOrderQuery.
								cQ = string.Concat(cQuery, cLevelQuery, RT.AsString((__Usual)nSelectedLevelID), cOrderQuery);
								this.BuildTreeViewItems(cQ, oTI);
								global::Library.Functions.ShowNormalCursor();
							}
						}
						if (RT.IsMethod(__Usual.ToObject(this.Owner), "LEVELSELECTED"))
						{
							RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("LEVELSELECTED") });
						}
					}
					else if (oTID.Type == TreeItemDesc.Item)
					{
						if (RT.IsMethod(__Usual.ToObject(this.Owner), "ITEMSELECTED"))
						{
							RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("ITEMSELECTED") });
						}
					}
				}
			}

			return base.TreeViewSelectionChanged(new __Usual[] { oEvent });
		}
	}
}
