/*
 * Hosts a WPF RoomLevelAreaControl, aliased as ZoneTypeDetailControl, inside a legacy dialog by
 * wrapping it in a WpfUserControl. The control is bound to a ZoneTypeDetailViewModel that holds
 * the state: HasChanged, ShowIfcData, Load and the view-filter notification all delegate to it. On
 * close the user chooses to save or discard. Destroy releases the view models before the base
 * dialog is destroyed.
 */
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.View;
using Vo.ProjectLibrary;
using Languages;
using Desktop.Common.Dialogs.Legacy;
using ZoneTypeDetailControl = Torvoza.Galtenix.View.RoomLevelAreaControl;
using Torvoza.Galtenix.Presentation;

namespace renraVo
{
    public class ZoneTypeDetailWindow : WpfContainerDialog
    {
        private ZoneTypeDetailControl oView;
        private ZoneTypeDetailViewModel oViewModel;

        public ZoneTypeDetailWindow(Window oOwner, Project oProject, RoomViewWindow oRoomViewWindow)
            : base(oOwner)
        {
            this.oViewModel = new ZoneTypeDetailViewModel(oProject,this, oRoomViewWindow);
            this.oView = new ZoneTypeDetailControl();
            // The view model is set as DataContext before the control is wrapped.
            this.oView.DataContext = oViewModel;
#pragma warning disable CS0618
            // Placed at 0,0 with size 100 by 100 inside this dialog.
            this.UserControl = new WpfUserControl(__Usual.op_Implicit(oView), __Usual.op_Implicit(this), -1, new Point(0, 0), new Dimension(100, 100));
#pragma warning restore CS0618
        }
        [ClipperCallingConvention("oE")]
        public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] a)
        {
            // Yes runs the view model's SaveCommand. No reloads the selected zone type with a null
            // query, which drops unsaved edits.
            if (Library.Functions.YesNoBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), this))
            {
              this.oViewModel.SaveCommand.Execute(null);
            }
            else
            {
              this.oViewModel.SelectedZoneType.Load((SQLQuery)null);
            }
            // Both branches return true, so closing always goes ahead.
            return true;
        }

        public override bool HasChanged
        {
            get
            {
                return this.oViewModel.HasChanged;
            }
        }


        public virtual bool ShowIfcData
        {
            set
            {
                this.oViewModel.ShowIfcData(value);
            }

        }

        public virtual void DynamicViewFilterSaved()
        {
          this.oViewModel.NotifyViewFilterSaved();
        }

      [ClipperCallingConvention()]
      public override Vulcan.__Usual Destroy(params Vulcan.__Usual[] a)
      {
        // Guards against a view model that was never created.
        if (this.oViewModel != null)
        {
          this.oViewModel.CleanUpViewModels();
        }
        return base.Destroy();
      }

      public virtual bool Load(LevelItem oObject, bool lForceReload)
        {
          return this.oViewModel.Load(oObject);
        }
    }
}
