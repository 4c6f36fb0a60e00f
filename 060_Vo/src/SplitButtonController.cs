/*
 * Builds and runs a split button: a main NotifyDestroyButton shows the current default action and,
 * when two or more options are given, a narrow drop-down button sits beside it with a context menu
 * listing every option. Draw creates the buttons, and the other methods act on whatever Draw left
 * in the fields. The chosen default can be restored from and saved to a project preference. The
 * main button is told to notify this controller when it is destroyed, so ButtonDestroyed can
 * destroy the drop-down's context menu.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public class SplitButtonController
{
    protected Torvoza.Galtenix.Classes.Project oProject;
    /// <summary>
    /// Each element is an option array: index 0 holds the action symbol, index 1 the text shown in
    /// the drop-down menu, and index 2 an optional main-button caption that replaces index 1 when
    /// non-empty.
    /// </summary>
    protected __Array aButtonOptions;
    /// <summary>
    /// Draw creates this only when there are two or more options; with a single option it stays
    /// null.
    /// </summary>
    protected PushButton oDropDownButton;
    protected NotifyDestroyButton oMainButton;
    /// <summary>
    /// When empty, the default option is neither read from nor saved to the project preferences.
    /// </summary>
    protected string cPreferenceKeyForSavedDefaultButton;

    /// <summary>
    /// Reached through the main button's BUTTONDESTROYED message. The menu reference is cleared
    /// after Destroy, so a repeated call finds no menu and does nothing.
    /// </summary>
    public virtual void ButtonDestroyed(PushButton oPB)
    {
        if (oDropDownButton != null && oDropDownButton.ContextMenu != __Usual.op_Implicit((object)null))
        {
            VulcanRTFuncs.Functions.__InternalSend(oDropDownButton.ContextMenu, "Destroy", new __Usual[0]);
            oDropDownButton.ContextMenu = __Usual.op_Implicit((object)null);
        }
    }

    public virtual int OwnerAlignment
    {
        set
        {
            // Draw must have run first, because oMainButton is used here without a check, unlike
            // the drop-down button below.
            oMainButton.OwnerAlignment = (__Usual)value;

            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oDropDownButton)))
            {
                oDropDownButton.OwnerAlignment = (__Usual)value;
            }
        }
    }

    /// <summary>
    /// Finds the option whose symbol matches, relabels the main button with it and stores it as the
    /// preference. Returns false when there are no options, no main button, or no match.
    /// </summary>
    public virtual bool SetDefaultAction(__Symbol symDefaultButtonAction)
    {
        uint iCounter;
        uint iCountItems = VulcanRTFuncs.Functions.ALen(aButtonOptions);

        if (iCountItems < 1 || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oMainButton)))
        {
            return false;
        }

        for (iCounter = 1; iCounter <= iCountItems; iCounter++)
        {
            // The loop counts from 1 while __GetElement takes 0-based indices, so counter 1 reads
            // option 0.
            int iIndex = (int)iCounter - 1;
            // With options [#A, "Save", ""] and [#B, "Note", "Save note"], passing #B matches at
            // index 1 and the caption becomes "Save note".
            if (aButtonOptions.__GetElement(new int[] { iIndex, 0 }) == (__Usual)symDefaultButtonAction)
            {
                __Usual uCaption = VulcanRTFuncs.Functions.Empty(aButtonOptions.__GetElement(new int[] { iIndex, 2 }))
                    ? aButtonOptions.__GetElement(new int[] { iIndex, 1 })
                    : aButtonOptions.__GetElement(new int[] { iIndex, 2 });
                oMainButton.HyperLabel = __Usual.op_Implicit((object)new HyperLabel((__Usual)symDefaultButtonAction, uCaption));

                if (!VulcanRTFuncs.Functions.Empty((__Usual)cPreferenceKeyForSavedDefaultButton))
                {
                    oProject.AppData.SetPreferenceValue(cPreferenceKeyForSavedDefaultButton, VulcanRTFuncs.Functions.AsString((__Usual)symDefaultButtonAction));
                }
                return true;
            }
        }
        return false;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void DisableDropDownButton(params __Usual[] uParams)
    {
        // The drop-down is hidden and the main button widened by 19 to fill its space. This
        // happens only when the drop-down is not already disabled, so repeated calls do not keep
        // widening it: a width of 101 becomes 120 once.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oDropDownButton)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oMainButton)))
        {
            Library.Functions.DebugOutput((__Usual)"WARNING - can not disable dropdown button. Empty", __Usual.op_Implicit((object)oDropDownButton), __Usual.op_Implicit((object)oMainButton));
        }
        else if (!Library.Functions.Control_IsDisabled(oDropDownButton))
        {
            oDropDownButton.Disable();
            oDropDownButton.Hide();
            oMainButton.Size = __Usual.op_Implicit((object)new Dimension(
                VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMainButton.Size), "Width") + (__Usual)19,
                VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMainButton.Size), "Height")));
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Show(params __Usual[] uParams)
    {
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oMainButton)))
        {
            oMainButton.Show();
        }

        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oDropDownButton)))
        {
            // A drop-down disabled through DisableDropDownButton stays hidden even when the
            // controller is shown.
            if (!Library.Functions.Control_IsDisabled(oDropDownButton))
            {
                oDropDownButton.Show();
            }
        }
    }

    public virtual void Draw(Window oOwner, Point oPoint, Dimension oDimension)
    {
        __Array arInnerArray = null;
        __Array arGivenButton;
        __Symbol symLastButton = default(__Symbol);
        int iMainWidth;
        uint iGivenButton;
        uint iCountItems;
        ContextMenu oCM;
        string cPreference = "";

        // An empty option array leaves both buttons unset.
        if (VulcanRTFuncs.Functions.Empty((__Usual)aButtonOptions))
        {
            Library.Functions.DebugOutput((__Usual)"ERROR - at least one button option must be given");
            return;
        }

        // only one button option given?
        iCountItems = VulcanRTFuncs.Functions.ALen(aButtonOptions);
        if (iCountItems == 1)
        {
            arInnerArray = (__Array)aButtonOptions.__GetElement(0);
            // With a single option the main button takes the full width and no drop-down is made.
            iMainWidth = oDimension.Width;
        }
        else
        {
            // 19 pixels are kept for the drop-down: a total width of 120 gives a main button 101
            // wide.
            iMainWidth = oDimension.Width - 19;

            if (!VulcanRTFuncs.Functions.Empty((__Usual)cPreferenceKeyForSavedDefaultButton))
            {
                cPreference = oProject.AppData.GetPreferenceValue(cPreferenceKeyForSavedDefaultButton);
                // Only a string preference is turned into a symbol. Otherwise symLastButton stays
                // empty and the search below is skipped.
                if (VulcanRTFuncs.Functions.IsString((__Usual)cPreference))
                {
                    symLastButton = VulcanRTFuncs.Functions.String2Symbol(cPreference);
                }
            }

            if (!VulcanRTFuncs.Functions.Empty((__Usual)symLastButton))
            {
                // With options #SAVE and #NOTE and a saved preference "NOTE", this picks the #NOTE
                // option.
                for (iGivenButton = 1; iGivenButton <= iCountItems; iGivenButton++)
                {
                    arGivenButton = (__Array)aButtonOptions.__GetElement((int)iGivenButton - 1);
                    if (arGivenButton.__GetElement(0) == (__Usual)symLastButton)
                    {
                        arInnerArray = arGivenButton;
                        break;
                    }
                }
            }

            // Falls back to the first option when there is no preference or the saved symbol
            // matches no option.
            if (VulcanRTFuncs.Functions.Empty((__Usual)arInnerArray))
            {
                arInnerArray = (__Array)aButtonOptions.__GetElement(0);   // default
            }
        }

        oMainButton = new NotifyDestroyButton(
            __Usual.op_Implicit((object)oOwner),
            (__Usual)(-1),
            __Usual.op_Implicit((object)oPoint),
            __Usual.op_Implicit((object)new Dimension((__Usual)iMainWidth, (__Usual)oDimension.Height)));
        // Same caption rule as SetDefaultAction: index 2 when non-empty, otherwise index 1.
        __Usual uCaption = VulcanRTFuncs.Functions.Empty(arInnerArray.__GetElement(2)) ? arInnerArray.__GetElement(1) : arInnerArray.__GetElement(2);
        oMainButton.HyperLabel = __Usual.op_Implicit((object)new HyperLabel(arInnerArray.__GetElement(0), uCaption));
        // Makes the main button's Destroy call ButtonDestroyed on this controller.
        oMainButton.ObjectToNotify = this;
        oMainButton.Show();

        if (iCountItems > 1)   // more items given?
        {
            // The 20-pixel drop-down starts at the main button's right edge: with X = 10 and main
            // width 101 it is placed at X = 111.
            oDropDownButton = new PushButton(
                __Usual.op_Implicit((object)oOwner),
                (__Usual)(-1),
                __Usual.op_Implicit((object)new Point((__Usual)(oPoint.X + iMainWidth), (__Usual)oPoint.Y)),
                __Usual.op_Implicit((object)new Dimension((__Usual)20, (__Usual)oDimension.Height)));
            oDropDownButton.HyperLabel = __Usual.op_Implicit((object)new HyperLabel((__Usual)new __Symbol("SHOWDROPDOWNBUTTONMENU"), (__Usual)""));
            oDropDownButton.ToolTipText = (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_MORE_OPTIONS");
            oDropDownButton.Image = __Usual.op_Implicit((object)new Icon(
                __Usual.op_Implicit((object)new Resource_IDT_SPLIT_BUTTON_ARROW_DOWN()),
                __Usual._NIL,
                (__Usual)16,
                (__Usual)16));
            oDropDownButton.Show();

            //
            // CONTEXTMENU
            //
            oCM = new ContextMenu((__Usual)new __Array(new __Usual[0]), __Usual.op_Implicit((object)oProject), (__Usual)888, (__Usual)888);

            // Every option goes into the menu, the current default included, with its index 1 text
            // and index 0 symbol.
            for (iGivenButton = 1; iGivenButton <= iCountItems; iGivenButton++)
            {
                int iIndex = (int)iGivenButton - 1;
                oCM.AddItem((string)aButtonOptions.__GetElement(new int[] { iIndex, 1 }), (__Symbol)aButtonOptions.__GetElement(new int[] { iIndex, 0 }), 888, true);
            }

            oDropDownButton.ContextMenu = __Usual.op_Implicit((object)oCM);
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void EnableDropDownButton(params __Usual[] uParams)
    {
        // This reverses DisableDropDownButton by shrinking the main button by 19 and re-enabling
        // the drop-down. It runs only when the drop-down is disabled and the main button is
        // visible. Otherwise nothing changes, and a later call is needed.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oDropDownButton)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oMainButton)))
        {
            Library.Functions.DebugOutput((__Usual)"WARNING - can not show dropdown button. Empty", __Usual.op_Implicit((object)oDropDownButton), __Usual.op_Implicit((object)oMainButton));
        }
        else if (!(bool)oDropDownButton.IsEnabled())
        {
            if ((bool)oMainButton.IsVisible())  // enable only if it is visible
            {
                oMainButton.Size = __Usual.op_Implicit((object)new Dimension(
                    VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMainButton.Size), "Width") - (__Usual)19,
                    VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMainButton.Size), "Height")));

                oDropDownButton.Enable();
                oDropDownButton.Show();
            }
        }
    }

    /// Constructor
    [ClipperCallingConvention(new string[] { "oProject", "aButtonOptions", "cSavedPreferenceKey" })]
    public SplitButtonController(params __Usual[] args)
    {
        // Arguments are positional (project, option array, preference key); any not passed stays a
        // default usual.
        __Usual uProject = (args != null && args.Length > 0) ? args[0] : default(__Usual);
        __Usual uButtonOptions = (args != null && args.Length > 1) ? args[1] : default(__Usual);
        __Usual uSavedPreferenceKey = (args != null && args.Length > 2) ? args[2] : default(__Usual);

        cPreferenceKeyForSavedDefaultButton = "";
        oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(uProject);
        aButtonOptions = (__Array)uButtonOptions;
        cPreferenceKeyForSavedDefaultButton = (string)uSavedPreferenceKey;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Hide(params __Usual[] uParams)
    {
        // Each button is hidden only if it exists, so this can be called before Draw or with a
        // single option.
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oMainButton)))
        {
            oMainButton.Hide();
        }

        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oDropDownButton)))
        {
            oDropDownButton.Hide();
        }
    }
}

public class SaveButtonsController
{
    public SaveButtonsController()
    {
    }
}
