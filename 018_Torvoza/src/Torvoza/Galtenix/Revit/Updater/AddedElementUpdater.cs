/*
 * Handles newly added spatial elements, one id at a time. For a room or space, it looks up the
 * current attribute configuration and clears the element's synced key value, unless
 * LinkRoomUpdater reports that the plugin is creating rooms itself. When change tracking is
 * running and not suppressed, it shows a modal linking dialog; if the dialog is not confirmed, the
 * new element is deleted. A configuration that needs a model name shows a warning, deletes the
 * element and stops processing the remaining ids.
 */
using System.Collections.Generic;
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

using Integration.Concepts;
using Integration.Concepts.Syncing;

using Torvoza.Galtenix;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ViewModel;

using Frontend.WPF;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;

namespace Torvoza.Galtenix.Revit.Updater
{
    public class AddedElementUpdater
    {
        public void HandleAddedElements(RevitUpdateCommandData data, ICollection<ElementId> elementIds)
        {
            var document = data.Document;

            foreach (var addedId in elementIds)
            {
                // The direct cast throws if an id resolves to an element that is not a
                // SpatialElement, so callers must pass only spatial element ids.
                var element = (SpatialElement)document.GetElement(addedId);

                IAttributeConfigurationPersisted config = null;
                if (element is Room)
                {
                    config = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
                }
                else if (element is Space)
                {
                    config = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
                }

                // A spatial element that is neither Room nor Space leaves config null, so its key
                // value is kept, as it also is while the plugin is creating rooms.
                if (config != null && !LinkRoomUpdater.PluginIsCreatingRooms)
                {
                    var spatialSyncManager = new RevitSpatialElementSyncManager<SpatialDbItem>(config, false);
                    var spatialElement = new RevitSpatialElement(element);
                    spatialSyncManager.ClearKeyValue(spatialElement);
                }

                if (GaltenixRevitPlugin.Plugin.TrackChangesRunning && !GaltenixRevitPlugin.Plugin.TrackChangesSuppressed)
                {
                    LinkRoomViewModel viewModel;
                    try
                    {
                        viewModel = new LinkNewRoomViewModel(data, element);
                    }
                    catch (ModelNameNotSetException)
                    {
                        MessageBox.Show(Language.Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"),
                            Language.Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Exclamation);
                        RevitUtils.DeleteIfExists(document, addedId);
                        // Returning here, not continuing, leaves any later ids in elementIds
                        // unhandled: no key clearing and no dialog.
                        return;
                    }
                    var window = new View.LinkRoomWindow();
                    // A false result, meaning the dialog was not confirmed, removes the just-added
                    // element, so cancelling the link undoes the placement.
                    if (!DialogHelper.ShowModalDialog(window, viewModel))
                    {
                        RevitUtils.DeleteIfExists(document, addedId);
                    }
                }
            }
        }
    }
}
