/*
 * Saves a picture of what the model viewer currently shows. The command is enabled only while the
 * current project is connected to a model and the viewer view is visible. Execute asks the user
 * for a target file, then hands the chosen name to the viewer. If the user cancels the dialog, or
 * the viewer is no longer shown by then, nothing is written.
 */
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Microsoft.Win32;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using SYVARO.ExternalSystems.ViewModels;
using IfcViewerViewModel = Desktop.Ifc.IfcViewerViewModel;

namespace SYVARO.ExternalSystems.Commands
{
    public class CreateImageFromViewerCommand : MidafenCommand
    {
        public CreateImageFromViewerCommand(Mediator scope) : base(scope)
        {
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_SAVE_AS_IMAGE"); }
        }

        public override bool CanExecute(object parameter)
        {
            return ProjectBase.CurrentInstance.ConnectedToIfc && Scope.Views.IsVisible<IfcViewerViewModel>();
        }

        public override void Execute(object parameter)
        {
            // FilterIndex is 1-based, so 1 preselects the image filter rather than the all-files
            // one.
            var saveFileDialog = new SaveFileDialog
            {
                Title = Language.GetLang("LANG_SAVE_IMAGE_TO_FILE"),
                Filter = "Image files (*.jpeg;*.png)|*.jpeg;*.png|All files (*.*)|*.*",
                InitialDirectory = "C:\\temp\\",
                AddExtension = true,
                DefaultExt = "jpeg",
                FilterIndex = 1,
                OverwritePrompt = true
            };
            // ShowDialog returns bool?, so comparing with true treats both false (cancel) and null
            // as no file chosen.
            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }

            // Looked up again after the dialog because the viewer can close while the save dialog
            // is open; CanExecute's earlier check does not hold it open.
            var ifcViewerViewmodel = Scope.Views.GetIfShown<IfcViewerViewModel>();
            if (ifcViewerViewmodel == null)
            {
                return;
            }
            ifcViewerViewmodel.Viewer.CreateImageOfCurrentView(saveFileDialog.FileName);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }
    }
}
