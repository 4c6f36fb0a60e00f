/*
 * Revit updater that passes the ids of elements just added to a document to KeyClearer, which
 * clears their link keys. Execute returns early when the plugin is not logged in, when the static
 * Disable switch is set, or when nothing was added. While clearing runs, the update's command data
 * is published as the current command data, and the finally block clears it again even if clearing
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Frontend.WPF.Services;
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;

namespace Torvoza.Galtenix.Revit.Updater
{
    public class ClearKeyUpdater : IUpdater
    {
        private readonly UpdaterId updaterId;

        /// <summary>
        /// Global switch read at the start of every Execute; while it is true, added elements keep
        /// their keys.
        /// </summary>
        public static bool Disable { get; set; }

        public ClearKeyUpdater(AddInId id)
        {
            updaterId = CreateUpdaterId(id);
        }

        /// <summary>
        /// Fixed GUID that CreateUpdaterId combines with the add-in id, so the updater id stays the
        /// same for a given add-in id.
        /// </summary>
        private static readonly Guid LinkRoomUpdaterId = new Guid("7AD0D508-6485-4aca-83C2-5D876E57AFDE");

        #region IUpdater Implementation
        public void Execute(UpdaterData data)
        {
            ICollection<ElementId> fAElements = data.GetAddedElementIds();
            if (!GaltenixRevitPlugin.Plugin.IsLoggedIn || Disable)
            {
                return;
            }           
            if (!fAElements.Any()) return;

            RevitUpdateCommandData commandData = new RevitUpdateCommandData(data);

            try
            {
                CurrentRevitCommandData.SetCurrent(commandData, null);
                var clearer = new KeyClearer(ProjectBase.CurrentInstance.CurrentUser, new MessageBoxService());
                // skipRooms is true while the plugin is creating rooms itself or tracking changes,
                // and in that case room, space and area keys are not cleared.
                clearer.ClearKeys(fAElements, commandData, LinkRoomUpdater.PluginIsCreatingRooms || GaltenixRevitPlugin.Plugin.TrackChangesRunning);    
            }
            catch (Exception ex)
            {
                // Exceptions go to the shared handler and do not leave the updater.
                CommandErrorHandling.HandleException(ex, false);
            }
            finally
            {
                CurrentRevitCommandData.ClearCurrent();
            }
        }

        public UpdaterId GetUpdaterId()
        {
            return updaterId;
        }

        public ChangePriority GetChangePriority()
        {
            return ChangePriority.Rooms;
        }

        public string GetUpdaterName()
        {
            return "galteNix clear key updater";
        }

        public string GetAdditionalInformation()
        {
            return "Clears the link key when you add elements";
        }



        #endregion

        private static UpdaterId CreateUpdaterId(AddInId id)
        {
            return new UpdaterId(id, LinkRoomUpdaterId);
        }
    }
}
