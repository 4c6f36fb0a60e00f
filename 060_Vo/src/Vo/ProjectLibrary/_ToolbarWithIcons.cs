using Vulcan;
using Vulcan.VO;

using galtenix = Torvoza.Galtenix.Classes;
using RT = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// The _ToolbarWithIcons class.
	/// </summary>
	public class _ToolbarWithIcons : _DropDownToolBar
	{
		/// <summary>
		/// VO's Init(oProject, nPermissionGroup) as the windows make their tool bars: the 16x16 image list
		/// AppendItemParams adds each item's icon to, set as the tool bar's images (TB_SETIMAGELIST).
		/// </summary>
		public unsafe _ToolbarWithIcons(params Vulcan.__Usual[] args) : base(args)
		{
			this.oImageList = new ImageList(1, new Dimension(16, 16), __Usual._NIL, 33, 1);
			VulcanVOWin32APILibrary.Functions.SendMessage(this.Handle(), 1072, 0, (int)(nint)this.oImageList.Handle());
		}

		protected ImageList oImageList;

		/// <summary>
		/// Append a item to the toolbar which having values from the action with the given as parameter AID
		/// </summary>
		/// <param name="nAID">AID of the action to append</param>
		/// <param name="oIconResourceId">The 16x16 icon to use the toolbar item</param>
		/// <param name="oRegisterWithMenu">The menu to register the toolbar item with. E.g. for way to open it with ALT + underlined letter</param>
		/// <returns>Menu-ID of the appended item</returns>
		/// <seealso cref="ImageList"/>
		public virtual int AppendItemAID(int nAID, ResourceID oIconResourceId, _Menu oRegisterWithMenu)
		{
			int nMenuItemId;
			galtenix.Action oAction;

			// AIDs are offset by 1024 from the project's action index; an unknown AID yields a
			// null action and fails on the next line.
			oAction = this.oProject.Action(nAID - 1024);
			nMenuItemId = this.AppendItemParams((__Symbol)oAction.HyperLabel.NameSym, RT.AsString(oAction.HyperLabel.HelpContext), oAction.TipText, oIconResourceId, oAction.Permission, oAction.PermissionGroup, nAID, oRegisterWithMenu);

			return nMenuItemId;
		}

		/// <summary>
		/// Append a item to the toolbar which having values from the action with the given as parameter AID but with an alternative text
		/// </summary>
		/// <param name="nAID">AID of the action to use as values of the action</param>
		/// <param name="oIconResourceId">ResourceID of the 16x16 icon to use for the toolbar</param>
		/// <param name="cCustomText">the alternative text to use</param>
		/// <param name="oRegisterWithMenu">The menu to register the toolbar item with. E.g. for way to open it with ALT + underlined letter</param>
		/// <returns>The Menu-ID of the appended item</returns>
		public virtual int AppendItemAID(int nAID, string cCustomText, ResourceID oIconResourceId, _Menu oRegisterWithMenu)
		{
			int nMenuItemId;
			galtenix.Action oAction;

			oAction = this.oProject.Action(nAID - 1024);
			nMenuItemId = this.AppendItemParams((__Symbol)oAction.HyperLabel.NameSym, cCustomText, oAction.TipText, oIconResourceId, oAction.Permission, oAction.PermissionGroup, nAID, oRegisterWithMenu);

			return nMenuItemId;
		}

		/// <summary>
		///  Append a toolbar item using the given parameters as values
		/// </summary>
		/// <param name="symAction">Used as NameSym of the item to register in oMenuToRegisterWith</param>
		/// <param name="cToolbarText">Used as text of the toolbar item and as caption and description of the item to register in oMenuToRegisterWith</param>
		/// <param name="cToolTipText">Toolbar-Tip for icon bar</param>
		/// <param name="oIconResource">Resource-ID of the 16x16 icon to use for the toolbar item</param>
		/// <param name="nPermission">The permission the user needs; without it nothing is added and the method returns 0</param>
		/// <param name="nPermissionGroup">The permission group nPermission belongs to</param>
		/// <param name="nMenuItemID">The Toolbar Item ID to use, 0 for the next free one</param>
		/// <param name="oMenuToRegisterWith">The menu to register the toolbar item with. E.g. for way to open it with ALT + underlined letter</param>
		/// <returns>The Menu-ID of the appended item</returns>
		public virtual int AppendItemParams(__Symbol symAction, string cToolbarText, string cToolTipText,
			ResourceID oIconResource, int nPermission, int nPermissionGroup,
			int nMenuItemID, _Menu oMenuToRegisterWith)
		{
			// Checked first so that no id is consumed and no icon is added for a refused item.
			if (!this._PermissionAddItem(nPermissionGroup, nPermission))
			{
				return 0;
			}

			if (nMenuItemID == 0)
			{
				nMenuItemID = this._NextMenuId;
			}
			// The icon is added to the image list before AppendItem; if appending fails the icon
			// stays in the list.
			int nImageListIndex = (int)this.oImageList.Add(new __Usual(new Icon(new __Usual(oIconResource), __Usual._NIL, 16, 16)));

			// Unlike AppendItem with an Action, no permission check happens in this call; it was
			// done above.
			if (!(bool)this.AppendItem(nImageListIndex, nMenuItemID, __Usual._NIL, __Usual._NIL, cToolbarText, __Usual._NIL, __Usual._NIL, 16u))
			{
				return 0;
			}

			base.AddTipText(nImageListIndex, nMenuItemID, cToolTipText);

			if (oMenuToRegisterWith != null)
			{
				HyperLabel oHLbl = new HyperLabel(symAction, cToolbarText, cToolbarText, "");
				oMenuToRegisterWith.RegisterItem(nMenuItemID, new __Usual(oHLbl));
			}
			return nMenuItemID;
		}

		/// <summary>
		/// Append a separator in to the toolbar (an icon and spaces left and right from the icon)
		/// </summary>
		public virtual void AppendSeperator(params __Usual[] a)
		{
			// Zero appended alone is the separator case of AppendItem.
			this.AppendItem(0);
		}
	}
}
