/*
 * Flat window for a standard room's finishes, whose field data manager is fixed at construction.
 * Load sets the room, button properties, caption, info panel, read-only state and owner-menu items
 * from the user's finishes rights. Save shows a progress dialog, saves through the base class,
 * then reloads so the window shows the saved state.
 */
using System;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

/// <summary>
/// The StandardRoomSurfaceFlatWindow class.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class StandardRoomSurfaceFlatWindow : SurfaceTreatmentFlatWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject): the standard room's finishes are loaded through their field data manager (Load
	/// sets only the room).
	/// </summary>
	public StandardRoomSurfaceFlatWindow(params Vulcan.__Usual[] args) : base(args)
	{
		oFieldDataManager = new StdRoomSurfaceTreatmentFieldDataManager(oProject);
	}

    public override Boolean Load(DBItem oItem, Boolean lSavingFirst)
    {
        oRoom = (AbstractRoom)oItem;

        // Rights below 3 allow editing; 3 or more draw no remove or add buttons and make the
        // window read-only after the load.
        if ((int)oProject.User.RoomSurfaceTreatmentRights < 3)
        {
            oProperties.lDrawRemoveButton = true;
            oProperties.lDrawSubAddDynamicFieldButton = true;
        }
        else
        {
            oProperties.lDrawRemoveButton = false;
            oProperties.lDrawSubAddDynamicFieldButton = false;
        };

        if (!base.Load(oItem, lSavingFirst)) { return false; };
        // A load that leaves no room returns false before the caption and info are set.
        if (Functions.Empty(__Usual.op_Implicit(oRoom))) { return false; };
        Caption = Language.GetLang("LANG_ROOM_SURFACE_TREATMENT") + " - " + oRoom.RoomFunctionNumber;
        UpdateInfo(oRoom);
        

        if ((int)oProject.User.RoomSurfaceTreatmentRights < 3)
        {
            SetReadOnly(false);
            oOwnerMenu.EnableItem(1172);
            oOwnerMenu.EnableItem(1295);
        }
        else
        {
            SetReadOnly(true);
            oOwnerMenu.DisableItem(1172);
            oOwnerMenu.DisableItem(1295);
        }
        ;

        return true;
    }

    [ClipperCallingConvention(new string[] { })]
    public override Boolean Save(params __Usual[] a)
    {
        ProgressDialog oPD = new ProgressDialog(__Usual.op_Implicit(this), 300, 100);
        oPD.AppendProgress(Language.GetLang("LANG_WAIT_WHILE_UPDATETIN_STD_RST"));
        oPD.Pointer = new Pointer(5);
        oPD.Show(3);
        VulcanVOGUIClasses.Functions.ApplicationExec(1);

        // The progress dialog is ended on both paths, failure included, before returning.
        if (!base.Save()) { oPD.EndDialog(0); return false; };
        // The change data is read again before the reload, whose UpdateInfo shows the change
        // fields.
        oRoom.GetLastChangedRoomSurfaceTreatment();
        // Reloads so the window shows the saved state; the reload result is not checked.
        Load(oRoom, false);

        oPD.EndDialog(0);

        return true;
    }
}
