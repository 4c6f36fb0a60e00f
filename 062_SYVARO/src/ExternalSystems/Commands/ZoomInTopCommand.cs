/*
 * Calls ZoomInTop on the shown model viewer's navigation handler. It is enabled only while the
 * current project is connected to a model and the viewer view is visible, and it adds no
 * permission checks.
 */
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using SYVARO.ExternalSystems.ViewModels;
using IfcViewerViewModel = Desktop.Ifc.IfcViewerViewModel;

namespace SYVARO.ExternalSystems.Commands
{
    public class ZoomInTopCommand : MidafenCommand
    {
        public ZoomInTopCommand(Mediator scope) : base(scope)
        {
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_ZOOM_TOP"); }
        }

        public override bool CanExecute(object parameter)
        {
            // ProjectBase.CurrentInstance is dereferenced directly, so this check expects a
            // current project to exist.
            return ProjectBase.CurrentInstance.ConnectedToIfc && Scope.Views.IsVisible<IfcViewerViewModel>();
        }

        public override void Execute(object parameter)
        {
            var ifcViewerViewmodel = Scope.Views.GetIfShown<IfcViewerViewModel>();
            // Fetched again at run time; if the viewer is no longer shown the command does
            // nothing.
            if (ifcViewerViewmodel != null)
            {
                ifcViewerViewmodel.NavigationHandler.ZoomInTop();
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
