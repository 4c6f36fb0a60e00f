/*
 * Tab page that holds a FileRecordListWindow and passes loading, read-only state and notifications
 * between the page and that list. Load takes the item from the field data manager and hands it to
 * the list window, and Notify sends events on to the page's owner.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;


public class FileRecordTabPage : TabDialogPage
{


    protected FileRecordListWindow oListWin = null;
    protected Project oProject;


    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void DrawControls(params __Usual[] uParams)
    {

    }

    /// <param name="oFieldDataManager"></param>
    /// <param name="lForceReload"></param>
    /// <returns></returns>
    public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload) {

        // Anything that is not a FieldDataManager is logged and reported as not loaded.
        if (!Functions.IsInstanceOfUsual(__Usual.op_Implicit((object) oFieldDataManager),"FIELDDATAMANAGER")) {

            Library.Functions.DebugOutput((__Usual) ("ERROR: Not a field data manager! " + Functions.AsString(__Usual.op_Implicit((object) oFieldDataManager))));

            return false;
        }

        // Before the controls are drawn, loading is skipped and the call is reported as
        // successful.
        if (!lControlsDrawn) {
            return true;
        }

        var oItem = oFieldDataManager.Item;

        return oListWin.Load(oItem, lForceReload);

    }


    /// <summary>
    /// Notify the field manager window
    /// </summary>
    /// <returns></returns>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "sEvent", "uExtra" })]
    public override __Usual Notify(params __Usual[] uParams)
    {
        __Usual sEvent = default(__Usual);
        __Usual uExtra = default(__Usual);
        if (uParams != null && uParams.Length > 0) {
            sEvent = uParams[0];
            if (uParams.Length > 1) {
                uExtra = uParams[1];
            }
        }

		// Forwards the event and its extra value to the owner as a NOTIFY message, then returns
		// NIL.
		Functions.Send(this.Owner, (__Usual) new __Symbol("NOTIFY"), sEvent, uExtra);
		return __Usual._NIL;


    }

    /// <param name="lValue"></param>
    public override void SetReadOnly(bool lValue) {

        // The list window stores the read-only state, and it leaves the state unchanged when the
        // file service preference is empty.
        this.oListWin.SetReadOnly(lValue);

    }


}
