/*
 * Hosts a WPF room-level-area control in a dialog. The constructor creates the view model, makes
 * it the control's data context, and wraps the control as the dialog's content. Loading, the IFC
 * display switch and property-change notices all pass straight through to the view model. The
 * dialog always reports no changes and always agrees to close.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan.Internal;
using Vulcan;
using RoomLevelAreaViewModel = Torvoza.RoomClient.RoomLevelAreaViewModel;
namespace Torvoza.Galtenix.Classes
{
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.View;
    using System.Windows.Controls;
    using Torvoza.Galtenix.ViewModel;
    using Vo.ProjectLibrary;
    using Vulcan.VO;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RoomLevelAreaWindow : WpfContainerDialog
    {
        private RoomLevelAreaViewModel oViewModel;
        private RoomLevelAreaControl oView;

        public RoomLevelAreaWindow(Window oOwner, Project oProject, RoomViewWindow oRoomViewWindow) : base(oOwner)
        {
            // The view model is created first so that it can be set as the control's data context
            // before the control is wrapped for the dialog.
            this.oViewModel = new RoomLevelAreaViewModel(oProject, oRoomViewWindow);
            this.oView = new RoomLevelAreaControl();
            this.oView.DataContext = this.oViewModel;
            // The control is hosted at origin (0,0) with a size of 100 by 100.
            base.UserControl = new WpfUserControl(__Usual.op_Implicit(this.oView), __Usual.op_Implicit(this), -1, new Point((__Usual)0, (__Usual)0), new Vulcan.VO.Dimension((__Usual)100, (__Usual)100));
        }

        public virtual bool ShowIfcData
        {
            set
            {
                this.oViewModel.ShowIfcData(value);
            }
        }

        /// <summary>
        /// lForceReload is ignored, so the result is whatever the view model's Load returns.
        /// </summary>
        public virtual bool Load(LevelItem oObject, bool lForceReload)
        {
            return this.oViewModel.Load(oObject);
        }

        public override bool HasChanged
        {
            get
            {
                return false;
            }
        }

        [ClipperCallingConventionAttribute(new string[] { "oE" })]
        public override __Usual QueryClose(params __Usual[] a)
        {

            __Usual result;
            __Usual copy = default(__Usual);
            // This holds only when a has at least one element, since Math.Max(a.Length - 1, -1) is
            // then zero or more.
            if ((( a != null ) && ( Math.Max( a.Length - 1, -1 ) >= 0 )))
            {
                copy = a[ 0 ];
            }
            // WpfContainerDialog declares QueryClose abstract: the window closes, as VO's window does
            // (nothing here is ever changed, see HasChanged).
            result = true;
            return result;
        }

        public virtual void NotifyShowIfcPropertiesChanged()
        {
            this.oViewModel.NotifyShowIfcPropertiesChanged();
        }
    }
}
