/*
 * Batches Revit changes to rooms, spaces and areas and writes database data back to them.
 * HandleElementChanges pushes the unique IDs of placed spatial elements onto a concurrent stack
 * and schedules EventTrickler. When the trickler fires, the stack is drained into a one-time
 * plugin task. That task builds a fetcher and a sync action per element, loads database items on a
 * background task, and then enqueues the sync actions as another plugin task. Closing the project
 * empties the stack.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Frontend.Controls.WPF;
using Frontend.Infrastructure.Multithreading;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Integration.Desktop;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Updater
{
    public class UpdatedElementUpdater : ElementUpdater, IUpdateElementUpdater, ITaskOwner
    {
        /// <summary>
        /// Unique IDs wait here until the next batch; order is not kept and duplicates are removed
        /// when the batch is handled.
        /// </summary>
        private readonly ConcurrentStack<string> syncQueue = new ConcurrentStack<string>();
        private readonly EventTrickler eventTrickler;
        /// <summary>
        /// The interval passed to EventTrickler for grouping calls to ScheduleEvent into batches.
        /// </summary>
        private const int BatchUpdateInterval = 5000;

        public UpdatedElementUpdater()
        {
            // Subscribed for the life of the plugin, so IDs queued for one project are dropped on
            // close.
            GaltenixRevitPlugin.Plugin.CloseProject += this.PluginOnCloseProject;
            this.eventTrickler = new EventTrickler(this.BatchHandleElementChanges, BatchUpdateInterval);
        }

        /// <summary>
        /// ITaskOwner callbacks that do nothing here.
        /// </summary>
        public void SetTaskExecuting(string message)
        {
        }

        public void SetTaskFinished()
        {
        }

        public override void HandleElementChanges(IRevitCommandData commandData, ICollection<ElementId> elementIds)
        {
            // Elements that are not spatial, or that have no Location (for example unplaced ones),
            // are dropped.
            var spatialElementIds = elementIds
                .Select(i => commandData.Document.GetElement(i) as SpatialElement)
                .Where(i => i?.Location != null)
                .Select(i => i.UniqueId);

            // The query is deferred, so it is evaluated once by Any and once more by ToArray.
            if (!spatialElementIds.Any())
                return;

            this.syncQueue.PushRange(spatialElementIds.ToArray());
            this.eventTrickler.ScheduleEvent();
        }

        private void BatchHandleElementChanges()
        {
            // The array size is taken from the count at this moment. If fewer IDs are popped, the
            // spare slots stay null, which is why IgnoreNulls is used later. IDs pushed after this
            // line wait for the next batch.
            var elements = new string[this.syncQueue.Count];
            this.syncQueue.TryPopRange(elements);
            // The document is resolved when the task runs, from whichever document is active at
            // that time.
            GaltenixRevitPlugin.EnqueueOneTimeTask(uiApplication =>
                this.HandleElementChanged(uiApplication.ActiveUIDocument.Document, elements.IgnoreNulls().Distinct()),
                this);
        }

        private void HandleElementChanged(Document doc, IEnumerable<string> elements)
        {
            var commandData = new RevitIdlingCommandData(doc);

            var dbItemsFetchers = new LinkedList<IFetchDatabaseItems>();
            var syncActions = new LinkedList<Action>();

            foreach (var id in elements)
            {
                // IDs are resolved again because the element may have been deleted or unplaced
                // since it was queued.
                var element = doc.GetElement(id) as SpatialElement;
                if (element?.Location == null)
                    continue;

                // Spaces and rooms are built with RoomBuilder, and areas with RoomLevelBuilder.
                // Other spatial types are ignored.
                switch (element)
                {
                    case Autodesk.Revit.DB.Mechanical.Space _:
                    case Autodesk.Revit.DB.Architecture.Room _:
                        var updatedRoom = this
                            .GetChangedDbItem(element, ProjectBase.CurrentInstance.RoomBuilder, commandData);
                        dbItemsFetchers.AddLast(updatedRoom);
                        syncActions.AddLast(this.GetSyncActions(updatedRoom, commandData));
                        break;
                    case Autodesk.Revit.DB.Area _:
                        var updatedRoomLevel = this.GetChangedDbItem(element, ProjectBase.CurrentInstance.RoomLevelBuilder,
                            commandData);
                        dbItemsFetchers.AddLast(updatedRoomLevel);
                        syncActions.AddLast(this.GetSyncActions(updatedRoomLevel, commandData));
                        break;
                }
            }

            // Database loads run on a long-running background task. FetchDbItem caches each item,
            // so the sync actions later read Item without fetching it again.
            var fetchTask = Task.Factory.StartNew(() =>
            {
                dbItemsFetchers.ForEach(i => i.FetchDbItem());
            }, TaskCreationOptions.LongRunning);
            fetchTask.ContinueWith(t => t.ReportException(), TaskContinuationOptions.OnlyOnFaulted);

            // This continuation has no options, so the sync is enqueued even when the fetch
            // faulted. Items that were never loaded are then skipped by the null check in the
            // action.
            var syncTask = fetchTask.ContinueWith(t => GaltenixRevitPlugin.EnqueueOneTimeTask(a =>
            {
                // The sync actions run inside a plugin one-time task, in the order the elements
                // were listed.
                syncActions.ForEach(i => i?.Invoke());
            }, this));
            syncTask.ContinueWith(t => t.ReportException(), TaskContinuationOptions.OnlyOnFaulted);
        }

        private Action GetSyncActions<TDbITem>(UpdatedElement<TDbITem> updatedElement,
            IRevitCommandData commandData)
            where TDbITem : class, IParametricItem, IPermissionCheck
        {
            return () =>
            {
                // Nothing is written without a config, a loaded item and write access.
                if (updatedElement.Config == null || updatedElement.Item == null ||
                    !this.HasWriteAccess(updatedElement.Config, updatedElement.Item, commandData))
                {
                    return;
                }

                try
                {
                    // Suppressing tracking makes LinkRoomUpdater.Execute return early for this
                    // transaction, so the write does not loop back into another sync. The finally
                    // block always clears the flag.
                    GaltenixRevitPlugin.Plugin.TrackChangesSuppressed = true;
                    using (var transaction = new RevitTransaction(commandData.Document, "AutoSync with galteNix"))
                    {
                        // The single spatial element is used when present; otherwise the first
                        // related element is used to create the shared parameters.
                        var revitElement = updatedElement.SpatialElement?.RevitElement ??
                                           updatedElement.SpatialElements.FirstOrDefault()?.RevitElement;

                        updatedElement.Config.CreateInstanceSharedParameters(revitElement, commandData.Document);
                        var dataManager = new RevitSpatialElementBatchedSyncManager<TDbITem>(updatedElement.Config);
                        // Exactly one target is passed: either the single element or the full list
                        // of related elements, as UpdateAllRelatedElements decides.
                        dataManager.SyncItemData(updatedElement.Item,
                            updatedElement.UpdateAllRelatedElements ? null : updatedElement.SpatialElement,
                            updatedElement.UpdateAllRelatedElements ? updatedElement.SpatialElements : null);
                        transaction.Commit();
                    }
                }
                finally
                {
                    GaltenixRevitPlugin.Plugin.TrackChangesSuppressed = false;
                }
            };
        }

        private void PluginOnCloseProject(object sender, EventArgs e)
        {
            // Drops IDs that have not been processed yet, so they are not synced against the next
            // project.
            this.syncQueue.Clear();
        }
    }
}
