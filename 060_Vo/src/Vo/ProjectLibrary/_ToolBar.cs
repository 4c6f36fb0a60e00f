/*
 * A tool bar whose items are added only when the project user's rights allow it. Items arrive as
 * numeric action ids looked up in the project, as Action objects, or as raw values passed straight
 * to the base class. Each action carries a permission group and level, which _PermissionAddItem
 * checks. Menu item ids come from a global counter read through _NextMenuId.
 */
using Vulcan;
using Vulcan.VO;

using galtenix = Torvoza.Galtenix.Classes;
using RT = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	public class _ToolBar : ToolBar
	{
		/// <summary>VO's Init(oProject, nPermissionGroup), the form every tool bar of the program is made in:
		/// the project's user rights decide which items are added.</summary>
		public _ToolBar(params Vulcan.__Usual[] args) : base(args)
		{
			oProject = args != null && args.Length > 0 ? __Usual.ToObject(args[0]) as galtenix.Project : null;
			if (oProject != null && args.Length > 1 && args[1].IsNumeric) nPermissionGroup = (int)args[1];
		}
		protected galtenix.Project oProject;
		protected int nPermissionGroup;

		/// <summary>
		/// The nPermissionGroup parameter hides the field of the same name. In each known group the
		/// item is allowed when the user's right value for that group is at most nPermission:
		/// RoomRights 2 with nPermission 3 passes, but 4 does not. Any other group, 888 included,
		/// always allows the item.
		/// </summary>
		public virtual bool _PermissionAddItem(int nPermissionGroup, int nPermission)
		{
			bool lRetVal = false;
			if (nPermissionGroup == 1)        //Root Group
			{
				if ((int)oProject.User.AdmRights <= nPermission)
					lRetVal = true;
			}
			else if (nPermissionGroup == 2)    //Room-Group
			{
				if ((int)oProject.User.RoomRights <= nPermission)
					lRetVal = true;
			}
			else if (nPermissionGroup == 5)     //Room-With-Treatment Group
			{
				if ((int)oProject.User.RoomSurfaceTreatmentRights <= nPermission)
					lRetVal = true;
			}
			else if (nPermissionGroup == 3)    //Equipment-Group
			{
				if ((int)oProject.User.EquipmentRights <= nPermission)
					lRetVal = true;
			}
			else if (nPermissionGroup == 4)    //Tender-Group
			{
				if ((int)oProject.User.TenderRights <= nPermission)
					lRetVal = true;
			}
			else if (nPermissionGroup == 6)    //TDB
			{
				if ((int)oProject.User.TdbRights <= nPermission)
					lRetVal = true;
			}
			else if (nPermissionGroup == 7)    //Consignation
			{
				if ((int)oProject.User.ConsignationRights <= nPermission)
					lRetVal = true;
			}
			else if (nPermissionGroup == 888) //Extra InternalMenu
			{
				lRetVal = true;
			}
			else                              //Error-Group
			{
				lRetVal = true;
			}
			return lRetVal;
		}

		public virtual int _NextMenuId
		{
			// Each read increments the shared counter and returns the new value, so a counter at
			// 41 gives 42, and two reads use up two ids.
			get { return global::Library.Functions.MenuIDCounter += 1; }
		}

		public virtual int AddItem(string cText, string cToolTipText, __Symbol sMethod, int nPermission, int nPermissionGroup, int nBitmapIndex)
		{
			// The id is taken before AppendItem runs, so a failed append still uses it up and the
			// method returns 0.
			int nMenuItemID = this._NextMenuId;
			HyperLabel oHLbl = new HyperLabel(sMethod, cText, cText, cText);
			galtenix.Action oAction = new galtenix.Action(nMenuItemID, 132 + nBitmapIndex, nBitmapIndex, cToolTipText, nPermission, nPermissionGroup, new __Usual(oHLbl));
			if ((bool)this.AppendItem(new __Usual(oAction)))
			{
				return nMenuItemID;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Add a button for ToolBar.
		/// </summary>
		/// <param name="cText">Text of the tooltip if the ToolBar uses big icons or makes a column</param>
		/// <returns>LOGIC</returns>
		public override __Usual AppendItem(params __Usual[] a)
		{
			__Usual xNewItem = (a != null && a.Length > 0) ? a[0] : default(__Usual);
			__Usual nMenuItemID = (a != null && a.Length > 1) ? a[1] : default(__Usual);
			__Usual oBmp = (a != null && a.Length > 2) ? a[2] : default(__Usual);
			__Usual nPosition = (a != null && a.Length > 3) ? a[3] : default(__Usual);
			__Usual cText = (a != null && a.Length > 4) ? a[4] : default(__Usual);

			bool lRetVal = false;
			galtenix.Action oAction;
			if (RT.IsNumeric(xNewItem))
			{
				// With an explicit item id, the numeric value goes to the base class with no
				// permission test, as happens with the image list index that AppendItemParams
				// passes.
				if (__Usual.__InexactNotEquals(nMenuItemID, __Usual._NIL))
				{
					lRetVal = (bool)base.AppendItem(xNewItem, nMenuItemID, oBmp, nPosition, cText, __Usual._NIL, __Usual._NIL, 16u);
				}
				else
				{
					if (xNewItem == 0)
					{
						lRetVal = (bool)base.AppendItem(0);
					}
					else
					{
						// Otherwise the number is an action id offset by 1024, so 1030 looks up
						// project action 6. An unknown action returns false.
						oAction = this.oProject.Action((int)(xNewItem - 1024));
						if (oAction == null)
						{
							return lRetVal;
						}
						if (this._PermissionAddItem(oAction.PermissionGroup, oAction.Permission))
						{
							// The caption is the hyper label's help context with its ampersands
							// escaped.
							lRetVal = (bool)base.AppendItem(oAction.BID, oAction.AID, new __Usual(this.oProject.Bitmap), oAction.BPOS, global::Library.Functions.EscapeAmpersand(RT.AsString(oAction.HyperLabel.HelpContext)), __Usual._NIL, __Usual._NIL, 16u);
							base.AddTipText(oAction.BID, oAction.AID, oAction.TipText);
						}
					}
				}
			}
			else if (RT.IsInstanceOfUsual(xNewItem, "ACTION"))
			{
				oAction = (galtenix.Action)__Usual.ToObject(xNewItem);
				if (this._PermissionAddItem(oAction.PermissionGroup, oAction.Permission))
				{
					lRetVal = (bool)base.AppendItem(oAction.BID, oAction.AID, new __Usual(this.oProject.Bitmap), oAction.BPOS, global::Library.Functions.EscapeAmpersand(RT.AsString(oAction.HyperLabel.HelpContext)), __Usual._NIL, __Usual._NIL, 16u);
					base.AddTipText(oAction.BID, oAction.AID, oAction.TipText);
				}
			}
			return lRetVal;
		}

		public virtual void AppendItemAndRegister(int nAID, _Menu oMenu)
		{
			// The menu learns the AID only when the item was actually added, so items the user may
			// not see are never registered.
			if ((bool)this.AppendItem(nAID))
			{
				oMenu.RegisterItemByAID(nAID);
			}
		}
	}
}
