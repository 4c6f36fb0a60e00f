/*
 * A menu command that zooms the IFC viewer out. It is enabled only while the project is connected
 * to IFC and the viewer is visible. Execute fetches the shown viewer's view model and zooms only
 * when one comes back, so a null result does nothing.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using SYVARO.ExternalSystems.ViewModels;
using IfcViewerViewModel = Desktop.Ifc.IfcViewerViewModel;

namespace SYVARO.ExternalSystems.Commands
{
    public class ZoomOutCommand : MidafenCommand
    {
        public ZoomOutCommand(Mediator scope) : base(scope)
        {
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_ZOOM_OUT"); }
        }

        public override bool CanExecute(object parameter)
        {
            return ProjectBase.CurrentInstance.ConnectedToIfc &&
                   Scope.Views.IsVisible<IfcViewerViewModel>();
        }

        public override void Execute(object parameter)
        {
            var vm = Scope.Views.GetIfShown<IfcViewerViewModel>();
            if (vm != null)
                vm.NavigationHandler.ZoomOut();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
