/*
 * Mirrors the active Revit document's selection into the ExternalSelection held by the mediator
 * scope, from a task queued with the plugin. Each run reads the selected ids and resolves them to
 * elements. It then splits them, by the user's read rights, into spatial elements, typed instances
 * and element types, keeping only instances and types whose type has a category. For each kind the
 * ids last published are stored and compared with the new set; only a changed kind is rebuilt
 * through the selection builder and published. Reset, called on a force-refresh message and on
 * Dispose, forgets the stored ids so the next run publishes again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Revit.Classes;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit
{
    /// <summary>
    /// As an ITaskOwner it identifies its queued work to EnqueueTask and CancelAllTasks; its
    /// SetTaskExecuting and SetTaskFinished do nothing.
    /// </summary>
    internal sealed class GlobalDocumentSelectionHandler : ITaskOwner, IDisposable
    {
        private readonly Mediator scope;
        private readonly Func<IUserPermission> currentPermissions;

        private readonly Func<ISelectionBuilder> getSelectionBuilder;
        private readonly IMessenger messenger;
        /// <summary>
        /// Set true when SetExternalSelection publishes a non-empty set; set false only by the
        /// clearing branch in SelectionUpdater and by Reset.
        /// </summary>
        private bool hasSelection;


        /// <summary>
        /// Ids of the kind last published, compared with each run's selection to decide whether to
        /// rebuild.
        /// </summary>
        private ReadOnlyList<ElementId> lastSelectedRoomIds = ReadOnlyList.Empty<ElementId>();
        private ReadOnlyList<ElementId> lastSelectedInstanceIds = ReadOnlyList.Empty<ElementId>();
        private ReadOnlyList<ElementId> lastSelectedElementTypeIds = ReadOnlyList.Empty<ElementId>();
        private ReadOnlyList<ElementId> lastSelectedSystemIds = ReadOnlyList.Empty<ElementId>();


        public GlobalDocumentSelectionHandler(Mediator scope, IMessenger messenger, Func<ISelectionBuilder> getSelectionBuilder,
                                              Func<IUserPermission> currentPermissions)
        {
            this.scope = scope;
            this.currentPermissions = currentPermissions;
            this.getSelectionBuilder = getSelectionBuilder;
            this.messenger = messenger;

            // The task is owned by this handler so Dispose can cancel it; a force-refresh message
            // clears the stored ids.
            GaltenixRevitPlugin.EnqueueTask(SelectionUpdaterTask, this);
            messenger.SubscribeTo<ForceRefreshContentPaneEvent>(OnForceRefresh);
        }

        /// <summary>
        /// After this, the next run sees every non-empty kind as changed, so the same two rooms
        /// still selected are published again.
        /// </summary>
        public void Reset()
        {
            this.lastSelectedRoomIds = ReadOnlyList.Empty<ElementId>();
            this.lastSelectedInstanceIds = ReadOnlyList.Empty<ElementId>();
            this.lastSelectedElementTypeIds = ReadOnlyList.Empty<ElementId>();
            this.lastSelectedSystemIds = ReadOnlyList.Empty<ElementId>();
            this.hasSelection = false;
        }

        public void UnsubscribeFromEvents()
        {
            this.messenger.UnsubscribeFrom<ForceRefreshContentPaneEvent>(this);
        }

        public void SetTaskExecuting(string message)
        {
        }

        public void SetTaskFinished()
        {
        }

        public void Dispose()
        {
            Reset();
            GaltenixRevitPlugin.CancelAllTasks(this);
        }

        private void SelectionUpdaterTask(UIApplication uiApp)
        {
            // Nothing is read or changed while no one is logged in, while the external selection
            // has no subscribers, or for a family document.
            if (!GaltenixRevitPlugin.Plugin.IsLoggedIn)
            {
                return;
            }

            if (!this.scope.For<ExternalSelection>().Selection.HasSubscribers)
            {
                return;
            }

            UIDocument uiDocument = uiApp.ActiveUIDocument;
            ICollection<ElementId> selectedElementIds = uiDocument.Selection.GetElementIds();
            Document doc = uiDocument.Document;

            if (doc.IsFamilyDocument)
            {
                return;
            }
            // Nothing selected and nothing stored means nothing to publish or clear; a non-empty
            // stored list lets an emptied selection through so the handlers can empty it.
            if (AllEmpty(selectedElementIds, this.lastSelectedInstanceIds, this.lastSelectedElementTypeIds, this.lastSelectedRoomIds,
                         this.lastSelectedSystemIds))
            {
                return;
            }

            // One command data object is built per run and shared by every builder call.
            this.SelectionUpdater(doc, selectedElementIds.AsReadOnly(), new RevitIdlingCommandData(doc));
        }

        private void SelectionUpdater(Document doc, IReadOnlyCollection<ElementId> selectedElementsIds,
                                      RevitIdlingCommandData data)
        {
            ReadOnlyList<Element> selectedElements = selectedElementsIds.Select(x => doc.GetElement(x)).IgnoreNulls().AsReadOnly();
            IUserPermission permissions = this.currentPermissions();

            // Spatial Elements
            ReadOnlyList<SpatialElement> selectedRooms = ReadOnlyList.Empty<SpatialElement>();
            ReadOnlyList<ElementType> selectedElementTypes = ReadOnlyList.Empty<ElementType>();
            ReadOnlyList<Element> selectedInstances = ReadOnlyList.Empty<Element>();

            // A kind without read rights stays empty, so its stored ids are emptied and it is not
            // published.
            if (permissions.RoomRights.HasReadPermission())
            {
                selectedRooms = selectedElements.OfType<SpatialElement>().AsReadOnly();
            }

            // The equipment read right gates both instances and element types.
            if (permissions.EquipmentRights.HasReadPermission())
            {
                selectedInstances = selectedElements.Where(x => !(x is MEPSystem) &&
                                                                x.HasElementType() &&
                                                                this.HasCategory(x.GetElementType())).AsReadOnly();

                selectedElementTypes = selectedElements.OfType<ElementType>().Where(x => this.HasCategory(x)).AsReadOnly();
            }
            // Example: the user deselects everything after a room was published; all lists are
            // empty and hasSelection is true, so the selection is cleared but the stored room ids
            // stay. On the next run with the same empty input, hasSelection is false, so the
            // handlers run and empty the stored ids.
            if (this.AllEmpty<Element>(selectedRooms, selectedInstances, selectedElementTypes) && this.hasSelection)
            {
                this.scope.For<ExternalSelection>().Selection.Clear();
                this.hasSelection = false;
                return;
            }

            // All three publish through the same Selection, so when several kinds change in one
            // run they are published in this order.
            this.HandleRoomSelectionChange(data, selectedRooms);
            this.HandleOccurrenceSelectionChange(data, selectedInstances);
            this.HandleArticleSelectionChange(data, selectedElementTypes);
        }

        private void HandleRoomSelectionChange(RevitIdlingCommandData data, ReadOnlyList<SpatialElement> selectedRooms)
        {
            // When the kind goes from some rooms to none, only the stored ids are emptied; the
            // external selection is not touched here.
            if (this.lastSelectedRoomIds.Any() && selectedRooms.Empty())
            {
                this.lastSelectedRoomIds = ReadOnlyList<ElementId>.Empty;
                return;
            }
            // Example: stored {1,2} and selected {2,1} give equal counts and no missing id, so
            // nothing is republished; selected {1,3} fails on 3 and is rebuilt.
            if (this.lastSelectedRoomIds.Count != selectedRooms.Count ||
                selectedRooms.Any(x => !this.lastSelectedRoomIds.Contains(x.Id)))
            {
                this.lastSelectedRoomIds = selectedRooms.Select(x => x.Id).AsReadOnly();
                IReadOnlyCollection<ExternalSelection> selection = this.CreateSpatialElementSelection(data, selectedRooms);

                this.SetExternalSelection(selection);
            }
        }

        /// <summary>
        /// Same change test as for rooms; elements are wrapped as RevitInstance before the builder
        /// is called.
        /// </summary>
        private void HandleOccurrenceSelectionChange(RevitIdlingCommandData data, ReadOnlyList<Element> selectedInstances)
        {
            if (this.lastSelectedInstanceIds.Any() && selectedInstances.Empty())
            {
                this.lastSelectedInstanceIds = ReadOnlyList.Empty<ElementId>();
                return;
            }

            if (this.lastSelectedInstanceIds.Count != selectedInstances.Count ||
                selectedInstances.Any(x => !this.lastSelectedInstanceIds.Contains(x.Id)))
            {
                this.lastSelectedInstanceIds = selectedInstances.Select(x => x.Id).AsReadOnly();
                IReadOnlyCollection<ExternalSelection> selection =
                    this.CreateRevitInstanceSelection(data, selectedInstances.Select(x => new RevitInstance(x)).AsList());

                this.SetExternalSelection(selection);
            }
        }

        private void HandleArticleSelectionChange(RevitIdlingCommandData data, ReadOnlyList<ElementType> selectedElementTypes)
        {
            if (this.lastSelectedElementTypeIds.Any() && selectedElementTypes.Empty())
            {
                this.lastSelectedElementTypeIds = ReadOnlyList.Empty<ElementId>();
                return;
            }

            if (this.lastSelectedElementTypeIds.Count != selectedElementTypes.Count ||
                selectedElementTypes.Any(x => !this.lastSelectedElementTypeIds.Contains(x.Id)))
            {
                this.lastSelectedElementTypeIds = selectedElementTypes.Select(x => x.Id).AsReadOnly();
                IReadOnlyCollection<ExternalSelection> selection = this.CreateElementTypeSelection(data, selectedElementTypes);

                this.SetExternalSelection(selection);
            }
        }

        private IReadOnlyCollection<ExternalSelection> CreateElementTypeSelection(RevitIdlingCommandData data,
                                                                                  IEnumerable<ElementType> selectedElementTypes)
        {
            IReadOnlyCollection<ExternalSelection> selection = this.getSelectionBuilder()
                                                                   .CreateElementTypeSelection(data,
                                                                                               selectedElementTypes.Select(
                                                                                                                        x =>
                                                                                                                        new RevitElementType(
                                                                                                                            x)).AsList());
            return selection.AsReadOnly();
        }

        private IReadOnlyCollection<ExternalSelection> CreateRevitInstanceSelection(RevitIdlingCommandData data,
                                                                                    IEnumerable<RevitInstance> newRevitSelection)
        {
            IReadOnlyCollection<ExternalSelection> selection = this.getSelectionBuilder().CreateInstanceSelection(data, newRevitSelection);
            return selection.AsReadOnly();
        }

        private IReadOnlyCollection<ExternalSelection> CreateSpatialElementSelection(RevitIdlingCommandData data,
                                                                                     IEnumerable<SpatialElement> selectedRooms)
        {
            IReadOnlyCollection<ExternalSelection> selection = this.getSelectionBuilder().CreateSpatialElementSelection(data,
                                                                                                                        selectedRooms.Select(
                                                                                                                                          x =>
                                                                                                                                          new RevitSpatialElement
                                                                                                                                              (x)).AsList());
            return selection;
        }

        /// <summary>
        /// An empty result from the builder clears the shared selection but leaves hasSelection as
        /// it was; the return value is ignored by the callers here.
        /// </summary>
        private bool SetExternalSelection(IReadOnlyCollection<ExternalSelection> newSelection)
        {
            if (newSelection.Any())
            {
                this.scope.For<ExternalSelection>().Selection.Set(newSelection);
                this.hasSelection = true;
                return true;
            }
            this.scope.For<ExternalSelection>().Selection.Clear();
            return false;
        }

        private bool HasCategory(ElementType elementType)
        {
            return elementType.Category != null;
        }

        /// <summary>
        /// Only forgets the stored ids; the next task run does the publishing.
        /// </summary>
        private void OnForceRefresh(ForceRefreshContentPaneEvent obj)
        {
            this.Reset();
        }

        /// <summary>
        /// Stops at the first non-empty collection. With no collections it returns true, and a null
        /// collection makes Any throw ArgumentNullException.
        /// </summary>
        private bool AllEmpty<T>(params IEnumerable<T>[] collections)
        {
            foreach (IEnumerable<T> c in collections)
            {
                if (c.Any())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
