/*
 * Builds a split button from options, each an array of action symbol, menu text and optional
 * shorter caption. It shows a main button for one option and, when there are several, a narrow
 * drop-down button beside it whose context menu lists them all. Draw creates both controls and has
 * to run before the members that use them. With a non-empty preference key, SetDefaultAction
 * stores the chosen symbol and a later Draw restores it. The main button reports its destruction
 * back to ButtonDestroyed, which destroys the context menu.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Infrastructure.Preferences;

using Vulcan.Internal;
namespace Vo.ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class SplitButtonController
    {
        /// <summary>
        /// Option arrays: element 0 is the action symbol, element 1 the menu text and fallback
        /// caption, element 2 a caption used instead when non-empty.
        /// </summary>
        protected __Array aButtonOptions;
        /// <summary>
        /// Created by Draw only when there are two or more options and stays null otherwise, which
        /// the other members check for.
        /// </summary>
        protected PushButton oDropDownButton;
        /// <summary>
        /// Created by Draw with this controller as its notify target, so its Destroy leads to
        /// ButtonDestroyed.
        /// </summary>
        protected NotifyDestroyButton oMainButton;
        /// <summary>
        /// When empty, Draw skips reading a saved default and SetDefaultAction skips storing one.
        /// </summary>
        protected string cPreferenceKeyForSavedDefaultButton;
        // A preference key which holds the symbol
        // representing the last saved button used.
        protected Project oProject;

        /// <summary>
        /// Reached from the main button's Destroy through the BUTTONDESTROYED message; here it only
        /// clears the drop-down button's context menu.
        /// </summary>
        public virtual void ButtonDestroyed(PushButton oPB)
        {
            // Take out the a context menu on the dropdown button "manually", because otherwise we're dealing with:
            // Stack overflow error   at 82E4E9CA   > ContextMenu_Destroy(ContextMenu*) + 0x2
            // $GaltenixClasses_Project6$_final(Project*) + 0x2E6
            // Project$ProjectBase(ProjectBase*,ClientWindow*) + 0x57D
            // Project$(Project*,ClientWindow*) + 0x19

            // Unfortunately, VO project classes are still buggy.

            if (oDropDownButton != null && oDropDownButton.ContextMenu != __Usual._NIL)
            {
                VulcanRTFuncs.Functions.__InternalSend(oDropDownButton.ContextMenu, "Destroy", new __Usual[0]);
                // Resetting to NIL makes a second call, and ShowDropDownButtonMenu, skip the menu
                // that has already been destroyed.
                oDropDownButton.ContextMenu = __Usual._NIL;
            }
        }

        /// <summary>
        /// Creates the controls in the owner at the given point and size; each call makes new
        /// buttons and replaces the stored references.
        /// </summary>
        public virtual void Draw(Window oOwner, Point oPoint, Dimension oDimension)
        {
            __Array aCurrentButtonOption = null;
            __Symbol symDefaultButtonAction = default(__Symbol);
            int iReducedButtonWidth;
            int i;
            __Array aTestButton;
            double dCurrentOption;

            string cDefaultButton = "";

            ContextMenu oContextMenu;

            // Nothing is drawn without options, so SetDefaultAction and the drop-down members then
            // find the buttons empty.
            if (VulcanRTFuncs.Functions.Empty((__Usual)aButtonOptions))
            {
                global::Library.Functions.DebugOutput(new __Usual[] { "ERROR - at least one button option must be given" });
                return ;
            }
            // dCurrentOption holds the option count, not an index.
            dCurrentOption = VulcanRTFuncs.Functions.ALen(aButtonOptions);
            if (dCurrentOption == 1)
            {
                // Only one button option. Show it.
                aCurrentButtonOption = (__Array)aButtonOptions.__GetElement(0);
                // A single option takes the full width and gets no drop-down button.
                iReducedButtonWidth = oDimension.Width;
            }
            else
            {
                // Heigth is always the same. Cut 19 pixels from width to insert a dropdown button
                iReducedButtonWidth = oDimension.Width - 19;

                // Retrieve saved default button. Set default to first option as fallback.
                if (VulcanRTFuncs.Functions.Empty((__Usual)cPreferenceKeyForSavedDefaultButton) == false)
                {
                    // The stored value is the symbol's string, as written by SetDefaultAction.
                    cDefaultButton = (string)((ProjectBase)oProject).AppData.GetPreferenceValue(cPreferenceKeyForSavedDefaultButton);
                    if (VulcanRTFuncs.Functions.IsString((__Usual)cDefaultButton) == true)
                    {
                        symDefaultButtonAction = VulcanRTFuncs.Functions.String2Symbol(cDefaultButton);
                    }
                }

                // If the default button was found earlier, try to find that option
                if (VulcanRTFuncs.Functions.Empty((__Usual)symDefaultButtonAction) == false)
                {
                    // Linear search in which the first match wins; a saved symbol no longer among
                    // the options leaves aCurrentButtonOption null.
                    for (i = 1; i <= dCurrentOption; i += 1)
                    {
                        aTestButton = (__Array)aButtonOptions.__GetElement(i - 1);
                        if (aTestButton.__GetElement(0) == (__Usual)symDefaultButtonAction)
                        {
                            // Found proper default option. Use it to create the save button
                            aCurrentButtonOption = aTestButton;
                            break;
                        }
                    }
                }
                // No default button was found. Use the first option.
                if (VulcanRTFuncs.Functions.Empty((__Usual)aCurrentButtonOption) == true)
                {
                    // This fallback covers an empty key, a missing or non-string preference and an
                    // unknown saved symbol.
                    aCurrentButtonOption = (__Array)aButtonOptions.__GetElement(0);
                }
            }

            // Create the main save button
            oMainButton = new NotifyDestroyButton(oOwner, -1, oPoint, new Dimension(iReducedButtonWidth, oDimension.Height));
            // The label's name is the option's symbol, which a subclass reads back as NameSym. The
            // caption prefers element 2: an option {BUTTONSAVECHANGELIST, "Save - Change list",
            // "Save (*)"} shows "Save (*)", while one with NIL there shows element 1.
            oMainButton.HyperLabel = new HyperLabel(aCurrentButtonOption.__GetElement(0), !VulcanRTFuncs.Functions.Empty(aCurrentButtonOption.__GetElement(2)) ? aCurrentButtonOption.__GetElement(2) : aCurrentButtonOption.__GetElement(1));
            // Links the button's destruction to ButtonDestroyed here.
            oMainButton.ObjectToNotify = this;

            oMainButton.Show();

            // Only show the dropdown button if there are more than 1 options
            if (dCurrentOption > 1)
            {
                // Create a drop down button seated on the right side of the main button
                oDropDownButton = new PushButton(oOwner, -1, new Point(oPoint.X + iReducedButtonWidth, oPoint.Y), new Dimension(20, oDimension.Height));
                // Placed right after the reduced main button: with a width of 100 the main button
                // is 81 wide and the 20-wide drop-down starts at X + 81. Its name symbol matches
                // ShowDropDownButtonMenu, which pops up the menu built below.
                oDropDownButton.HyperLabel = new HyperLabel(new __Symbol("SHOWDROPDOWNBUTTONMENU"), "");
                oDropDownButton.ToolTipText = (__Usual)(Languages.Language.GetLang("LANG_MORE_OPTIONS"));
                oDropDownButton.Image = new Icon(new Resource_IDT_SPLIT_BUTTON_ARROW_DOWN(), __Usual._NIL, 16, 16);

                oDropDownButton.Show();

                // Create the context menu of dropdown button
                oContextMenu = new ContextMenu(new __Array(new __Usual[0]), __Usual.op_Implicit(oProject), 888, 888);
                // Each option becomes a menu item in option order, with element 1 as its text and
                // element 0 as its symbol.
                for (i = 1; i <= dCurrentOption; i += 1)
                {
                    oContextMenu.AddItem((string)aButtonOptions.__GetElement(new int[] { i - 1, 1 }), (__Symbol)aButtonOptions.__GetElement(new int[] { i - 1, 0 }), 888, true);
                }
                // The menu is kept only through this property, and ButtonDestroyed and
                // ShowDropDownButtonMenu reach it from here.
                oDropDownButton.ContextMenu = oContextMenu;
            }
        }

        /// <summary>
        /// Shows whichever buttons exist but leaves a disabled drop-down button hidden, so a
        /// DisableDropDownButton survives Show.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Show(params __Usual[] a)
        {
            if (VulcanRTFuncs.Functions.Empty((__Usual)oMainButton) == false)
            {
                oMainButton.Show();
            }
            if (VulcanRTFuncs.Functions.Empty((__Usual)oDropDownButton) == false)
            {
                if (global::Library.Functions.Control_IsDisabled(oDropDownButton) == false)
                {
                    oDropDownButton.Show();
                }
            }
        }

        /// <summary>
        /// Takes project, option array and preference key by position; missing trailing arguments
        /// stay NIL before the casts.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oProject", "aButtonOptions", "cSavedPreferenceKey" })]
        public SplitButtonController(params __Usual[] a)
        {
            __Usual oProject0 = default(__Usual);
            __Usual aButtonOptions0 = default(__Usual);
            __Usual cSavedPreferenceKey0 = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oProject0 = a[0];
                if (a.Length > 1)
                {
                    aButtonOptions0 = a[1];
                    if (a.Length > 2)
                    {
                        cSavedPreferenceKey0 = a[2];
                    }
                }
            }
            cPreferenceKeyForSavedDefaultButton = "";
            this.oProject = (Project)__Usual.ToObject(oProject0);
            this.aButtonOptions = (__Array)aButtonOptions0;
            this.cPreferenceKeyForSavedDefaultButton = (string)cSavedPreferenceKey0;
        }

        /// <summary>
        /// Hides the drop-down button and gives its 19 pixels back to the main button, so 81 wide
        /// becomes 100. The disabled check makes repeated calls widen it only once.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void DisableDropDownButton(params __Usual[] a)
        {
            if (VulcanRTFuncs.Functions.Empty((__Usual)oDropDownButton) || VulcanRTFuncs.Functions.Empty((__Usual)oMainButton))
            {
                global::Library.Functions.DebugOutput(new __Usual[] { "WARNING - can not disable dropdown button. Empty", oDropDownButton, oMainButton });
            }
            else if (global::Library.Functions.Control_IsDisabled(oDropDownButton) == false)
            {
                oDropDownButton.Disable();
                oDropDownButton.Hide();

                oMainButton.Size = new Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMainButton.Size), "Width") + 19, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMainButton.Size), "Height"));
            }
        }

        /// <summary>
        /// Opens the drop-down button's menu of the other actions (the keyboard's way to them); nothing
        /// while the drop-down button is missing or disabled.
        /// </summary>
        public virtual void ShowDropDownButtonMenu()
        {
            // The NIL check covers a menu already destroyed by ButtonDestroyed.
            if (!VulcanRTFuncs.Functions.Empty((__Usual)oDropDownButton) && !global::Library.Functions.Control_IsDisabled(oDropDownButton)
                && oDropDownButton.ContextMenu != __Usual._NIL)
            {
                VulcanRTFuncs.Functions.__InternalSend(oDropDownButton.ContextMenu, "ShowAsPopup", new __Usual[] { __Usual.op_Implicit(oDropDownButton) });
            }
        }

        /// <summary>
        /// Reverses DisableDropDownButton by shrinking the main button by 19 and showing the
        /// drop-down again. This happens only while the drop-down is disabled and the main button
        /// visible, so width changes stay paired with Disable.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void EnableDropDownButton(params __Usual[] a)
        {
            if (VulcanRTFuncs.Functions.Empty((__Usual)oDropDownButton) || VulcanRTFuncs.Functions.Empty((__Usual)oMainButton))
            {
                global::Library.Functions.DebugOutput(new __Usual[] { "WARNING - can not show dropdown button. Empty", oDropDownButton, oMainButton });
            }
            else if ((bool)oDropDownButton.IsEnabled() == false && (bool)oMainButton.IsVisible() == true)
            {
                oMainButton.Size = new Dimension(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMainButton.Size), "Width") - 19, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMainButton.Size), "Height"));

                oDropDownButton.Enable();
                oDropDownButton.Show();
            }
        }

        /// <summary>
        /// Expects Draw to have created the main button; the drop-down button gets the same
        /// alignment only when it exists.
        /// </summary>
        public virtual int OwnerAlignment
        {
            set
            {
                oMainButton.OwnerAlignment = (__Usual)(value);
                if (VulcanRTFuncs.Functions.Empty((__Usual)oDropDownButton) == false)
                {
                    oDropDownButton.OwnerAlignment = (__Usual)(value);
                }
            }
        }

        /// <summary>
        /// Unlike Show, this hides the drop-down button whether or not it is disabled.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Hide(params __Usual[] a)
        {
            if (VulcanRTFuncs.Functions.Empty((__Usual)oMainButton) == false)
            {
                oMainButton.Hide();
            }
            if (VulcanRTFuncs.Functions.Empty((__Usual)oDropDownButton) == false)
            {
                oDropDownButton.Hide();
            }
        }

        /// <summary>
        /// Switches the main button to the option with the given symbol and, with a preference key,
        /// saves the symbol as a string for Draw to restore. It returns false before Draw, with no
        /// options, or when no option matches, leaving the label unchanged.
        /// </summary>
        public virtual bool SetDefaultAction(__Symbol symDefaultButtonAction)
        {
            double i;
            double dCount;

            dCount = VulcanRTFuncs.Functions.ALen(aButtonOptions);
            if (dCount < 1 || VulcanRTFuncs.Functions.Empty((__Usual)oMainButton))
            {
                // No default buttons are given!
                return false;
            }
            // Find the proper button option array. Compare if the current symbol is the same as parameter symbol
            for (i = 1; i <= dCount; i += 1)
            {
                // Compares element 0 of each option; with duplicate symbols the first one wins.
                if (aButtonOptions.__GetElement(new int[] { (int)i - 1, 0 }) == (__Usual)symDefaultButtonAction)
                {
                    // Same caption rule as Draw: element 2 when non-empty, else element 1.
                    oMainButton.HyperLabel = new HyperLabel(new __Usual[] { symDefaultButtonAction, !VulcanRTFuncs.Functions.Empty(aButtonOptions.__GetElement(new int[] { (int)i - 1, 2 })) ? aButtonOptions.__GetElement(new int[] { (int)i - 1, 2 }) : aButtonOptions.__GetElement(new int[] { (int)i - 1, 1 }) });

                    // Save button choice for next time we open this form
                    if (VulcanRTFuncs.Functions.Empty((__Usual)cPreferenceKeyForSavedDefaultButton) == false)
                    {
                        ((ProjectBase)oProject).AppData.SetUserProjectPreferenceValue(cPreferenceKeyForSavedDefaultButton, (object)VulcanRTFuncs.Functions.AsString((__Usual)(symDefaultButtonAction)));
                    }

                    // Button action found
                    return true;
                }
            }

            // Symbol not found
            return false;
        }
    }
}
