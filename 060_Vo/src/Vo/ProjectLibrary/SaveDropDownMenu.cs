/*
 * Drives the drop-down of a data window's save button, which holds up to three save actions, one
 * of them the default the toolbar button stands for. The constructor creates the actions through
 * _AddSaveAction, which also registers each one with the window menu, and subscribes to session
 * change-list updates; Destroy removes that subscription. SetDefaultAction switches the default,
 * relabelling the toolbar button and marking the menu's default item. ShowAsPopup recomputes which
 * actions are enabled each time the drop-down opens, based on lEnableOnlyDefaultDropDown.
 */
namespace Vo.ProjectLibrary
{
    using System;
    using System.Runtime.InteropServices;
    using Vulcan;
    using Vulcan.Internal;

    
    [StructLayout(LayoutKind.Auto, CharSet= System.Runtime.InteropServices.CharSet.Auto)]
    public class SaveDropDownMenu : global::Vo.ProjectLibrary.ContextMenu
    {
        
        /// <summary>
        /// Stays null when the forcing preference is set, which is why the code below checks
        /// actions for being empty.
        /// </summary>
        protected global::Torvoza.Galtenix.Classes.Action oSaveNormalAction;
        
        protected global::Torvoza.Galtenix.Classes.Action oSaveChangeListAction;
        
        protected global::Torvoza.Galtenix.Classes.Action oSaveNoteAction;
        
        /// <summary>
        /// The action the toolbar button currently stands for; SetDefaultAction can also set it to
        /// null.
        /// </summary>
        protected global::Torvoza.Galtenix.Classes.Action oDefaultAction;
        
        /// <summary>
        /// The toolbar button's ID, used both as the item ID in oRegMenu and as the button to
        /// relabel.
        /// </summary>
        protected int nToolbarButtonId;
        
        protected global::Vo.ProjectLibrary._Menu oRegMenu;
        
        protected global::Vo.ProjectLibrary._DropDownToolBar oToolbarItsOn;
        
        /// <summary>
        /// When true, opening the drop-down enables only the default action and disables the
        /// others.
        /// </summary>
        protected bool lEnableOnlyDefaultDropDown;

        /// <summary>
        /// VO's Init(oProject, nPermissionGroup, oRegMenu, oToolbar, nToolbarButtonId,
        /// cForceLogPreference) as the data sheet windows create their save button's drop-down: plain
        /// save (not when the preference forces saving to a change list), save to the change list and
        /// save with a log note, each registered with the window's menu; the default is the change
        /// list save when forced, else the plain save. The menu follows the session change list
        /// (ChangeListManager) until it is destroyed.
        /// </summary>
        public SaveDropDownMenu(params __Usual[] args)
            : base(args.Length < 2 ? args : new __Usual[] { new global::Vulcan.__Array(new __Usual[0]), args[0], args[1] })
        {
            // The base constructor receives an empty item array plus the first two arguments; with
            // fewer than five arguments nothing else is set up, and the save actions and the
            // default stay unset.
            if (args.Length < 5)
            {
                return;
            }
            // oRegMenu must be assigned before the first _AddSaveAction call, which registers
            // through it.
            this.oRegMenu = (global::Vo.ProjectLibrary._Menu)__Usual.ToObject(args[2]);
            this.oToolbarItsOn = (global::Vo.ProjectLibrary._DropDownToolBar)__Usual.ToObject(args[3]);
            this.nToolbarButtonId = (int)args[4];
            // Forcing needs a sixth argument that is a string naming a preference whose value is
            // true; with exactly five arguments lForce is false and all three actions are created.
            bool lForce = args.Length > 5 && global::VulcanRTFuncs.Functions.IsString(args[5])
                && this.oProject.AppData.GetPreferenceValueAsLogic((string)args[5]);
            string cSave = global::Languages.Language.GetLang("LANG_SAVE");
            if (!lForce)
            {
                this.oSaveNormalAction = this._AddSaveAction(cSave, "BUTTONSAVE");
            }
            this.oSaveChangeListAction = this._AddSaveAction(cSave + " - " + global::Languages.Language.GetLang("LANG_CHANGE_LIST"), "BUTTONSAVECHANGELIST");
            this.oSaveNoteAction = this._AddSaveAction(cSave + " - " + global::Languages.Language.GetLang("LANG_LOG_NOTE"), "BUTTONSAVENOTE");
            // With lForce false the plain save is the default; with it true the change list save
            // takes over, since the plain save was never created.
            this.oDefaultAction = lForce ? this.oSaveChangeListAction : this.oSaveNormalAction;
            ((ChangeListManager)(object)this.oProject.ChangeListManager).SubscribeToSessionChangelistUpdates((object)this);
        }

        private global::Torvoza.Galtenix.Classes.Action _AddSaveAction(string cText, string cMethod)
        {
            // The symbol built from cMethod goes to AddItemWithCargo; registering the returned AID
            // and label with oRegMenu puts the same item into the window menu.
            global::Torvoza.Galtenix.Classes.Action oAction = this.AddItemWithCargo(cText, new __Symbol(cMethod), 3, true, __Usual._NIL);
            this.oRegMenu.RegisterItem(oAction.AID, oAction.HyperLabel);
            return oAction;
        }
        
        public virtual void _EnableDisableItem(global::Torvoza.Galtenix.Classes.Action oAction)
        {
            // An empty action, such as the plain save under forcing, is ignored.
            if (global::VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oAction)))
            {
                return;
            }
            if (this.lEnableOnlyDefaultDropDown)
            {
                // This is a reference comparison, so only the very action object held as the
                // default counts.
                if ((object) oAction == (object) this.oDefaultAction)
                {
                    this.EnableItem(oAction.AID);
                }
                else
                {
                    this.DisableItem(oAction.AID);
                }
            }
            else
            {
                this.EnableItem(oAction.AID);
            }
        }
        
        [ClipperCallingConvention(new string[] { })]
        public override __Usual Destroy(params __Usual[] args)
        {
            // With no project or no change list manager, the method returns NIL here and
            // base.Destroy is not reached.
            if (global::VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oProject)))
            {
                return __Usual._NIL;
            }
            if (global::VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oProject.ChangeListManager)))
            {
                return __Usual._NIL;
            }
            ChangeListManager oChangeListManager = (ChangeListManager) (object) this.oProject.ChangeListManager;
            // Unsubscribing before base.Destroy stops change-list updates from reaching this menu
            // once it is torn down.
            oChangeListManager.UnsubscribeToSessionChangelistUpdates((object) this);
            return base.Destroy(new __Usual[0]);
        }
        
        public virtual unsafe bool SetDefaultAction(__Symbol symAction)
        {
            global::Torvoza.Galtenix.Classes.Action oAction;
            string cCaption;
            oAction = null;
            cCaption = "";
            // A branch matches only when the symbol names that action and the action was created;
            // asking for BUTTONSAVE under forcing falls through every branch.
            if (symAction == new __Symbol("BUTTONSAVE") && !global::VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oSaveNormalAction)))
            {
                cCaption = global::Languages.Language.GetLang("LANG_SAVE");
                oAction = this.oSaveNormalAction;
            }
            else if (symAction == new __Symbol("BUTTONSAVECHANGELIST") && !global::VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oSaveChangeListAction)))
            {
                // The change list save gets the plain save caption with " (*)" added, e.g. "Save
                // (*)" when LANG_SAVE yields "Save".
                cCaption = global::Languages.Language.GetLang("LANG_SAVE") + " " + "(*)";
                oAction = this.oSaveChangeListAction;
            }
            else if (symAction == new __Symbol("BUTTONSAVENOTE") && !global::VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oSaveNoteAction)))
            {
                cCaption = global::Languages.Language.GetLang("LANG_SAVE");
                oAction = this.oSaveNoteAction;
            }
            // The default is replaced before the check, so an unmatched symbol clears it to null,
            // and GetDefaultActionSym then returns the empty symbol.
            this.oDefaultAction = oAction;
            if (global::VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oAction)))
            {
                return false;
            }
            // The toolbar button's entry is unregistered and then registered again, under a label
            // named by symAction with the new caption.
            this.oRegMenu.UnregisterItem(this.nToolbarButtonId);
            this.oRegMenu.RegisterItem(this.nToolbarButtonId, new global::Vulcan.VO.HyperLabel(symAction, cCaption));
            this.oToolbarItsOn.SetButtonText(checked((uint) this.nToolbarButtonId), cCaption);
            // With fByPos 0, SetMenuDefaultItem treats the AID as a command identifier and makes
            // that item the menu's default item.
            global::VulcanVOWin32APILibrary.Functions.SetMenuDefaultItem(this.oMenu.Handle(), checked((uint) oAction.AID), 0u);
            return true;
        }
        
        [ClipperCallingConvention(new string[] { "oOwner", "oPoint", "kButton", "kAlignment", "oNotOverlap" })]
        public override __Usual ShowAsPopup(params __Usual[] args)
        {
            __Usual oOwner = __Usual._NIL;
            __Usual oPoint = __Usual._NIL;
            __Usual kButton = __Usual._NIL;
            __Usual kAlignment = __Usual._NIL;
            __Usual oNotOverlap = __Usual._NIL;
            // Up to five positional arguments are copied; any that are missing stay NIL and are
            // passed on as NIL.
            if ((args != null) && (args.Length > 0))
            {
                oOwner = args[0];
            }
            if ((args != null) && (args.Length > 1))
            {
                oPoint = args[1];
            }
            if ((args != null) && (args.Length > 2))
            {
                kButton = args[2];
            }
            if ((args != null) && (args.Length > 3))
            {
                kAlignment = args[3];
            }
            if ((args != null) && (args.Length > 4))
            {
                oNotOverlap = args[4];
            }
            // Enabled states are recomputed on every opening, so a change to
            // lEnableOnlyDefaultDropDown or to the default takes effect the next time the menu is
            // shown.
            this._EnableDisableItem(this.oSaveNormalAction);
            this._EnableDisableItem(this.oSaveChangeListAction);
            this._EnableDisableItem(this.oSaveNoteAction);
            return base.ShowAsPopup(new __Usual[] { oOwner, oPoint, kButton, kAlignment, oNotOverlap });
        }
        
        public virtual void EnableOnlyDefaultDropDown(bool lVal)
        {
            // Only stores the flag; it takes effect on the next ShowAsPopup.
            this.lEnableOnlyDefaultDropDown = lVal;
        }
        
        [ClipperCallingConvention(new string[] { })]
        public virtual __Symbol GetDefaultActionSym(params __Usual[] args)
        {
            if (global::VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oDefaultAction)))
            {
                // With no default action this returns a symbol built from a null string rather
                // than null.
                return new __Symbol((string) null);
            }
            return (__Symbol) this.oDefaultAction.HyperLabel.NameSym;
        }
    }
}
