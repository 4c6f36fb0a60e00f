/*
 * Shows a modal search box with one edit field, pre-filled from an earlier search. Ok copies the
 * text into SearchString and ends the dialog with 1. Cancel ends it with 0, and the IDCANCEL
 * command ends it with no value. The dialog also serves as an IVulcanDialog, so a dialog service
 * can ask for its handle, caption and focus. DialogClosingEvent tells that service when Destroy
 * runs.
 */
using System;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using System.Runtime.InteropServices;
using Desktop.Common.Dialogs.Legacy;
using Rt = VulcanRTFuncs.Functions;


#pragma warning disable 1591

namespace Vo.Library
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class SimpleSearchDialog : Vulcan.VO.DialogWindow, Desktop.Common.Dialogs.Legacy.IVulcanDialog
    {
        /// <summary>
        /// VO's Init(oOwner, cPreviousSearch) as SimpleSearchDialogStarter opens it for a tree's search: the search
        /// text Ok reads, holding the last search, with OK and Cancel.
        /// </summary>
        public SimpleSearchDialog(params __Usual[] args) : base(args.Length > 0 ? new __Usual[] { args[0], __Usual._NIL, true } : args)
        {
            Caption = Languages.Language.GetLang("LANG_SEARCH");
            Size = new Dimension(400, 110);
            oSLE = new SearchSLE(this, -1, new Point(10, 40), new Dimension(370, 20));
            // A missing or non-string second argument leaves the field empty.
            oSLE.TextValue = args.Length > 1 && args[1].IsString ? (string)args[1] : "";
            oSLE.Show();
            new OKCancelButtonDrawer(this, 20608, 390, 10);
        }

        private const uint WM_CLOSE = 0x0010;
        private const uint WM_COMMAND = 0x0111;
        private const int IDCANCEL = 2;

        protected SearchSLE oSLE;

        private EventHandler<int> eDialogClosingEvent;

        public override EventHandler<int> DialogClosingEvent
        {
            get
            {
                return eDialogClosingEvent;
            }
            set
            {
                eDialogClosingEvent = value;
            }
        }

        public override void Focus()
        {
            SetFocus(new __Usual[0]);
        }

        public string SearchString;

        public override unsafe IntPtr GetHandle()
        {
            return (IntPtr)Handle(new __Usual[0]);
        }

        public override string GetCaption()
        {
            return (string)Caption;
        }

        public override __Usual Destroy(params __Usual[] args)
        {
            if (eDialogClosingEvent != null)
            {
                // Raised with 0 before the base Destroy, so handlers run while the window still
                // exists.
                eDialogClosingEvent(this, 0);
            }
            return base.Destroy(new __Usual[0]);
        }

        public virtual __Usual Cancel(params __Usual[] args)
        {
            EndDialog(new __Usual[] { (__Usual)0 });
            return __Usual._NIL;
        }

        public override __Usual Dispatch(params __Usual[] args)
        {
            __Usual oEvent = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oEvent = args[0];
            }
            __Usual message = Rt.IVarGet(__Usual.ToObject(oEvent), "Message");
            // The IDCANCEL command ends the dialog with no result and returns 1 without the base
            // class. This differs from Cancel, which passes 0.
            if (message == (__Usual)WM_COMMAND && Rt.IVarGet(__Usual.ToObject(oEvent), "wParam") == (__Usual)IDCANCEL)
            {
                EndDialog(new __Usual[0]);
                return (__Usual)1;
            }
            else if (message == (__Usual)WM_CLOSE)
            {
                // The base class handles the close, but the caller always gets 1 back.
                base.Dispatch(new __Usual[] { oEvent });
                return (__Usual)1;
            }
            else
            {
                return base.Dispatch(new __Usual[] { oEvent });
            }
        }

        public virtual __Usual Ok(params __Usual[] args)
        {
            // SearchString is set only here, so it stays null if the dialog ends any other way.
            SearchString = (string)oSLE.TextValue;
            EndDialog(new __Usual[] { (__Usual)1 });
            return __Usual._NIL;
        }

        public virtual __Usual Search(params __Usual[] args)
        {
            Ok(new __Usual[0]);
            return __Usual._NIL;
        }
    }
}
