/*
 * A Revit external command that opens the system components window. If the user's system rights
 * fail the permission check, it shows a task dialog and stops. Otherwise it starts a new scenario,
 * resolves the providers and services from the configured container, and builds the view model. A
 * SelectedSystemWatcher is queued into the host and passes selection and focus changes to the view
 * model; it stays queued until the window closes, and is then dequeued. The window is shown with
 * the Revit process window as its owner, and OnInit runs after Show.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Galtenix.Components.UI.Views.Mapping;
using Frontend.Controls.WPF.HierarchicalListView;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Framework.Configuration;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;

namespace Galtenix.Components.UI.Views
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class OpenSystemComponentsDialogCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Any rights level that compares greater than or equal to PermissionLevel.None takes
            // the refusal path. The command still returns Succeeded, so Revit records no failure.
            if (ProjectBase.CurrentInstance.CurrentUser.SystemRights >= Domain.PermissionLevel.None)
           {
               var errorMessage = Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION");
               TaskDialog.Show(Language.GetLang("LANG_INSUFICIENT_PERMISSION"), errorMessage);
               return Result.Succeeded;
           }
           Scenarios.StartNewSystemComponentsScenario(data);
           InitializeAndShowDialog();

            return Result.Succeeded;
        }

        private static void InitializeAndShowDialog()
        {

            var componentsProvider = Configure.Instance.Container.
                Get<ISystemComponentsDialogDataProvider<Group>>();

            var rowProvider = Configure.Instance.Container.
                Get<IListViewRowProvider>();

            var messageService = Configure.Instance.Container.Get<IMessageBoxService>();

            var systemInformationProvider = Configure.Instance.Container.
                Get<ISystemInformationProvider<SystemInformation>>();

			var messenger = Configure.Instance.Container.Get<Frontend.Infrastructure.Notification.IMessenger>();

            var watcher = new SelectedSystemWatcher();

            // Queued before the view model exists, with EmptyTaskOwner as the owner, so the task
            // has no UI command to report to.
            GaltenixRevitPlugin.EnqueueTask(
                watcher.CheckSystemSelection,
                EmptyTaskOwner.Instance);

            var viewModel =
                new SystemComponentsViewModel
                    (new SystemComponentsView(),
                     componentsProvider,
                     rowProvider,
                     messageService,
                     systemInformationProvider,
					 messenger,
                     watcher);

            // Subscribed after the view model is built, since the handlers are members of it.
            watcher.SelectionChanged += viewModel.OnSystemSelected;
            watcher.FocusChanged += viewModel.OnDocumentHasFocus;

            viewModel.View.Closed += (sender, args) =>
            {
                // Dequeued using the same method group that was queued, so the watcher stops
                // checking once the window is gone.
                GaltenixRevitPlugin.DequeueTask(watcher.CheckSystemSelection);
            };
            // Makes the Revit process window the owner of the WPF window before it is shown.
            OwnerHelper.SetOwnerFromProcess((System.Windows.Window)viewModel.View);
            viewModel.View.Show();
            // Initialization runs after Show, so it works with a window that is already visible.
            viewModel.OnInit();
        }
    }
}
