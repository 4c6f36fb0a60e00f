/*
 * Tracks changes to Revit rooms, spaces and areas and syncs them with galteNix. Revit calls
 * LinkRoomUpdater.Execute, which hands the element ids to the added, deleted and updated handlers
 * while the current command data is set. UpdatedElementUpdater does not sync at once: it queues
 * element unique ids and lets an EventTrickler call a batch step, which runs on Revit's task
 * queue. That step fetches database items on a background task and then queues the parameter sync
 * back to Revit. Writes are made with TrackChangesSuppressed set, which Execute checks, so the
 * updater skips the changes it makes itself.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Domain;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Multithreading;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Integration.Desktop;
using Torvoza.Galtenix.Classes;
using RoomLevel = Domain.RoomLevel;
using Action = System.Action;
using Room = Domain.Room;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Updater
{
  /// <summary>
  /// Links Revit rooms, spaces and areas to galteNix. Each change event is passed to the added,
  /// deleted and updated handlers in turn.
  /// </summary>
  internal class LinkRoomUpdater : IUpdater
  {
    private readonly UpdaterId updaterId;
    private readonly IDeleteElementUpdater deleteElementUpdater;
    private readonly IAddElementUpdater addedElementUpdater;
    private readonly IUpdateElementUpdater updateElementUpdater;

    public LinkRoomUpdater(AddInId id, Func<Mediator> mediatorFunc, IMessageBoxService messageBoxService,
      Lazy<IInjectionFactory<IColumnBuilder<Room>>> createRoomColumnBuilderFactory,
      Lazy<IInjectionFactory<IColumnBuilder<RoomTemplate>>> createRoomTemplateColumnBuilderFactory)
    {
      // The updater id pairs the add-in id with the fixed GUID below, so Revit sees the same id on
      // every session.
      updaterId = CreateUpdaterId(id);

      deleteElementUpdater = new DeleteElementUpdater();
      updateElementUpdater = new UpdatedElementUpdater();
      addedElementUpdater = new AddedElementUpdater(mediatorFunc, createRoomColumnBuilderFactory, messageBoxService,
        createRoomTemplateColumnBuilderFactory);
    }

    public static bool PluginIsCreatingRooms { get; set; }

    public void Execute(UpdaterData updaterData)
    {
      // Without an open galteNix project, there is nothing to sync against.
      if (ProjectBase.CurrentInstance == null) return;
      // Returns early while tracking is switched off or suppressed; the sync code below sets the
      // suppression flag during its own writes.
      if (GaltenixRevitPlugin.Plugin.TrackChangesSuppressed || !GaltenixRevitPlugin.Plugin.TrackChangesRunning)
      {
        return;
      }
      var cmdData = new RevitUpdateCommandData(updaterData);
      try
      {
        // Makes this change's data the current command context for the handlers, and the finally
        // block clears it even if a handler throws.
        CurrentRevitCommandData.SetCurrent(cmdData, null);

        // Handlers run in this order and each receives the id set it is given here.
        addedElementUpdater.HandleElementChanges(cmdData, updaterData.GetAddedElementIds());
        deleteElementUpdater.HandleElementChanges(cmdData, updaterData.GetModifiedElementIds());
        updateElementUpdater.HandleElementChanges(cmdData, updaterData.GetModifiedElementIds());
      }
      catch (Exception ex)
      {
        // Errors are handed to the shared error handling rather than thrown out of Execute.
        CommandErrorHandling.HandleException(ex);

      }
      finally
      {
        CurrentRevitCommandData.ClearCurrent();
      }
    }

    
    /// <summary>
    /// A brief description of the Updater to the end user.
    /// This description is shown in the Add-In manager when the user hovers over the Updater in the list.
    /// </summary>
    /// <returns>Updater's description</returns>
    public string GetAdditionalInformation()
    {
      return "Updater that tracks changes for rooms/spaces/areas to galteNix";
    }

    /// <summary>
    /// The priority for the Updater relative to other Updaters. 
    /// This helps us choose which Updater has priority when an Element is modified 
    /// which belongs to more than one Updater.
    /// </summary>
    public ChangePriority GetChangePriority()
    {
      return ChangePriority.RoomsSpacesZones;
    }

    /// <summary>
    /// The unique ID for the Updater.
    /// </summary>
    /// <returns>UpdaterId for this updater</returns>
    public UpdaterId GetUpdaterId()
    {
      return updaterId;
    }
    
    /// <summary>
    /// Simple name for this updater.
    /// </summary>
    public string GetUpdaterName()
    {
      return "Room updater";
    }
    
    private static readonly Guid LinkRoomUpdaterId = new Guid("7AD0D508-6485-4aca-83C2-5D876E57AFDD");

    private static UpdaterId CreateUpdaterId(AddInId id)
    {
      return new UpdaterId(id, LinkRoomUpdaterId);
    }
  }

  /// <summary>
  /// Holds one changed spatial element with its galteNix item and sync config. The item is loaded
  /// lazily through ItemFunc so the fetch can run on a background thread before the sync reads
  /// Item.
  /// </summary>
  public class UpdatedElement<TDbITem> : IFetchDatabaseItems
    where TDbITem : IParametricItem, IPermissionCheck
  {
    private TDbITem item;
    private bool hasFetched;

    public string Label { get; set; }

    public IAttributeConfigurationExtended Config { get; set; }

    public TDbITem Item
    {
      get
      {
        // Reading Item triggers the fetch when it has not yet run, so a sync action still gets its
        // item if the background fetch was skipped.
        FetchDbItem();
        return item;
      }
      set { item = value; }
    }

    public Func<TDbITem> ItemFunc { get; set; }
    public RevitSpatialElement SpatialElement { get; set; }
    public RevitSpatialElement CurrentElement { get; set; }
    public bool UpdateAllRelatedElements { get; set; }

    public IRevitCommandData CommandData { get; set; }

    public void FetchDbItem()
    {
      // Fetches at most once: a set item, a missing ItemFunc or an earlier call stops it, and
      // hasFetched keeps a null result from causing a second call.
      if (hasFetched || item != null || ItemFunc == null) return;
      item = ItemFunc();
      hasFetched = true;
    }

    public List<RevitSpatialElement> SpatialElements { get; } = new List<RevitSpatialElement>();
  }

  /// <summary>
  /// Updater class implementing external updater interface.
  /// </summary>
  public class UpdatedElementUpdater : ElementUpdater, IUpdateElementUpdater, ITaskOwner
  {
    /// <summary>
    /// Delay handed to EventTrickler; changes arriving in this window are collected and handled
    /// together in one batch.
    /// </summary>
    const int BatchUpdateInterval = 5000;

    readonly EventTrickler eventTrickler;
    /// <summary>
    /// Stores unique ids, not ElementIds, so the batch step can look elements up again later in the
    /// active document.
    /// </summary>
    readonly ConcurrentStack<string> syncQueue = new ConcurrentStack<string>();

    public UpdatedElementUpdater()
    {
      // Clearing the queue when the project closes drops ids still waiting from that project.
      GaltenixRevitPlugin.Plugin.CloseProject += PluginOnCloseProject;
      eventTrickler = new EventTrickler(BatchHandleElementChanges, BatchUpdateInterval);
    }

    public void SetTaskExecuting(string message)
    {
    }

    public void SetTaskFinished()
    {
    }

    public override void HandleElementChanges(IRevitCommandData commandData, ICollection<ElementId> elementIds)
    {
      // Keeps only placed elements with a Location; unplaced rooms, spaces and areas are ignored.
      var elements = elementIds.Select(i => (SpatialElement) commandData.Document.GetElement(i)).Where(i=> i?.Location != null).Select(i => i.UniqueId);
      if (!elements.Any()) return;

      // Pushes the ids and schedules the batch, which the trickler runs after BatchUpdateInterval.
      syncQueue.PushRange(elements.ToArray());
      eventTrickler.ScheduleEvent();
    }

    private void BatchHandleElementChanges()
    {
      // The array is sized from Count before popping; if fewer ids come off, the remaining slots
      // stay null and IgnoreNulls drops them.
      string[] elements = new string[syncQueue.Count];
      syncQueue.TryPopRange(elements);
      GaltenixRevitPlugin.EnqueueOneTimeTask(
        uiApplication => HandleElementChanged(uiApplication.ActiveUIDocument.Document,
          elements.IgnoreNulls().Distinct()), this);
    }
    
    /// <summary>
    /// Sorts each element into a room/space or an area and builds a fetcher and a sync action for
    /// it; the fetches run off the Revit thread, and the sync actions are queued back onto it.
    /// </summary>
    private void HandleElementChanged(Document doc, IEnumerable<string> elements)
    {
      var cmdData = new RevitIdlingCommandData(doc);
      var dbItemsFetchers = new LinkedList<IFetchDatabaseItems>();
      var syncActions = new LinkedList<Action>();
      var levels = new List<UpdatedElement<RoomLevel>>();
      foreach (var uniqueId in elements)
      {
        var revitElement = (SpatialElement) doc.GetElement(uniqueId);
        // Elements deleted or unplaced since they were queued come back null or without Location
        // and are skipped.
        if(revitElement?.Location == null) continue;
        if (revitElement is Autodesk.Revit.DB.Architecture.Room || revitElement is Autodesk.Revit.DB.Mechanical.Space)
        {
          //Update Rooms/Spaces
          var r = GetChangedDbItem<Room>(revitElement, ProjectBase.CurrentInstance.RoomBuilder, cmdData);
          dbItemsFetchers.AddLast(r);
          syncActions.AddLast(GetSyncActions(r, cmdData));
          continue;
        }

        if (revitElement is Area)
        {
          //Update Areas
          var l = GetChangedDbItem<RoomLevel>(revitElement, ProjectBase.CurrentInstance.RoomLevelBuilder, cmdData);
          
          //Make sure to only do the sync for a level once.
          if (levels.Any(a => a.SpatialElements.Any(se => se.Equals(new RevitSpatialElement(revitElement)))))
          {
            continue;
          }

          levels.Add(l);
          dbItemsFetchers.AddLast(l);
          syncActions.AddLast(GetSyncActions(l, cmdData));
        }
      }

      // Database loading runs as a long-running background task so Revit is not blocked while
      // items are fetched.
      var fetchDbItemsTask = Task.Factory.StartNew(() => dbItemsFetchers.ForEach(i => i.FetchDbItem()), TaskCreationOptions.LongRunning);
      fetchDbItemsTask.ContinueWith(t => ReportTaskException.ReportException(t), TaskContinuationOptions.OnlyOnFaulted);
      // Once fetching ends the sync actions are queued as a Revit task, since the writes below
      // need an open Revit transaction.
      var syncTask = fetchDbItemsTask.ContinueWith(t =>
      {
        GaltenixRevitPlugin.EnqueueOneTimeTask(a =>
        {
          syncActions.ForEach(i=> i?.Invoke());
        }, this);
      });
      // Faults from either task are reported through ReportTaskException rather than lost.
      syncTask.ContinueWith(t => ReportTaskException.ReportException(t), TaskContinuationOptions.OnlyOnFaulted);
    }

    private Action GetSyncActions<TDbITem>(UpdatedElement<TDbITem> updatedElement, IRevitCommandData commandData)
      where TDbITem : class, IParametricItem, IPermissionCheck
    {
      // Builds the deferred write-back for one element, to run later on the Revit task queue after
      // its item is fetched.
      return () =>
      {
        // Does nothing when the config or item is missing or the user lacks write access for the
        // item.
        if (updatedElement.Config == null || updatedElement.Item == null ||
            !HasWriteAccess(updatedElement.Config, updatedElement.Item, commandData)) return;
        // The document may have been closed between queuing and running; an invalid document ends
        // the action.
        if(!commandData.Document.IsValidObject) return;
        try
        {
          // Set before the transaction so Execute skips the parameter changes this sync makes; the
          // finally block always clears it.
          GaltenixRevitPlugin.Plugin.TrackChangesSuppressed = true;
          using (var t = new RevitTransaction(commandData.Document, "AutoSync with galteNix"))
          {
            // The element that receives the shared parameters is the single SpatialElement when
            // set, otherwise the first of SpatialElements.
            var main = updatedElement.SpatialElement?.RevitElement ??
                       updatedElement.SpatialElements.FirstOrDefault()?.RevitElement;
            updatedElement.Config.CreateInstanceSharedParameters(main, commandData.Document);
            var syncManager = new RevitSpatialElementBatchedSyncManager<TDbITem>(updatedElement.Config);
            // With UpdateAllRelatedElements every related element is synced and the single element
            // is passed as null; otherwise only SpatialElement is synced and the list is null.
            syncManager.SyncItemData(updatedElement.Item,
              updatedElement.UpdateAllRelatedElements ? null : updatedElement.SpatialElement,
              updatedElement.UpdateAllRelatedElements ? updatedElement.SpatialElements : null,
              updateGaltenix: true, newGaltenixItem: false, newExternalItem: false);
            t.Commit();
          }
        }
        catch (InvalidObjectException)
        {
          return;
        }
        catch (InternalException)
        {
          return;
        }
        finally
        {
          GaltenixRevitPlugin.Plugin.TrackChangesSuppressed = false;
        }
      };
    }

    void PluginOnCloseProject(object sender, EventArgs e)
    {
      syncQueue.Clear();
    }
  }
}
