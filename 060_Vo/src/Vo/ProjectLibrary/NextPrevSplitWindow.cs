/*
 * Gives a FixedSplitWindow the same next and previous stepping as NextPrevDBRecordListWindow, and
 * keeps its own project reference. The project comes from the second constructor argument and
 * feeds the toolbar, its drop-down menus and Project. ListWindow swaps in a container chosen by
 * the list's class, with this window as owner. Notifications and menu commands pass through the
 * base class before they reach that container.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using RT = VulcanRTFuncs.Functions;

#pragma warning disable 1591
namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Split-window version of the same navigation. Subclasses supply FillDataSavingFirst.
	/// </summary>
	public class NextPrevSplitWindow : FixedSplitWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, ...): the project the toolbar, its drop-down menus and the subclasses' loads
		/// use; what follows is the subclass's own.
		/// </summary>
		public NextPrevSplitWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// Null when fewer than two arguments are given or the second is not a Project.
			oProject = args.Length > 1 ? __Usual.ToObject(args[1]) as Project : null;
		}

		protected NextPrevContainer oContainer;
		protected Project oProject;

		public virtual void _DrawNextPrevMenus(int nGroupRight)
		{
			ListItemsMenu oItem;
			// The toolbar is built only when missing. Either way both buttons get new
			// ListItemsMenu drop-downs, with NextItems false for previous and true for next.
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
			((_Menu)oItem).RegisterItemByAID(1092);
			oItem = new ListItemsMenu(new __Usual((object)oProject), (__Usual)nGroupRight);
			oItem.SubMenu.NextItems = true;
			RT.__InternalSend(ToolBar, "EnableButtonDropDown", new __Usual[] { (__Usual)1091, new __Usual((object)oItem), (__Usual)false });
			((_Menu)oItem).RegisterItemByAID(1092);
		}

		public virtual bool CheckListItemDesc(ListItemDesc oLID)
		{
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
			// Reached by name from the container's NextItem with the selected row's ID; this
			// fallback only prints an error and returns false.
			RT.QOut((__Usual)"ERROR: FillDataSavingFirst must be subclassed by all classes inheriting NextPrevSplitWindow");
			return false;
		}

		public virtual void DeleteViewWindowPointer(params __Usual[] args)
		{
			// With the list cleared, the refresh below leaves both buttons disabled.
			oContainer.ListWindow = null;
			DisableEnableToolBarItems();
		}

		public virtual void DisableEnableToolBarItems(params __Usual[] args)
		{
			// Without a container there is no list position, so both buttons are simply disabled
			// when a toolbar exists.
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

		public virtual Project Project
		{
			get { return oProject; }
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
				// The first match wins; the new container is owned by this window and reads the
				// list's current selection.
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
			// The container acts only on ItemIds 1091, 1092 and those above 50000; it ignores all
			// others.
			oContainer.MenuCommand(oEvent);
			return __Usual._NIL;
		}

		#endregion
	}
}
