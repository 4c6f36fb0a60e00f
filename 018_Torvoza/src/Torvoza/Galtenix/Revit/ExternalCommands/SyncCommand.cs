/*
 * Runs the model synchronisation dialog while change tracking is paused and the
 * PluginIsCreatingRooms flag of LinkRoomUpdater is set. The view model is built from frontend
 * container services and a change-list helper. The command backs out if the view model has no sync
 * type or needs a model name first. Each of the three return paths clears the flag. Each restarts
 * tracking only if it was running on entry, so tracking after the command matches tracking before
 * it.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common.ChangeList;
using Frontend.WPF.Dialogs;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Updater;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Views;
using Infrastructure.Framework.Configuration;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.ViewModel;
using Ninject.Parameters;
using Ninject;
using Torvoza.Galtenix.Revit.Systems.View;
using Torvoza.Galtenix.Revit.Systems.ViewModel;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class SyncCommand : GaltenixCommand
	{
		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			// Captured before stopping, so the same state can be restored on exit.
			var trackChanges = GaltenixRevitPlugin.Plugin.TrackChangesRunning;

			if (trackChanges)
			{
				GaltenixRevitPlugin.Plugin.StopTrackChanges(true);
			}

			// Stays set across view-model construction and the whole dialog, until one of the
			// exits clears it.
			LinkRoomUpdater.PluginIsCreatingRooms = true;


			SyncViewModel syncVm;
			var container = Frontend.Infrastructure.DI.Container.Instance;
			var changeListUtil = new ChangeListUtil(container.Get<Domain.Services.ChangeLists.IChangeListService>(), DialogServiceBase.CommonDialogService, () => container.Get<ChangeListViewModel>());
			try
			{
				syncVm = new SyncViewModel(data, commandData.Application.ActiveUIDocument.Selection, changeListUtil,
					container.Get<Infrastructure.ORM.IDbItemBuilderFactory>(), container.Get<Desktop.Common.Images.Services.IImageUploadServiceResolver>(),
					container.Get<Infrastructure.Data.ISqlExecuter>(), container.Get<Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory>());

				// With no SelectedSyncType the dialog is not shown; state is restored and the
				// result is Cancelled.
				if (syncVm.SelectedSyncType == null)
				{
					LinkRoomUpdater.PluginIsCreatingRooms = false;

					if (trackChanges)
					{
						GaltenixRevitPlugin.Plugin.StartTrackingChanges();
					}
					return Result.Cancelled;
				}
			}
			catch (ModelNameNotSetException)
			{
				// A missing model name sends the user to the options dialog instead of the sync.
				var optionsWindow = new OptionsWindow();

				DialogHelper.ShowModalDialog(optionsWindow,
					new OptionsWindowViewModel(commandData.Application.ActiveUIDocument.Document));

				LinkRoomUpdater.PluginIsCreatingRooms = false;

				if (trackChanges)
				{
					GaltenixRevitPlugin.Plugin.StartTrackingChanges();
				}
				return Result.Succeeded;
			}

			var syncDialog = new SyncWindow();

			// Tracking resumes and the flag clears only after this dialog closes.
			DialogHelper.ShowDialog(syncDialog, syncVm, false);

			if (trackChanges)
			{
				GaltenixRevitPlugin.Plugin.StartTrackingChanges();
			}

			LinkRoomUpdater.PluginIsCreatingRooms = false;

            // A non-empty ResultMessage left by the view model is shown after state has been
            // restored.
            if (string.IsNullOrEmpty(syncVm.ResultMessage) == false)
            {
                TaskDialog.Show("galteNix Revit Plugin", syncVm.ResultMessage);
            }

			return Result.Succeeded;
        }
	}
}
