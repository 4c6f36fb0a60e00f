/*
 * A DBRecordListWindow that lets the user step through the rows of another list window, handing
 * the stepping to a NextPrevContainer. Setting ListWindow picks the container type from the list's
 * class and passes this window as the owner. The container's late-bound sends therefore land on
 * CheckListItemDesc, FillDataSavingFirst and EnableAccelerators here. ControlNotify and
 * MenuCommand run the base handling first and then forward the event to the container.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using RT = VulcanRTFuncs.Functions;

#pragma warning disable 1591
namespace Vo.ProjectLibrary
{
	public class NextPrevDBRecordListWindow : DBRecordListWindow
	{
		public NextPrevDBRecordListWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected NextPrevContainer oContainer;

		public virtual void _DrawNextPrevMenus(int nGroupRight)
		{
			ListItemsMenu oItem;
			// A two-button drop-down toolbar, previous then next, is built only when none exists.
			// Each button then gets a ListItemsMenu whose NextItems flag sets the direction it
			// lists.
			if (RT.Empty(ToolBar))
			{
				_DropDownToolBar oToolBar = new _DropDownToolBar(new __Usual((object)oProject), (__Usual)888);
				((_ToolBar)oToolBar).AppendItem((__Usual)1092);
				((_ToolBar)oToolBar).AppendItem((__Usual)1091);
				ToolBar = (global::Vulcan.VO.ToolBar)__Usual.ToObject(new __Usual((object)oToolBar));
			}
			oItem = new ListItemsMenu(new __Usual((object)oProject), (__Usual)nGroupRight);
			oItem.SubMenu.NextItems = false;
			RT.__InternalSend(ToolBar, "EnableButtonDropDown", new __Usual[] { (__Usual)1092, new __Usual((object)oItem), (__Usual)false });
			oItem = new ListItemsMenu(new __Usual((object)oProject), (__Usual)nGroupRight);
			oItem.SubMenu.NextItems = true;
			RT.__InternalSend(ToolBar, "EnableButtonDropDown", new __Usual[] { (__Usual)1091, new __Usual((object)oItem), (__Usual)false });
		}

		public virtual bool CheckListItemDesc(ListItemDesc oLID)
		{
			// Decides for the container which rows the next and previous moves may stop on.
			bool lRet = oLID.IncludeItem(0);
			return lRet;
		}

		public override __Usual ControlNotify(params __Usual[] args)
		{
			__Usual oEvent = default(__Usual);
			if (args != null && args.Length > 0)
				oEvent = args[0];
			base.ControlNotify(oEvent);
			if (oContainer != null)
				oContainer.ControlNotify((ControlNotifyEvent)__Usual.ToObject(oEvent));
			return __Usual._NIL;
		}

		public virtual bool FillDataSavingFirst(__Usual xin)
		{
			return false;
		}

		public virtual void DeleteViewWindowPointer(params __Usual[] args)
		{
			// A null list makes the container's setter return at once, so the refresh below leaves
			// both buttons disabled.
			oContainer.ListWindow = null;
			DisableEnableToolBarItems();
		}

		public virtual void DisableEnableToolBarItems(params __Usual[] args)
		{
			if (oContainer != null)
			{
				oContainer.DisableEnableToolBarItems();
			}
			else
			{
				if (!RT.Empty(ToolBar))
				{
					RT.__InternalSend(ToolBar, "DisableItem", new __Usual[] { (__Usual)1091 });			// There must be a function to do this automatically !!
					RT.__InternalSend(ToolBar, "DisableItem", new __Usual[] { (__Usual)1092 });
				}
			}
		}

		public virtual void EnableAccelerators(params __Usual[] args)
		{
			Accelerator = (global::Vulcan.VO.Accelerator)__Usual.ToObject(new __Usual((object)new _Accelerator((__Usual)8)));
		}

		#region Programmer Methods
		public virtual ListWindowCommon ListWindow
		{
			get
			{
				if (oContainer != null)
					return oContainer.ListWindow;
				else
					return null;
			}
			set
			{
				// The checks run in this order and the first match wins; any other list gets the
				// plain container. Each set replaces the container, which then starts again from
				// the list's current selection.
				if (RT.IsInstanceOf(value, "DBRECORDLISTWINDOW2"))
					oContainer = new DBRecord2NextPrevContainer(new __Usual((object)this));
				else if (RT.IsInstanceOf(value, "DBRECORDLISTWINDOW"))
					oContainer = new DBRecordNextPrevContainer(new __Usual((object)this));
				else
					oContainer = new NextPrevContainer(new __Usual((object)this));
				oContainer.ListWindow = value;
			}
		}
		#endregion
		#region GUI Handle Menu-Select

		public override __Usual MenuCommand(params __Usual[] args)
		{
			__Usual oEvent = default(__Usual);
			if (args != null && args.Length > 0)
				oEvent = args[0];
			base.MenuCommand(oEvent);
			oContainer.MenuCommand(oEvent);
			return __Usual._NIL;
		}

		#endregion
	}
}
