/*
 * Saves an image of what the IFC viewer currently shows to a file the user picks. The command is
 * enabled only while a data source is connected and an IfcViewerViewModel view is visible in the
 * current module. It re-checks both conditions when the connection changes and when views change.
 * On execution it shows a save dialog and returns unless the user confirmed. It then asks the
 * shown viewer to render its current view into the chosen path.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Dialogs;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Languages;

namespace Desktop.Ifc.Commands
{
    public class CreateImageFromViewerCommand : ViewCommandBase
    {
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private readonly ISaveFileDialogService saveFileDialogService;

        public CreateImageFromViewerCommand(Mediator scope,
                                            IExternalDataSourceRegistry dataSourceRegistry,
                                            ISaveFileDialogService saveFileDialogService,
                                            IPerspectiveModule module) : base(scope, module)
        {
            this.dataSourceRegistry = dataSourceRegistry;
            this.saveFileDialogService = saveFileDialogService;

            RefreshCanExecuteWhen(this.dataSourceRegistry.ConnectionChanged);
            RefreshCanExecuteWhenViewsChange();
        }

        public override string Title => Language.GetLang("LANG_SAVE_AS_IMAGE");

        protected override bool CanExecuteCore(object parameter)
        {
            return dataSourceRegistry.IsConnected && CurrentModule.Views.IsVisible<IfcViewerViewModel>();
        }

        protected override void ExecuteCore(object parameter)
        {
            // The dialog opens on the JPEG/PNG filter in the system temp folder, with jpeg as the
            // default extension.
            var saveFileDialogArgs = new SaveFileDialogArgs
            {
                Title = Language.GetLang("LANG_SAVE_IMAGE_TO_FILE"),
                Filter = "Image files (*.jpeg;*.png)|*.jpeg;*.png|All files (*.*)|*.*",
                InitialDirectory = System.IO.Path.GetTempPath(),
                AddExtension = true,
                DefaultExt = "jpeg",
                FilterIndex = 1,
                OverwritePrompt = true
            };

            var result = saveFileDialogService.ShowSaveFileDialog(saveFileDialogArgs);

            // Any result other than true, including null, stops the command here.
            if(result.Result != true)
                return;

            // The viewer may have been hidden while the dialog was open; in that case the
            // null-conditional call below does nothing.
            var viewer = CurrentModule.Views.GetIfShown<IfcViewerViewModel>();

            viewer?.Viewer.CreateImageOfCurrentView(result.FileName);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
