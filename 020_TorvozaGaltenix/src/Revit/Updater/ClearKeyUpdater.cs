/*
 * Revit updater that removes the link key parameter from elements when they are added to a model.
 * Execute does nothing until the plugin reports a logged-in user and the static Disable flag is
 * off. It then publishes the update's command data as the current one, passes the added ids to
 * KeyClearer, and clears the current command data afterwards.
 */
using Autodesk.Revit.DB;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Wrappers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.Updater
{
    public class ClearKeyUpdater : IUpdater
    {
        /// <summary>
        /// Static, so setting it suppresses every instance of this updater until it is reset; it is
        /// checked on each Execute before any work is done.
        /// </summary>
        public static bool Disable { get; set; }

        private readonly UpdaterId updaterId;
        private static readonly Guid LinkRoomUpdaterId = new Guid("7AD0D508-6485-4aca-83C2-5D876E57AFDE");

        public ClearKeyUpdater(AddInId id)
        {
            // The id pairs the add-in's id with the fixed GUID below, so it is the same each time
            // the updater is constructed for that add-in.
            this.updaterId = CreateUpdaterId(id);
        }

        /// <summary>
        /// Clear galteNix key parameter from the added elements.
        /// </summary>
        public void Execute(UpdaterData data)
        {
            ICollection<ElementId> addedElements = data.GetAddedElementIds();

            // Do not do anything unless the galteNix plug-in is running as otherwise
            // we have no access to the current sync configurations.
            if (!GaltenixRevitPlugin.Plugin.IsLoggedIn || Disable)
                return;

            if (addedElements.Any() == false)
                return;

            RevitUpdateCommandData commandData = new RevitUpdateCommandData(data);
            try
            {
                // Set before KeyClearer runs so that code it calls can read the current command
                // data. The finally block clears it even if clearing throws, so no stale update
                // data stays current.
                CurrentRevitCommandData.SetCurrent(commandData, null);
                KeyClearer clearer = new KeyClearer(ProjectBase.CurrentInstance.CurrentUser);
                // Rooms, spaces and areas are skipped while the plugin itself is creating rooms or
                // tracking changes; other added elements still have their keys cleared.
                clearer.ClearKeys(addedElements, commandData,
                    LinkRoomUpdater.PluginIsCreatingRooms || GaltenixRevitPlugin.Plugin.TrackChangesRunning);
            }
            finally
            {
                CurrentRevitCommandData.ClearCurrent();
            }
        }
 
        public UpdaterId GetUpdaterId()
        {
            return this.updaterId;
        }

        public ChangePriority GetChangePriority()
        {
            return ChangePriority.RoomsSpacesZones;
        }

        public string GetUpdaterName()
        {
            return "galteNix clear key updater";
        }

        public string GetAdditionalInformation()
        {
            return "Clears the link key when you add elements";
        }

        private static UpdaterId CreateUpdaterId(AddInId id)
        {
            return new UpdaterId(id, LinkRoomUpdaterId);
        }
    }
}
