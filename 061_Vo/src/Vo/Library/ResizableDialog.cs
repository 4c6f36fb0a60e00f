/*
 * Adds two optional behaviours to a dialog: resizing by dragging its border, and storing its
 * position and size in the registry when it closes. When lEnableResizeDialog is set, Dispatch
 * turns non-client left-button presses with wParam from 10 to 17 into a posted system size command
 * and consumes the event. Otherwise every event goes to the base Dispatch. Close writes OriginX,
 * OriginY, Width and Height under a Dialogs subkey named by SaveWindowSizeKey when
 * DoSaveWindowSize is on, then closes through the base.
 */
namespace Vo.Library
{
    public class ResizableDialog : Vulcan.VO.DialogWindow
    {
        public ResizableDialog(params Vulcan.__Usual[] args) : base(args) { }

        private bool lDoSaveWindowSize;

        private string cSaveWindowSizeKey;

        private bool lEnableResizeDialog;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
        public override unsafe Vulcan.__Usual Dispatch(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual oEvent = a != null && a.Length > 0 ? a[0] : default(Vulcan.__Usual);
            Vulcan.__Usual RetVal;
            // With resizing off, events reach the base handler untouched.
            if (!lEnableResizeDialog)
            {
                RetVal = base.Dispatch(oEvent);

                return RetVal;
            }
            // WM_NCLBUTTONDOWN
            if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "Message") == (Vulcan.__Usual)161u)
            {
                Vulcan.__Usual wParam = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "wParam");
                // Only wParam values 10 through 17 are mapped; any other press falls through to
                // the base Dispatch.
                if (wParam >= (Vulcan.__Usual)10 && wParam <= (Vulcan.__Usual)17)
                {
                    // WM_SYSCOMMAND, SC_SIZE + direction
                    VulcanVOWin32APILibrary.Functions.PostMessage(Handle(), 274u, (uint)((Vulcan.__Usual)61440u + wParam - (Vulcan.__Usual)9), 0);

                    // The posted value is 61440 plus wParam minus 9, so wParam 10 posts 61441 and
                    // 17 posts 61448. Returning 1 keeps the base Dispatch from also handling the
                    // press.
                    RetVal = (Vulcan.__Usual)1;
                    return RetVal;
                }
            }

            RetVal = base.Dispatch(oEvent);
            return RetVal;
        }

        public virtual bool DoSaveWindowSize
        {
            get
            {
                return lDoSaveWindowSize;
            }
            set
            {
                lDoSaveWindowSize = value;
            }
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
        public override unsafe Vulcan.__Usual Close(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual oEvent = a != null && a.Length > 0 ? a[0] : default(Vulcan.__Usual);
            Vulcan.__Usual RetVal;
            FabRegistry oReg;
            string cSubKey = "";
            // Saving is skipped for maximized or minimized windows and for a zero or negative
            // width or height, so only a normal window's bounds are stored.
            if (DoSaveWindowSize && !IsZoomed() && !IsIconic()
                && VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(Size), "Width") > (Vulcan.__Usual)0
                && VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(Size), "Height") > (Vulcan.__Usual)0)
            {
                // HKEY_CURRENT_USER
                oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)0x80000001u);
                // Each dialog gets its own subkey from SaveWindowSizeKey; dialogs that share a key
                // overwrite each other's values.
                cSubKey = "Dialogs\\" + SaveWindowSizeKey;

                oReg.WriteInt(cSubKey, "OriginX", (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(Origin), "X"));
                oReg.WriteInt(cSubKey, "OriginY", (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(Origin), "Y"));

                oReg.WriteInt(cSubKey, "Width", (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(Size), "Width"));
                oReg.WriteInt(cSubKey, "Height", (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(Size), "Height"));
            }

            // The registry values are written before the base Close runs.
            RetVal = base.Close(oEvent);
            return RetVal;
        }

        public virtual string SaveWindowSizeKey
        {
            get
            {
                return cSaveWindowSizeKey;
            }
            set
            {
                cSaveWindowSizeKey = value;
            }
        }
    }
}
