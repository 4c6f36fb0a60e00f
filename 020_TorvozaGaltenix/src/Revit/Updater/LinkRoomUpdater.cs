/*
 * Revit updater for rooms, spaces and areas. Each Execute first notifies the edit views through
 * the mediator that the modified elements have changed. It then checks whether a project is open
 * and whether change tracking is running and not suppressed. If so, it publishes the updater data
 * as the current command data. It then passes the added IDs and then the modified IDs to the add,
 * delete and update handlers in that order, and clears the current data at the end.
 */
using System;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Integration.Concepts.Model;
using Frontend.Infrastructure.Notification;

namespace Torvoza.Galtenix.Revit.Updater
{
    internal class LinkRoomUpdater : IUpdater
    {
        private readonly Func<Mediator> mediatorFunc;
        /// <summary>
        /// This fixed GUID is combined with the add-in ID to form the UpdaterId that Revit uses to
        /// identify this updater.
        /// </summary>
        private static readonly Guid LinkRoomUpdaterId = new Guid("7AD0D508-6485-4aca-83C2-5D876E57AFDD");
        private readonly UpdaterId updaterId;
        private readonly IDeleteElementUpdater deleteElementUpdater;
        private readonly IAddElementUpdater addedElementUpdater;
        private readonly IUpdateElementUpdater updateElementUpdater;
        
        /// <summary>
        /// The two lazy factories are passed only to AddedElementUpdater, and the mediator function
        /// is also used by NotifyEdit.
        /// </summary>
        public LinkRoomUpdater(AddInId id, Func<Mediator> mediatorFunc,
            Lazy<Infrastructure.IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Domain.Room>>> createRoomColumnBuilderFactory,
            Lazy<Infrastructure.IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Domain.RoomTemplate>>> createRoomTemplateColumnBuilderFactory)
        {
            this.mediatorFunc = mediatorFunc;
            this.updaterId = CreateUpdaterId(id);
            this.deleteElementUpdater = new DeleteElementUpdater();
            this.updateElementUpdater = new UpdatedElementUpdater();
            this.addedElementUpdater = new AddedElementUpdater(mediatorFunc, createRoomColumnBuilderFactory, createRoomTemplateColumnBuilderFactory);
        }

        /// <summary>
        /// Static, so one value is shared by every updater instance.
        /// </summary>
        public static bool PluginIsCreatingRooms { get; set; }

        public void Execute(UpdaterData updaterData)
        {
            // This runs before the guard, so edit views are notified even when tracking is off,
            // suppressed or no project is open.
            this.NotifyEdit(updaterData);
            // UpdatedElementUpdater sets TrackChangesSuppressed while it writes its own
            // transaction, so those writes stop here.
            if (ProjectBase.CurrentInstance == null || GaltenixRevitPlugin.Plugin.TrackChangesSuppressed || !GaltenixRevitPlugin.Plugin.TrackChangesRunning)
                return;
            var commandData = new RevitUpdateCommandData(updaterData);
            try
            {
                // The command data is made current before any handler runs, and the finally block
                // clears it even when a handler throws.
                CurrentRevitCommandData.SetCurrent(commandData);
                this.addedElementUpdater.HandleElementChanges(commandData, updaterData.GetAddedElementIds());
                this.deleteElementUpdater.HandleElementChanges(commandData, updaterData.GetModifiedElementIds());
                this.updateElementUpdater.HandleElementChanges(commandData, updaterData.GetModifiedElementIds());
            }
            catch (Exception e)
            {
                // A failure in a handler is sent to CommandErrorHandling instead of propagating
                // out of Execute.
                CommandErrorHandling.HandleException(e);
            }
            finally
            {
                CurrentRevitCommandData.ClearCurrent();
            }
        }
        /// <summary>
        /// This is use to notify wpf edit views about changes in the revit model
        /// </summary>
        /// <param name="updaterData"></param>
        private void NotifyEdit(UpdaterData updaterData)
        {
            // Each modified ID is looked up in the updater's document and wrapped as a
            // RevitSpatialElement before filtering to IExternalItem.
            var modifiedItems = updaterData
                .GetModifiedElementIds()
                .Select(id => new RevitSpatialElement(updaterData.GetDocument().GetElement(id) as SpatialElement))
                .OfType<IExternalItem>()
                .ToList();
            // The mediator function is called on each notification, so whatever mediator it
            // returns at that moment receives the event.
            this.mediatorFunc().For<IExternalItem>().Edit.After.Fire(modifiedItems);
        }

        public string GetAdditionalInformation()
        {
            return "Updater that tracks changes for rooms/spaces/areas to galteNix";
        }

        public ChangePriority GetChangePriority()
        {
            // The priority Revit uses to order this updater among others.
            return ChangePriority.Rooms;
        }

        public UpdaterId GetUpdaterId()
        {
            return this.updaterId;
        }

        public string GetUpdaterName()
        {
            return "Room updater";
        }

        private static UpdaterId CreateUpdaterId(AddInId id)
        {
            return new UpdaterId(id, LinkRoomUpdaterId);
        }
    }
}
