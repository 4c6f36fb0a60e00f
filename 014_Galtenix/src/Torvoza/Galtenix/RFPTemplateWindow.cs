/*
 * Hosts the RFP template editor, which pairs a list of standard rooms with the RFP detail window
 * oRFPWin. ChangeRoom switches the detail pane between a default dialog and oRFPWin, loading the
 * chosen item into it. Copy, save and menu commands are handed straight to oRFPWin, so that field
 * must hold a window before they are used. Log requests are forwarded by message name to the
 * owner. OpenDependentRooms opens a separate list of the rooms that depend on the selected
 * standard room.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix
{
    public class RFPTemplateWindow : TemplateWindow
    {
        /// <summary>
        /// Detail window for the chosen room. ChangeRoom skips all pane work when it is empty, but
        /// the delegating methods call it without checking.
        /// </summary>
        protected RFPStandardWindow oRFPWin;
        protected DependentRFPListWindow oDependentListWindow;

        /// <summary>
        /// When the item is empty, pane 2 gets a default dialog; otherwise it gets oRFPWin, which
        /// is then loaded with the item. In either case the list regains focus and is linked to
        /// oRFPWin as its ListWindow.
        /// </summary>
        public override __Usual ChangeRoom(params __Usual[] _args)
        {
            __Usual _rValue;
            __Usual oItem = _args != null && _args.Length > 0 ? _args[0] : __Usual._NIL;

            if (!Functions.Empty(this.oRFPWin))
            {
                if (Functions.Empty(oItem))
                {
                    this.SetPaneClient(new __Usual[] { new DialogWindow(__Usual.op_Implicit(this), "IDD_DEFDLG", false), 2 });
                }
                else
                {
                    this.SetPaneClient(new __Usual[] { __Usual.op_Implicit(this.oRFPWin), 2 });
                    this.oRFPWin.Load((DBItem)oItem.GetObject(), true, true);
                }

                ((ListWindowCommon)oListWindow).SetFocus();
                ((NextPrevSplitWindow)this.oRFPWin).ListWindow = (ListWindowCommon)oListWindow;
            }
            _rValue = __Usual._NIL;
            return _rValue;
        }

        /// <summary>
        /// Copying is left entirely to oRFPWin, and the arguments are ignored.
        /// </summary>
        public virtual void CopyRFPFromUnique(params __Usual[] _args)
        {
            this.oRFPWin.CopyRFPFromUnique();
        }

        /// <summary>
        /// oRFPWin sees the event first, and the inherited handler's result is what gets returned.
        /// </summary>
        public override __Usual MenuCommand(params __Usual[] _args)
        {
            __Usual _rValue;
            __Usual oEvent = _args != null && _args.Length > 0 ? _args[0] : __Usual._NIL;
            this.oRFPWin.MenuCommand(oEvent);

            _rValue = base.MenuCommand(oEvent);
            return _rValue;
        }

        /// <summary>
        /// An empty room ends the call. Otherwise the room and the second argument are sent on to
        /// the owner under the same message name.
        /// </summary>
        public virtual void LogMenuShowRFPLogWindow(params __Usual[] _args)
        {
            __Usual oRoom = _args != null && _args.Length > 0 ? _args[0] : __Usual._NIL;
            __Usual l = _args != null && _args.Length > 1 ? _args[1] : __Usual._NIL;

            if (Functions.Empty(oRoom))
            {
                return;
            }

            Functions.Send(this.Owner, "LogMenuShowRFPLogWindow", oRoom, l);
        }

        public virtual void LogMenuShowRoomLogWindow(params __Usual[] _args)
        {
            __Usual oRoom = _args != null && _args.Length > 0 ? _args[0] : __Usual._NIL;
            __Usual l = _args != null && _args.Length > 1 ? _args[1] : __Usual._NIL;

            if (Functions.Empty(oRoom))
            {
                return;
            }

            Functions.Send(this.Owner, "LogMenuShowRoomLogWindow", oRoom, l);
        }

        /// <summary>
        /// An RFP view filter menu is rebuilt from oRFPWin before the inherited MenuInit handles
        /// the event; any other menu goes straight to the inherited handler.
        /// </summary>
        public override __Usual MenuInit(params __Usual[] _args)
        {
            __Usual _rValue;
            __Usual oEvent;
            oEvent = _args != null && _args.Length > 0 ? _args[0] : __Usual._NIL;

            if (Functions.IsInstanceOfUsual(Functions.IVarGet(oEvent.GetObject(), "Menu"), "RFPVIEWFILTERMENU"))
            {
                RfpViewFilterMenu oMenu = (RfpViewFilterMenu)Functions.IVarGet(oEvent.GetObject(), "Menu").GetObject();
                oMenu.Rebuild((DynamicTabWindow)this.oRFPWin);
            }

            _rValue = base.MenuInit(oEvent);
            return _rValue;
        }

        public virtual void CopyRFPFrom(params __Usual[] _args)
        {
            this.oRFPWin.CopyRFPFrom();
        }

        /// <summary>
        /// Runs only when a record is selected, and that record is cast to StandardRoom. The
        /// pointer is switched before the new window is built and switched back after Show.
        /// </summary>
        public override void OpenDependentRooms(params __Usual[] _args)
        {
            if (!Functions.Empty(((DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecord()))
            {
                this.Pointer = new Pointer(5);
                DependentRFPListWindow oWin = new DependentRFPListWindow(this.Owner, oProject);
                StandardRoom oStandardRoom = (StandardRoom)((DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecord();
                // The room is loaded into the new window before it is sized to 800x400, captioned
                // and shown. The caption reads as the label, then the function number, a dash and
                // the name.
                oWin.ChangeRoom(oStandardRoom);
                ((Window)oWin).Size = new Dimension(800, 400);
                ((Window)oWin).Caption = Language.Language.GetLang("LANG_RFP_DEPENDENT_ROOMS") + ": " + oStandardRoom.RoomFunctionNumber + " - " + oStandardRoom.Name;
                ((FixedSplitWindow)oWin).Show();
                this.Pointer = new Pointer(6);
            }
        }

        /// <summary>
        /// Returns whatever oRFPWin.Save reports; the arguments are ignored.
        /// </summary>
        public virtual Boolean Save(params __Usual[] _args)
        {
            Boolean _rValue = false;
            _rValue = this.oRFPWin.Save();
            return _rValue;
        }
    }
}
