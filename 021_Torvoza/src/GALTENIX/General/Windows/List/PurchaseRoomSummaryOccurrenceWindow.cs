/*
 * Opens a summary list of a room's purchase occurrences as a dialog. Start stores the project and
 * occurrence, then hands BuildWindow to VulcanDialogService, which creates the window, sizes it
 * and loads the occurrence's OccursIn item. The window reuses the room occurrence list but fills
 * it from the room's PurhcaseSummaryOccurrence, and it builds its caption from the room's numbers
 * and name. It implements IVulcanDialog by forwarding focus, handle and caption, and it raises
 * DialogClosingEvent when destroyed.
 */
using Desktop.Common.Dialogs.Legacy;
using Languages;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using PurchaseOccurrenceInRoomWindow = Torvoza.Galtenix.PurchaseOccurrenceInRoomWindow;

namespace Galtenix.General.Windows.List
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class PurchaseRoomSummaryOccurrenceWindowStarter
    {
        protected Project oProject;
        protected Occurrence oOccurrence;

        /// <summary>
        /// Reads the fields that Start sets, so it runs only after Start. OccursIn must be a Room,
        /// because Load casts it to one.
        /// </summary>
        public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
        {
            var win = new PurchaseRoomSummaryOccurrenceWindow(oParentPointer, __Usual.op_Implicit(oProject));

            win.Size = new Dimension(920, 400);
            win.Load(oOccurrence.OccursIn, false);

            return win;
        }

        public virtual void Start(Project oProject, Occurrence oOccurrence)
        {
            this.oProject = oProject;
            this.oOccurrence = oOccurrence;

            VulcanDialogService.ShowDialog(this.BuildWindow);
        }
    }

    [StructLayout( LayoutKind.Auto, CharSet = CharSet.Auto )]
    public class PurchaseRoomSummaryOccurrenceWindow : PurchaseOccurrenceInRoomWindow, IVulcanDialog
	{
        public PurchaseRoomSummaryOccurrenceWindow(params Vulcan.__Usual[] args) : base(args) { }

        private System.EventHandler<int> eDialogClosingEvent;

        public override EventHandler<int> DialogClosingEvent
        {
            get { return eDialogClosingEvent; }
            set { eDialogClosingEvent = value; }
        }

        public override void Focus()
        {
            SetFocus();
        }

        unsafe public override IntPtr GetHandle()
        {
            IntPtr res = (IntPtr)Handle();
            return (res);
        }

        public override string GetCaption()
        {
            string res = (string) Caption;
            return (res);
        }

        [ ClipperCallingConvention( new string[] { } ) ]
		public override __Usual Destroy( params __Usual[] a )
		{
            // The closing event fires before base.Destroy, with 0 as its argument.
            if (eDialogClosingEvent != null)
            {
                eDialogClosingEvent(this, 0);
            }
            __Usual res = base.Destroy();
            return (res);
		}

		/// <summary>
		/// The empty body means the Delete command does nothing in this window.
		/// </summary>
		[ ClipperCallingConvention( new string[] { } ) ]
		public override void Delete( params __Usual[] a )
		{
			
		}

        /// <summary>
        /// Both this method and Load cast to Room, so this window works only with rooms.
        /// </summary>
        public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
        {
            Room oRoom = (Room) oItem;

            return (oRoom.PurhcaseSummaryOccurrence());
        }

		public override bool Load( DBItem oItem, bool lForceReload )
		{
            Room oRoom = (Room) oItem;

            // For example, function number 12, architect number A3, an empty user number and the
            // name Lab give the purchase label followed by ": 12/A3 - Lab".
            Caption = Languages.Language.GetLang("LANG_EQUIPMENT_PURCHASE") + ": " + oRoom.RoomFunctionNumber;
            if ( !VulcanRTFuncs.Functions.Empty( oRoom.ArcitectNumber ) )
            {
                Caption += "/" + oRoom.ArcitectNumber;
            }
            if ( !VulcanRTFuncs.Functions.Empty( oRoom.UserRoomNumber ) )
            {
                Caption += "/" + oRoom.UserRoomNumber;
            }
            Caption += " - " + oRoom.Name;

            // The base Load has no same-item check, so the list is rebuilt on every call.
            return ( base.Load( oItem, lForceReload ) );
		}
	}
}
