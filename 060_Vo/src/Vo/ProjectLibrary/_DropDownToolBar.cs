/*
 * A tool bar that keeps a table of drop-down menus keyed by item id. EnableButtonDropDown adds or
 * replaces a row, __GetButtonDropDownMenu looks a menu up by id, and Destroy destroys each menu
 * before the tool bar itself. EnablePrintDropDown builds a print submenu from report lists, wraps
 * it in a context menu and registers it through the same table.
 */
using System;
using System.Collections.Generic;

using Vulcan;

using Torvoza.Galtenix.Classes;

using RT = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// The _DropDownToolBar class.
	/// </summary>
	public partial class _DropDownToolBar : _ToolBar
	{
		public _DropDownToolBar(params Vulcan.__Usual[] args) : base(args) { }
		protected __Array _aDropDownMenus;

		public virtual __Usual __GetButtonDropDownMenu(params __Usual[] a)
		{
			__Usual hToolBar = (a != null && a.Length > 0) ? a[0] : default(__Usual);
			__Usual nItemId = (a != null && a.Length > 1) ? a[1] : default(__Usual);

			// A zero tool bar handle skips the search; in that case, as when no id matches, the
			// result is a null object.
			if (hToolBar != (__Usual)IntPtr.Zero)
			{
				for (uint liFound = 1; liFound <= RT.ALen(this._aDropDownMenus); liFound++)
				{
					if (this._aDropDownMenus.__GetElement(new int[] { (int)liFound - 1, 0 }) == nItemId)
					{
						return this._aDropDownMenus.__GetElement(new int[] { (int)liFound - 1, 1 });
					}
				}
			}

			return new __Usual((object)null);
		}

		/// <summary>
		/// Gives toolbar item nItemId the drop-down menu oMenu, replacing one it had: the rows {item id,
		/// menu} that __GetButtonDropDownMenu looks the menu up in. lWholeDropDown (the print and list
		/// buttons true, the search button false) is not read: the menu is always registered.
		/// </summary>
		public virtual void EnableButtonDropDown(int nItemId, Vulcan.VO.Menu oMenu, bool lWholeDropDown)
		{
			if (this._aDropDownMenus == null)
			{
				this._aDropDownMenus = new __Array();
			}
			// The loop walks from the end so that removing a row does not skip the row that moves
			// into its place. ADel shifts later rows down and ASize drops the freed last slot.
			for (uint liFound = RT.ALen(this._aDropDownMenus); liFound >= 1; liFound--)
			{
				if (this._aDropDownMenus.__GetElement(new int[] { (int)liFound - 1, 0 }) == (__Usual)nItemId)
				{
					RT.ADel(this._aDropDownMenus, liFound);
					RT.ASize(this._aDropDownMenus, RT.ALen(this._aDropDownMenus) - 1);
				}
			}
			RT.AAdd(this._aDropDownMenus, new __Usual(new __Array((__Usual)nItemId, new __Usual((object)oMenu))));
		}

		public override __Usual Destroy(params __Usual[] a)
		{
			for (int liItem = 1; liItem <= (int)RT.ALen(this._aDropDownMenus); liItem++)
			{
				if (!RT.Empty(this._aDropDownMenus.__GetElement(new int[] { liItem - 1, 1 })))
				{
					RT.__InternalSend(this._aDropDownMenus.__GetElement(new int[] { liItem - 1, 1 }), "Destroy", new __Usual[0]);
					// The slot is cleared so that a later lookup cannot return a menu that was
					// already destroyed.
					this._aDropDownMenus.__SetElement(new __Usual((object)null), new int[] { liItem - 1, 1 });
				}
			}

			return base.Destroy();
		}

		public virtual void EnablePrintDropDown(int nToolbarAIDToAddDropDown, _Menu oMenuToRegister, IList<JrxmlReportInfo> aReports, IList<JrxmlReportInfo> aCustomReports = null, bool lAddExports = true)
		{
			PrintSubMenu oPrintSubMenu = new PrintSubMenu(new __Usual(this.oProject), 888);
			// Custom reports are added before the standard ones. Export entries come last, and
			// AddExportEntries is told whether any standard report exists.
			oPrintSubMenu.AddCustomReports(aCustomReports, oMenuToRegister);
			oPrintSubMenu.AddReports(aReports, oMenuToRegister);
			if (lAddExports)
			{
				oPrintSubMenu.AddExportEntries(oMenuToRegister, aReports.Count > 0);
			}
			this.EnablePrintDropDownMenu(nToolbarAIDToAddDropDown, oPrintSubMenu);
		}

		public virtual void EnablePrintDropDownMenu(int nToolbarAIDToAddDropDown, PrintSubMenu oPrintSubMenu)
		{
			ContextMenu oDropMenu = new ContextMenu(new __Usual(oPrintSubMenu), new __Usual(this.oProject), 888, 888);
			this.EnableButtonDropDown(nToolbarAIDToAddDropDown, oDropMenu, true);
		}
	}
}
