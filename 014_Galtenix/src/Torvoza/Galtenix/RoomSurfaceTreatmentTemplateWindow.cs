/*
 * Hosts the room surface treatment template editor, which pairs a list of standard rooms with the
 * detail window oRSTWin. ChangeRoom switches the detail pane between a default dialog and oRSTWin,
 * loading the chosen item into it. Log requests go to the owner under the same message names.
 * OpenDependentRooms opens a list of the rooms that depend on the selected standard room,
 * captioned with its function number and name.
 */
using Vulcan;
using Functions = VulcanRTFuncs.Functions;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using TemplateWindow = Torvoza.Galtenix.Desktop.TemplateWindow;
using SurfaceTreatmentWindow = WindowsLib.ProjectWindows.SurfaceTreatmentWindow;

namespace Torvoza.Galtenix
{
    public class RoomSurfaceTreatmentTemplateWindow : TemplateWindow
    {
        public RoomSurfaceTreatmentTemplateWindow(params Vulcan.__Usual[] args) : base(args) { }

        /// <summary>
        /// Surface treatment detail window; ChangeRoom does nothing while this is empty.
        /// </summary>
        protected StandardRoomSurfaceTreatmentWindow oRSTWin;
        protected DependentRoomSurfaceTreatmentListWindow oDependentListWindow;

        /// <summary>
        /// An empty item puts a default dialog in pane 2. Otherwise oRSTWin takes the pane and
        /// loads the item with a single flag, unlike the RFP load, which takes two. Either way the
        /// list regains focus and is set as oRSTWin's ListWindow.
        /// </summary>
        public override __Usual ChangeRoom(params __Usual[] _args)
        {
            __Usual _rValue;
            __Usual oItem = _args != null && _args.Length > 0 ? _args[0] : __Usual._NIL;

            if (!Functions.Empty(this.oRSTWin))
            {
                if (Functions.Empty(oItem))
                {
                    this.SetPaneClient(new __Usual[] { new DialogWindow(__Usual.op_Implicit(this), "IDD_DEFDLG", false), 2 });
                }
                else
                {
                    this.SetPaneClient(new __Usual[] { __Usual.op_Implicit(this.oRSTWin), 2 });
                    ((SurfaceTreatmentWindow)this.oRSTWin).Load((DBItem)oItem.GetObject(), true);
                }

                ((ListWindowCommon)oListWindow).SetFocus();
                this.oRSTWin.ListWindow = (ListWindowCommon)oListWindow;
            }
            _rValue = __Usual._NIL;
            return _rValue;
        }

        /// <summary>
        /// An empty room ends the call. Otherwise the room and the second argument are forwarded to
        /// the owner.
        /// </summary>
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
        /// Same forwarding as the room log, but under the surface treatment log message name.
        /// </summary>
        public virtual void LogMenuShowRoomSurfaceTreatmentLogWindow(params __Usual[] _args)
        {
            __Usual oRoom = _args != null && _args.Length > 0 ? _args[0] : __Usual._NIL;
            __Usual l = _args != null && _args.Length > 1 ? _args[1] : __Usual._NIL;

            if (Functions.Empty(oRoom))
            {
                return;
            }

            Functions.Send(this.Owner, "LogMenuShowRoomSurfaceTreatmentLogWindow", oRoom, l);
        }

        /// <summary>
        /// Acts only when a record is selected, and casts it to StandardRoom. The pointer is
        /// switched around building and showing the 800x400 window.
        /// </summary>
        public override void OpenDependentRooms(params __Usual[] _args)
        {
            if (!Functions.Empty(((DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecord()))
            {
                this.Pointer = new Pointer(5);
                DependentRoomSurfaceTreatmentListWindow oWin = new DependentRoomSurfaceTreatmentListWindow(this.Owner, oProject);
                StandardRoom oStandardRoom = (StandardRoom)((DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecord();
                oWin.ChangeRoom(oStandardRoom);
                ((Window)oWin).Size = new Dimension(800, 400);
                ((Window)oWin).Caption = Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT_DEPENDENT_ROOMS") + ": " + oStandardRoom.RoomFunctionNumber + " - " + oStandardRoom.Name;
                ((FixedSplitWindow)oWin).Show();
                this.Pointer = new Pointer(6);
            }
        }
    }
}
