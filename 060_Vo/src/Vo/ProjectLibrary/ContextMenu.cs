/*
 * Builds a popup whose items live in an inner _Menu (oMenu) rather than in the object itself, so
 * every item goes through that inner menu's permission-checked AppendItem. Action ids are appended
 * by id and then enabled. New text items get a fresh Action from the shared id counter, with
 * nGroupPermission as their group. The ...Register variants also register the item's HyperLabel in
 * a second menu. The constructor must set oProject and oMenu before any item is added, and Destroy
 * tears down the inner menu before the object itself.
 */
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using static VulcanRTFuncs.Functions;
using Action = Torvoza.Galtenix.Classes.Action;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// The ContextMenu class.
    /// </summary>
    public class ContextMenu : _Menu
    {
    	/// <summary>
    	/// VO's Init(aAIDs, oProject, nPermissionGroup [, nGroupPermission]) as the program creates its
    	/// context and drop-down menus: the items go to one inner menu (oMenu), the popup that the
    	/// control shows (the Menu property). aAIDs is either the action ids to list (each appended and enabled) or a
    	/// ready menu that becomes the inner menu (_DropDownToolBar's print menu). Items added later
    	/// (AddItem...) carry nGroupPermission, 888 when not given. Without arguments (a subclass
    	/// that sets itself up) nothing is made.
    	/// </summary>
    	public ContextMenu(params Vulcan.__Usual[] args) : base(args)
    	{
    	    // With fewer than two arguments only the base constructor has run and oMenu stays
    	    // null, so the Add... methods need a subclass that sets it.
    	    if (args == null || args.Length < 2)
    	    {
    	        return;
    	    }
    	    oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[1]);
    	    // An absent or empty third argument falls back to 888, and the fourth does the same
    	    // for nGroupPermission.
    	    nPermissionGroup = args.Length > 2 && !Empty(args[2]) ? (int)args[2] : 888;
    	    nGroupPermission = args.Length > 3 && !Empty(args[3]) ? (int)args[3] : 888;
    	    // A ready _Menu is used as it is, and no ids are added to it.
    	    if (IsInstanceOfUsual(args[0], "_MENU"))
    	    {
    	        oMenu = (_Menu)__Usual.ToObject(args[0]);
    	    }
    	    else
    	    {
    	        oMenu = new _Menu(oProject, nPermissionGroup);
    	        // Anything other than an array gives an empty list, so the inner menu is created
    	        // with no items.
    	        __Array aAIDs = IsArray(args[0]) ? (__Array)args[0] : new __Array(new __Usual[0]);
    	        for (int i = 0; i < (int)ALen(aAIDs); i++)
    	        {
    	            // This relies on oMenu and oProject being set above, because AddAID appends
    	            // through oMenu's permission check.
    	            AddAID((int)aAIDs.__GetElement(i));
    	        }
    	    }
    	}
        protected _Menu oMenu;
        protected int nGroupPermission;

        public virtual _Menu Menu
        {
            get
            {
                return oMenu;
            }
        }

        public virtual void AddSeperator()
        {
            // -1 takes _Menu.AppendItem's separator path, which is checked against the inner
            // menu's permission group with the default permission 888.
            oMenu.AppendItem((__Usual)(-1));
        }

        public virtual void AddAID(int nAID)
        {
            oMenu.AppendItem((__Usual)nAID);
            // Enabling must follow the append, because _Menu.AppendItem disables every action it
            // adds.
            oMenu.EnableItem((__Usual)nAID);
        }

        public virtual void AddAIDAndRegister(int nAID, _Menu oMenuToRegister)
        {
            this.AddAID(nAID);

            // The other menu looks the id up again in RegisterItemByAID, using id minus 1024.
            oMenuToRegister.RegisterItemByAID(nAID);
        }

        public virtual int AddItem(string cMenuText, __Symbol sMethod, int nPermission, bool lEnableItem)
        {
            Action oAction;
            int nAID;

            oAction = this.AddItemWithCargo(cMenuText, sMethod, nPermission, lEnableItem, __Usual._NIL);

            nAID = oAction.AID;

            return nAID;
        }

        public virtual int AddItemAndRegister(string cMenuText, __Symbol sMethod, int nPermission, bool lEnableItem, _Menu oMenuToRegister)
        {
            Action oAction;
            int nAID;

            oAction = this.AddItemWithCargo(cMenuText, sMethod, nPermission, lEnableItem, __Usual._NIL);

            nAID = oAction.AID;

            oMenuToRegister.RegisterItem((__Usual)oAction.AID, (__Usual)oAction.HyperLabel);

            return nAID;
        }

        public virtual Action AddItemWithCargo(string cMenuText, __Symbol sMethod, int nPermission, bool lEnableItem, __Usual uCargo)
        {
            Action oAction;
            HyperLabel oHyperLabel;
            HyperLabelWithCargo oHyperLabelWithCargo;
            int nNewAID;

            // The new id comes from the global counter through _Menu._NextMenuId.
            nNewAID = _NextMenuId;
            // With cargo, the label is a HyperLabelWithCargo that carries it. In both cases the
            // method symbol is the label name, and the text serves as caption, description and
            // help context.
            if (Empty(uCargo))
            {
                oHyperLabel = new HyperLabel(new __Usual[] { (__Usual)sMethod, (__Usual)cMenuText, (__Usual)cMenuText, (__Usual)cMenuText });
            }
            else
            {
                oHyperLabelWithCargo = new HyperLabelWithCargo(new __Usual[] { (__Usual)sMethod, (__Usual)cMenuText, (__Usual)cMenuText, (__Usual)cMenuText });
                oHyperLabelWithCargo.Cargo = uCargo;
                oHyperLabel = oHyperLabelWithCargo;
            }


            oAction = new Action(new __Usual[] { (__Usual)nNewAID, (__Usual)133, (__Usual)0, (__Usual)"", (__Usual)nPermission, (__Usual)nGroupPermission, (__Usual)oHyperLabel });

            // The append checks the user's right to nPermission in nGroupPermission and disables
            // the item. The Action is returned whether or not the check let it into the menu.
            oMenu.AppendItem(__Usual.op_Implicit(oAction));
            if (lEnableItem)
            {
                oMenu.EnableItem((__Usual)nNewAID);
            }
            return oAction;
        }

        public override __Usual Destroy(params __Usual[] args)
        {
            if (oMenu != null)
            {
                oMenu.Destroy();
                // Nulling keeps a second Destroy from touching the inner menu again.
                oMenu = null;
            }

            return base.Destroy();
        }
    }
}
