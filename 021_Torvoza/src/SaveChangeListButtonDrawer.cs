/*
 * Places a Close push button and a change-list save split button near the top right of an owner
 * window. Both positions are computed once from the canvas width at construction. Which save
 * options the controller gets depends on the user's equipment rights. Callers then use
 * SaveButtonController and the hide and show methods to toggle the buttons.
 */
using System.Runtime.InteropServices;
using Vo.ProjectLibrary;
using Vulcan;
using static VulcanRTFuncs.Functions;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using VulcanVOWin32APILibrary;
using static VulcanVOWin32APILibrary.Constants;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Domain;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SaveChangeListButtonDrawer
{

    protected SaveChangeListSplitButtonController oSaveButtonController;
    protected PushButton oCloseButton;

    public SaveChangeListButtonDrawer(Window oOwner, Project oProject)
    {
        // The x position is computed from the current canvas width: with a width of 800 the Close
        // button starts at x 680 and the save button at 560. OwnerAlignment then governs how they
        // follow later resizes.
        this.oCloseButton = new PushButton(new __Usual[]
        {
            oOwner,
            -1,
            new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oOwner.CanvasArea), "Width") - 120, 9),
            new Dimension(100, 20)
        });
        // The ENDWINDOW symbol is the action the button's hyper label names; the caption is the
        // localized close text.
        this.oCloseButton.HyperLabel = new HyperLabel(new __Usual[]
        {
            new __Symbol("ENDWINDOW"),
            __Usual.op_Implicit(Languages.Language.GetLang("LANG_CLOSE"))
        });
        this.oCloseButton.OwnerAlignment = 20608;
        this.oCloseButton.Show(new __Usual[0]);
        // The chained assignments start all three flags as false. Only users whose EquipmentRights
        // is FullAccess get ignoreReports and hasFullAccess set, with forceLogToChangeList taken
        // from the force-log-to-change-list-equipment preference.
        bool ignoreReports = false;
        bool hasFullAccess = ignoreReports;
        bool forceLogToChangeList = hasFullAccess;
        if (oProject.User.EquipmentRights == PermissionLevel.FullAccess)
        {
            ignoreReports = true;
            hasFullAccess = true;
            forceLogToChangeList = oProject.AppData.GetPreferenceValueAsLogic("force-log-to-change-list-equipment");
        }
        // The string argument is passed as given, next to the three flags in the order forceLog,
        // fullAccess, ignoreReports.
        this.oSaveButtonController = new SaveChangeListSplitButtonController(new __Usual[]
        {
            __Usual.op_Implicit(oProject),
            "LastSaveUsingChangeListArticleQuantity",
            forceLogToChangeList,
            hasFullAccess,
            ignoreReports
        });
        this.oSaveButtonController.Draw(oOwner, new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oOwner.CanvasArea), "Width") - 240, 15), new Dimension(100, 20));
        this.oSaveButtonController.OwnerAlignment = 16512;
    }

    public virtual SaveChangeListSplitButtonController SaveButtonController
    {
        get
        {
            return this.oSaveButtonController;
        }
    }

    public virtual void HideSaveButton()
    {
        ((SplitButtonController)oSaveButtonController).Hide(new __Usual[0]);
    }

    public virtual void HideCloseButton()
    {
        ((Control)oCloseButton).Hide(new __Usual[0]);
    }

    public virtual void ShowSaveButton()
    {
        ((SplitButtonController)oSaveButtonController).Show(new __Usual[0]);
    }
}
