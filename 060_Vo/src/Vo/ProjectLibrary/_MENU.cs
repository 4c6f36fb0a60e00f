/*
 * Extends the VO menu so that every item added depends on the current user's permissions in the
 * owning project. AppendItem and InsertItem accept a _Menu submenu, a plain Menu, a separator
 * (-1), an action id or an Action. They check HasPermission against the submenu's group, this
 * menu's group, or the action's own group and permission, and leave added actions disabled for the
 * caller to enable. Action ids map to the project's action table by subtracting 1024, and new ids
 * come from the global MenuIDCounter. The remaining helpers work on the Win32 menu handle, finding
 * items by position and caption text.
 */
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using static VulcanRTFuncs.Functions;
using static VulcanVOWin32APILibrary.Functions;
using Action = Torvoza.Galtenix.Classes.Action;
using Project = Torvoza.Galtenix.Classes.Project;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The _Menu class.
    /// </summary>
    public class _Menu : Vulcan.VO.Menu
    {
    	/// <summary>VO's Init(oProject, nPermissionGroup) in the CLIPPER form (new _Menu(oProject, 2) from VO code);
    	/// other arguments (ContextMenu's action ids first) keep no project here.</summary>
    	public _Menu(params Vulcan.__Usual[] args) : base(args)
    	{
    	    // Only a Project in the first argument is kept. Otherwise oProject stays null, and the
    	    // permission-checking methods cannot be used until a subclass sets it, as ContextMenu
    	    // does.
    	    oProject = args != null && args.Length > 0 ? Vulcan.__Usual.ToObject(args[0]) as Project : null;
    	    // The group is read only when there is a project and a numeric second argument;
    	    // otherwise it stays 0.
    	    if (oProject != null && args.Length > 1 && args[1].IsNumeric) nPermissionGroup = (int)args[1];
    	}
        /// <summary>VO's Init(oProject, nPermissionGroup), as the program's menus are created.</summary>
        public _Menu(Project oProject, int nPermissionGroup) : base()
        {
            this.oProject = oProject;
            this.nPermissionGroup = nPermissionGroup;
        }
        protected Project oProject;
        /// <summary>
        /// Separators are checked against this group, and so is the menu itself when it is added as
        /// a submenu of another _Menu.
        /// </summary>
        protected int nPermissionGroup;

        public virtual int PermissionGroup
        {
            get
            {
                return nPermissionGroup;
            }
        }

        protected virtual int _NextMenuId
        {
            get
            {
                int nMenu;
                // Pre-increments the counter shared by every menu and by AppendItemFor, so each
                // call gives a new id; starting from 0, the first id is 1.
                nMenu = ++global::Library.Functions.MenuIDCounter;
                return nMenu;
            }
        }

        public virtual int AppendItemFor(__Symbol sMethod, string cName, global::Domain.EquipmentListType oListType, bool lEnable, int nPermission)
        {
            int nAID;

            // Passes a null register menu, so the item is not registered anywhere.
            nAID = this.AppendItemFor(sMethod, cName, oListType, lEnable, (Vulcan.VO.Menu)null, nPermission);
            return nAID;
        }

        public virtual int AppendItemFor(__Symbol sMethod, string cName, global::Domain.EquipmentListType oListType, bool lEnable, Vulcan.VO.Menu oMenu, int nPermission)
        {
            Action oAction;
            HyperLabelWithCargo oHyperLabel;
            int nAID;

            // The label's name is the method symbol's name with ListType appended, so OpenList
            // becomes OpenListListType. Its cargo carries the list type for the handler.
            oHyperLabel = new HyperLabelWithCargo(new __Usual[] { (__Usual)String2Symbol(Symbol2String(sMethod) + "ListType"), (__Usual)cName, __Usual._NIL, (__Usual)cName });
            oHyperLabel.Cargo = __Usual.op_Implicit(oListType);

            nAID = ++global::Library.Functions.MenuIDCounter;

            // Unlike Add, this uses the menu's own group as the action's group permission.
            oAction = new Action(new __Usual[] { (__Usual)nAID, (__Usual)132, (__Usual)0, (__Usual)"", (__Usual)nPermission, (__Usual)nPermissionGroup, (__Usual)oHyperLabel });
            // AppendItem disables the action, so the explicit enable or disable that follows sets
            // the final state. The id is returned even if the permission check kept the item out.
            this.AppendItem(__Usual.op_Implicit(oAction));
            if (lEnable)
            {
                this.EnableItem((__Usual)nAID);
            }
            else
            {
                this.DisableItem((__Usual)nAID);
            }

            if (oMenu != null)
            {
                oMenu.RegisterItem((__Usual)oAction.AID, (__Usual)oHyperLabel);
            }
            return nAID;
        }

        public virtual unsafe void _SetAutoUpDate(string cLable)
        {
            __Psz pCaption;
            int nCount;
            uint nWhile;

            // The buffer holds 21 characters and GetMenuString reads at most 20, so longer
            // captions are cut off and cannot match a longer cLable.
            pCaption = StringAlloc("                     ");
            nCount = GetMenuItemCount(Handle());
            // Checking for a positive count also keeps (uint)nCount - 1 from wrapping around when
            // the menu is empty.
            if (nCount > 0)
            {
                for (nWhile = 0; nWhile <= (uint)nCount - 1; nWhile++)
                {
                    // 0x400 is MF_BYPOSITION, so nWhile is an item position rather than an id, and
                    // SetAutoUpdate receives that position.
                    GetMenuString(Handle(), nWhile, pCaption, 20, 0x400);
                    if (__StringEquals(Psz2String(pCaption), cLable))
                    {
                        this.SetAutoUpdate((__Usual)nWhile);
                    }
                }
            }
            MemFree((void*)pCaption);
        }

        public virtual unsafe void ClearMenu(params __Usual[] args)
        {
            int nCount;
            int nWhile;

            nCount = GetMenuItemCount(Handle());
            if (nCount > 0)
            {
                // Deletes from the last position down so that the positions still to be deleted do
                // not shift.
                for (nWhile = nCount - 1; nWhile >= 0; nWhile--)
                {
                    // DeleteMenu also destroys a submenu's handle. The args are not used.
                    DeleteMenu(Handle(), (uint)nWhile, 0x400);
                }
            }
        }

        public virtual unsafe void EnableSubMenu(string cDesc, bool lEnable)
        {
            __Psz pCaption;
            int nCount;
            uint nWhile;

            nCount = GetMenuItemCount(Handle());
            if (nCount > 0)
            {
                // The buffer is allocated only when there are items and is freed after the loop.
                // Captions are read up to 40 characters.
                pCaption = StringAlloc("                                         ");
                for (nWhile = 0; nWhile <= (uint)nCount - 1; nWhile++)
                {
                    GetMenuString(Handle(), nWhile, pCaption, 40, 0x400);
                    // A caption matches either as given or in its EscapeAmpersand form, and every
                    // matching position is changed.
                    if (__StringEquals(Psz2String(pCaption), cDesc) || __StringEquals(Psz2String(pCaption), global::Library.Functions.EscapeAmpersand(cDesc)))
                    {
                        if (lEnable)
                        {
                            EnableMenuItem(Handle(), nWhile, 0x400);
                        }
                        else
                        {
                            // 0x401 adds MF_GRAYED to MF_BYPOSITION, while 0x400 alone enables the
                            // item.
                            EnableMenuItem(Handle(), nWhile, 0x401);
                        }
                    }
                }
                MemFree((void*)pCaption);
            }
        }

        public virtual int Add(string cMenuText, __Symbol sMethod, int nPermission, bool lEnableItem, int nGroupPermission)
        {
            int nNewAID;
            HyperLabel oHyperLabel;
            Action oAction;

            nNewAID = _NextMenuId;
            // The caption goes through EscapeAmpersand, while description and help context keep
            // the raw text. The caller chooses the group permission.
            oHyperLabel = new HyperLabel(new __Usual[] { (__Usual)sMethod, (__Usual)global::Library.Functions.EscapeAmpersand(cMenuText), (__Usual)cMenuText, (__Usual)cMenuText });
            oAction = new Action(new __Usual[] { (__Usual)nNewAID, (__Usual)133, (__Usual)0, (__Usual)"", (__Usual)nPermission, (__Usual)nGroupPermission, (__Usual)oHyperLabel });

            // The append checks the permission and disables the item; lEnableItem re-enables it.
            this.AppendItem(__Usual.op_Implicit(oAction));
            if (lEnableItem)
            {
                this.EnableItem((__Usual)nNewAID);
            }
            return nNewAID;
        }

        public override __Usual AppendItem(params __Usual[] args)
        {
            __Usual xNewItem = default(__Usual);
            __Usual nPermission = default(__Usual);
            __Usual xExtra = default(__Usual);
            bool lSuccess;
            _Menu oMenu;
            Action oAction;
            HyperLabel oHyperLabel;

            if (args != null && args.Length > 0)
            {
                xNewItem = args[0];
                if (args.Length > 1)
                {
                    nPermission = args[1];
                    if (args.Length > 2)
                    {
                        xExtra = args[2];
                    }
                }
            }

            lSuccess = false;
            // A missing permission defaults to 888. It is used only for submenus and separators.
            Default(ref nPermission, (__Usual)888);
            // The _MENU test must come before MENU, or this class's submenus would skip the
            // permission check.
            if (IsInstanceOfUsual(xNewItem, "_MENU"))
            {
                oMenu = (_Menu)__Usual.ToObject(xNewItem);
                if (oProject.User.HasPermission(oMenu.PermissionGroup, (int)nPermission))
                {
                    // The submenu is added under the caption in xExtra and then greyed by that
                    // caption, so callers enable it through EnableSubMenu.
                    lSuccess = (bool)base.AppendItem((__Usual)oMenu, xExtra);
                    this.EnableSubMenu((string)xExtra, false);
                }
                else
                {
                    // A refused submenu is destroyed, so the caller must not use it after a false
                    // result.
                    oMenu.Destroy();
                }
            }
            else if (IsInstanceOfUsual(xNewItem, "MENU"))
            {
                // Plain VO menus are appended without any permission check.
                lSuccess = (bool)base.AppendItem(xNewItem, xExtra);
            }
            else if (IsNumeric(xNewItem))
            {
                if (xNewItem == (__Usual)(-1))
                {
                    if (oProject.User.HasPermission(nPermissionGroup, (int)nPermission))
                    {
                        lSuccess = (bool)base.AppendItem((__Usual)(-1));
                    }
                }
                else
                {
                    // An id maps to the project's action by subtracting 1024; for example, 1030
                    // reads oProject.Action(6). The nPermission argument plays no part here, since
                    // the action's own values decide.
                    oAction = oProject.Action((int)(xNewItem - (__Usual)1024));
                    oHyperLabel = oAction.HyperLabel;

                    if (IsString(xExtra))
                    {
                        // A string in xExtra prefixes the caption, so "Print" with "Doc" shows as
                        // "Doc - Print".
                        oHyperLabel = new HyperLabel(new __Usual[] { oHyperLabel.NameSym, xExtra + (__Usual)" - " + oHyperLabel.Caption, oHyperLabel.Description, oHyperLabel.HelpContext });
                    }
                    if (oProject.User.HasPermission(oAction.PermissionGroup, oAction.Permission))
                    {
                        lSuccess = (bool)base.AppendItem((__Usual)oAction.AID, (__Usual)oHyperLabel);
                        // Added actions start disabled; callers such as ContextMenu.AddAID enable
                        // them.
                        this.DisableItem((__Usual)oAction.AID);
                    }
                }
            }
            else if (IsInstanceOfUsual(xNewItem, "ACTION"))
            {
                oAction = (Action)__Usual.ToObject(xNewItem);
                if (oProject.User.HasPermission(oAction.PermissionGroup, oAction.Permission))
                {
                    lSuccess = (bool)base.AppendItem((__Usual)oAction.AID, (__Usual)oAction.HyperLabel);
                    this.DisableItem((__Usual)oAction.AID);
                }
            }

            // Returns false for refused items and for items of any other type.
            return (__Usual)lSuccess;
        }

        public override unsafe __Usual InsertItem(params __Usual[] args)
        {
            __Usual xNewItem = default(__Usual);
            __Usual nPermission = default(__Usual);
            __Usual xExtra = default(__Usual);
            __Usual nBeforeId = default(__Usual);
            bool lSuccess;
            _Menu oMenu;
            Action oAction;
            List<System.IntPtr> aPszList;

            if (args != null && args.Length > 0)
            {
                xNewItem = args[0];
                if (args.Length > 1)
                {
                    nPermission = args[1];
                    if (args.Length > 2)
                    {
                        xExtra = args[2];
                        if (args.Length > 3)
                        {
                            nBeforeId = args[3];
                        }
                    }
                }
            }

            // Collects the unmanaged strings made for InsertMenu so that the finally block frees
            // them even when a step throws.
            aPszList = new List<System.IntPtr>();
            try
            {
                lSuccess = false;
                Default(ref nPermission, (__Usual)888);
                if (IsInstanceOfUsual(xNewItem, "_MENU"))
                {
                    oMenu = (_Menu)__Usual.ToObject(xNewItem);

                    if (oProject.User.HasPermission(oMenu.PermissionGroup, (int)nPermission))
                    {
                        // The submenu is linked as a child before the raw Win32 insert, which
                        // bypasses the base InsertItem.
                        oMenu.SetParent((__Usual)this);
                        this.AddChild((__Usual)oMenu);

                        // Flags 0x411 are MF_BYPOSITION, MF_POPUP and MF_GRAYED, so the submenu is
                        // inserted greyed at position nBeforeId - 1; nBeforeId 3 puts it at
                        // zero-based position 2. A refused submenu is left as it is here, and
                        // plain Menu objects fall through with false.
                        lSuccess = InsertMenu(hMenu, (uint)(nBeforeId - (__Usual)1), 0x411, (uint)(int)(System.IntPtr)oMenu.Handle(), new __Psz(Vulcan.Internal.CompilerServices.String2Psz((string)xExtra, aPszList)));
                    }
                }
                else if (IsNumeric(xNewItem))
                {
                    if (xNewItem == (__Usual)(-1))
                    {
                        if (oProject.User.HasPermission(nPermissionGroup, (int)nPermission))
                        {
                            lSuccess = (bool)base.InsertItem((__Usual)(-1), __Usual._NIL, nBeforeId);
                        }
                    }
                    else
                    {
                        // Uses the same 1024 offset as AppendItem, but without the caption prefix.
                        oAction = oProject.Action((int)(xNewItem - (__Usual)1024));
                        if (oProject.User.HasPermission(oAction.PermissionGroup, oAction.Permission))
                        {
                            lSuccess = (bool)base.InsertItem((__Usual)oAction.AID, (__Usual)oAction.HyperLabel, nBeforeId);
                            this.DisableItem((__Usual)oAction.AID);
                        }
                    }
                }
                else if (IsInstanceOfUsual(xNewItem, "ACTION"))
                {
                    oAction = (Action)__Usual.ToObject(xNewItem);
                    if (oProject.User.HasPermission(oAction.PermissionGroup, oAction.Permission))
                    {
                        lSuccess = (bool)base.InsertItem((__Usual)oAction.AID, (__Usual)oAction.HyperLabel, nBeforeId);
                        this.DisableItem((__Usual)oAction.AID);
                    }
                }
            }
            finally
            {
                Vulcan.Internal.CompilerServices.String2PszRelease(aPszList);
            }

            return (__Usual)lSuccess;
        }

        public virtual void RegisterItemByAID(int nAID)
        {
            Action oAction;

            oAction = oProject.Action(nAID - 1024);
            // Ids with no action (an empty result) are skipped without registering anything.
            if (!Empty(__Usual.op_Implicit(oAction)))
            {
                this.RegisterItem((__Usual)nAID, (__Usual)oAction.HyperLabel);
            }
        }

        public virtual unsafe void SetDefault(uint nAID)
        {
            _winMENUITEMINFO* mia;

            mia = (_winMENUITEMINFO*)MemAlloc((uint)sizeof(_winMENUITEMINFO));
            mia->cbSize = (uint)sizeof(_winMENUITEMINFO);
            // fMask 1 is MIIM_STATE, so only the state is read and written. fByPosition false
            // means nAID is a command id.
            mia->fMask = 1;
            GetMenuItemInfo(Handle(), nAID, false, mia);
            // OR-ing MFS_DEFAULT (0x1000) into the state just read keeps the item's other state
            // bits.
            mia->fState = mia->fState | 0x1000;
            mia->fMask = 1;
            SetMenuItemInfo(Handle(), nAID, false, mia);
            MemFree((void*)mia);
        }
    }
}
