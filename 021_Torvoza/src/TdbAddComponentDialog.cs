/*
 * Dialog that adds components to a system and has two views. In the type view several component
 * classifications can be picked, and the list shows the system's suggestions. In the standard view
 * one standard component of a single chosen type is picked. NextPrev flips between the views and
 * stores the chosen classification, and DoSearch and DoShowSuggestions route to the matching base
 * helper by the view flag. Notify keeps the Next/Previous and OK buttons in step with the
 * selection count and is sent again after each switch and search. Ok replaces aSelected with the
 * components actually created and added.
 */
using System.Windows;
using Microsoft.VisualBasic;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;

using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Midafen;

using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbAddComponentDialog : TdbAbstractChooseTypeAndStandardCompDialog
{
    /// <summary>
    /// VO's Init(oOwner, oProject, oSystem) as TdbViewWindow._AddComponent makes it: the base's search and
    /// list, opening in the type view (several types can be chosen, the system's suggestions listed), the
    /// Next/Previous button that switches to the chosen type's standard components and back, and the OK
    /// button Notify enables while something is chosen.
    /// </summary>
    public TdbAddComponentDialog(params __Usual[] args) : base(args)
    {
        oNextPrevPB = new PushButton(this, 102, new Vulcan.VO.Point(5, 9), new Vulcan.VO.Dimension(200, 20), "", 65536);
        oNextPrevPB.HyperLabel = new HyperLabel(new __Symbol("NEXTPREV"), Languages.Language.GetLang("LANG_CHOOSE_STANDARD_COMPONENT"));
        // A second reference to the base's oOKButton (the names differ only in case), used by
        // Notify.
        oOkButton = oOKButton;
        UseMultipleSelect = true;
        // Sets the starting button states from the list's current selection count.
        Notify(new __Symbol("NO_ITEMS_SELECTED"), oListWin.SelectedCount);
    }

    /// <summary>
    /// true for the type view, false for the standard view; most methods here branch on it.
    /// </summary>
    protected bool lChooseTypeView = true;
    protected PushButton oNextPrevPB;
    protected PushButton oOkButton;
    /// <summary>
    /// Classification chosen when switching to the standard view. Ok builds the component from it
    /// there, and switching back clears it.
    /// </summary>
    protected TdbComponentClassificationRecord oSelectedClassification;
    [ClipperCallingConvention(new string[] { })]
    public override __Array DoSearch(params __Usual[] args)
    {
        __Array RetVal;
        if (lChooseTypeView)
        {
            RetVal = _SearchComponentTypes();
        }
        else
        {
            RetVal = _SearchStandardComponents();
        }
        return RetVal;
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Array DoShowSuggestions(params __Usual[] args)
    {
        __Array RetVal;
        if (lChooseTypeView)
        {
            RetVal = _GetSuggestionsFromSystem();
        }
        else
        {
            RetVal = _GetStandardComponentsForComponentType();
        }
        return RetVal;
    }

    [ClipperCallingConvention(new string[] { "sEvent", "xExtra" })]
    public override __Usual Notify(params __Usual[] args)
    {
        __Usual RetVal;
        __Usual sEvent = default;
        __Usual xExtra = default;
        if (args != null && args.Length > 0)
        {
            sEvent = args[0];
            if (args.Length > 1)
            {
                xExtra = args[1];
            }
        }

        if (sEvent == (__Usual)new __Symbol("NO_ITEMS_SELECTED"))
        {
            // Next/Previous is always enabled in the standard view, but in the type view only with
            // exactly one row selected. Two selected types give Next disabled and OK enabled; no
            // selection disables both.
            if (((xExtra == 1) || !lChooseTypeView))
            {
                oNextPrevPB.Enable();
            }
            else
            {
                oNextPrevPB.Disable();
            }
            if (xExtra != 0)
            {
                oOkButton.Enable();
            }
            else
            {
                oOkButton.Disable();
            }
        }
        RetVal = __Usual._NIL;
        return RetVal;
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Ok(params __Usual[] args)
    {
        // If lOkSuccess is false after base.Ok, the result is emptied. An empty system or factory
        // also empties it, with a debug message.
        base.Ok();
        if (!(lOkSuccess))
        {
            aSelected = new __Array();
        }
        else if (Functions.Empty(Vulcan.__Usual.op_Implicit(oSystem)))
        {
            Library.Functions.DebugOutput((__Usual)"ERROR: empty system - not adding component");
            aSelected = new __Array();
        }
        else
        {
            TdbSystemLevelItemFactory oFactory;
            // A missing factory ends with an empty result and no component added.
            oFactory = (TdbSystemLevelItemFactory)(oSystem.Factory);
            if (Functions.Empty(__Usual.op_Implicit(oFactory)))
            {
                Library.Functions.DebugOutput((__Usual)"ERROR: Empty factory - unable to add component");
                aSelected = new __Array();
            }
            else
            {
                uint i;
                uint nLen;
                nLen = Functions.ALen(aSelected);
                TdbStandardComponent oStdComp;
                TdbComponentClassificationRecord oClass;
                __Array aVal = new __Array();
                TdbComponent oComp;
                if (lChooseTypeView)
                {
                    // aSelected is read 1-based through i - 1. Each selected classification yields
                    // one component named by its NameSuggestion, and any component that comes back
                    // empty is skipped.
                    for (i = 1; (i <= nLen); i = checked(i + 1))
                    {
                        oClass = (TdbComponentClassificationRecord)__Usual.ToObject(aSelected[checked((int)i - 1)]);
                        oComp = oFactory.CreateChildComponent(oSystem, oProject, oClass, oClass.NameSuggestion);
                        if (!(Functions.Empty(__Usual.op_Implicit(oComp))))
                        {
                            ((TdbAbstractSystem)oSystem).AddComponent(oComp);
                            Functions.AAdd(aVal, __Usual.op_Implicit(oComp));
                        }
                    }
                }
                else // choose 1 std. comp from stdComp listwin
                {
                    // The type comes from the classification NextPrev stored, not from the list,
                    // which now shows standard components.
                    oClass = oSelectedClassification;
                    oComp = oFactory.CreateChildComponent(oSystem, oProject, oClass, oClass.NameSuggestion);
                    if (!(Functions.Empty(__Usual.op_Implicit(oComp))))
                    {
                        ((TdbAbstractSystem)oSystem).AddComponent(oComp);
                        // With no standard component selected, the component is still added; it is
                        // just not made standard.
                        if (!(Functions.Empty((__Usual)aSelected)))
                        {
                            oStdComp = (TdbStandardComponent)__Usual.ToObject(aSelected[0]);
                            oComp.MakeStandard(oStdComp, true);
                        }
                        Functions.AAdd(aVal, __Usual.op_Implicit(oComp));
                    }
                }
                aSelected = aVal;
            }
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void NextPrev(params __Usual[] args)
    {
        if (lChooseTypeView)
        {
            lChooseTypeView = false;
            oTopHeader.TextValue = Languages.Language.GetLang("LANG_CHOOSE_STANDARD_COMPONENT");
            oSubHeader.TextValue = Languages.Language.GetLang("LANG_CHOOSE_STANDARD_COMPONENT_DESC");
            oNextPrevPB.TextValue = Languages.Language.GetLang("LANG_PREVIOUS");
            oSelectedClassification = (TdbComponentClassificationRecord)oListWin.GetSelectedDBRecord();
            // Without a selected classification, the recursive call takes the else branch. It
            // restores the type view's texts and state, re-shows suggestions and notifies, and
            // then this call returns.
            if (Functions.Empty(__Usual.op_Implicit(oSelectedClassification)))
            {
                NextPrev();
                return;
            }
            // The chosen classification becomes the component type for the standard view, where
            // only one row may be selected.
            this.cComponentType = oSelectedClassification.Classification;
            this.UseMultipleSelect = false;
        }
        else
        {
            lChooseTypeView = true;
            oTopHeader.TextValue = Languages.Language.GetLang("LANG_CHOOSE_COMPONENT_TYPE");
            oSubHeader.TextValue = Languages.Language.GetLang("LANG_CHOOSE_TDB_COMPONENT_DESC");
            oNextPrevPB.TextValue = Languages.Language.GetLang("LANG_CHOOSE_STANDARD_COMPONENT");
            this.cComponentType = "";
            this.UseMultipleSelect = true;
            this.oSelectedClassification = null;
        }
        // The list is refilled for the new view and the buttons are reset from its selection
        // count.
        this.ShowSuggestions();
        Notify(new __Symbol("NO_ITEMS_SELECTED"), oListWin.SelectedCount);
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Search(params __Usual[] args)
    {
        // Next/Previous stays disabled while the base search runs; the Notify after it re-enables
        // the buttons from the new selection count.
        oNextPrevPB.Disable();
        base.Search();
        Notify(new __Symbol("NO_ITEMS_SELECTED"), ((Vulcan.VO.ListView)(oListWin.ListView)).SelectedCount);
    }

}
