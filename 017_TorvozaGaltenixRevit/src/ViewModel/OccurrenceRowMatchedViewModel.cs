/*
 * Shows one galteNix item paired with its Revit family instances as a row, and offers actions that
 * reconcile the two sides. Labels and context menu entries are rebuilt from the MatchedOccurrence
 * on every read, chiefly from its instance collections and DbQuantityMargin. Each action either
 * adjusts the galteNix quantity or places or deletes family instances inside one Revit
 * transaction, then updates the occurrence's collections. RefreshView re-raises the bound
 * properties afterwards. The container view model assigns the delegate properties, and these
 * callbacks are how results such as placed or deleted instance ids leave the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Beyond the lazily built selection command, nothing is cached: every label and menu getter
    /// reads the current MatchedOccurrence state.
    /// </summary>
    public class OccurrenceRowMatchedViewModel : OccurrenceRowViewModel
    {
        #region / fields - private /

        /// <summary>
        /// Supplies the key attribute definition written into newly placed instances; when it is
        /// null, placement stops with a dialog before any transaction starts.
        /// </summary>
        private readonly AttributeConfiguration instanceConfig;
        /// <summary>
        /// Set by EnableLinking and cleared by DisableLinking; the selection command forwards the
        /// row only while this is true.
        /// </summary>
        private bool isInLinkMode;
        private DelegateCommand onItemSelectedCommand;

        #endregion / fields - private /

        #region / properties - public /

        /// <summary>
        /// base class property override!
        /// </summary>
        public override DelegateCommand OnItemSelectedCommand
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards.
                return this.onItemSelectedCommand ??
                       (this.onItemSelectedCommand = new DelegateCommand(o =>
                           {
                               // Outside link mode, or with no handler assigned, selecting the row
                               // does nothing.
                               if (this.isInLinkMode && this.OnOccurrenceSelected != null)
                               {
                                   this.OnOccurrenceSelected(this);
                               }
                           }));
            }
        }

        /// <summary>
        /// base class property override!
        /// </summary>
        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // A new list is built on every read, so RefreshView raising ContextMenuItems is
                // enough for a bound menu to show the current options.
                var items = new List<ContextMenuItemViewModel>();
                
                // Split and Unlink exclude each other: Unlink is offered only when no unlinked
                // matched instances remain and at least one linked instance exists.
                if (this.MatchedOccurrence.MatchedInstances.Any())
                {
                    if (this.OnSplitButtonPressed != null)
                    {
                        items.Add(new ContextMenuItemViewModel("Split", new RevitDelegateCommand(o => this.OnSplitButtonPressed(this))));
                    }
                }
                else if (this.MatchedOccurrence.LinkedInstances.Any() && this.OnUnlinkButtonPressed != null)
                {
                    // Only linked entries that are Revit instance wrappers are handed to the
                    // handler.
                    items.Add(new ContextMenuItemViewModel("Unlink", new RevitDelegateCommand(o => this.OnUnlinkButtonPressed(this, this.MatchedOccurrence.LinkedInstances.OfType<RevitExternalInstanceWrapper>()))));
                }
                // Requires a unique room article with a list type; the quantity_id attribute value
                // is unboxed to int, so it must hold an int.
                if (this.MatchedOccurrence.DbItem is UniqueRoomArticleOccurrence && this.MatchedOccurrence.DbItem.ListType != null)
                {
                    items.Add(new ContextMenuItemViewModel("Open in galteNix", new RevitDelegateCommand(o => this.OnShowInGaltenixButtonPressed((int)this.MatchedOccurrence.DbItem.GetAttribute("quantity_id").Value, this.MatchedOccurrence.DbItem.ListType.Value))));
                }

                if (this.MatchedOccurrence.TotalInstancesCount > 0 && this.OnInstancesToBeSelected != null)
                {
                    // Hands the handler the unique ids of every instance, linked and unlinked
                    // alike.
                    items.Add(new ContextMenuItemViewModel("Select", new RevitDelegateCommand(o => this.OnInstancesToBeSelected(this.MatchedOccurrence.AllInstances.OfType<RevitExternalInstanceWrapper>().Select(i => i.UniqueId)))));
                }

                // With no instances at all, the only options are deleting the galteNix item or
                // adding to the model. Update options show up only when instances exist and the
                // quantities differ.
                if (this.MatchedOccurrence.TotalInstancesCount == 0)
                {
                    if (this.MatchedOccurrence.DbItem.IsEditable && this.OnDeleteButtonPressed != null)
                    {
                        items.Add(new ContextMenuItemViewModel("Delete from galteNix", new RevitDelegateCommand(o => this.OnDeleteButtonPressed(this.MatchedOccurrence.DbItem))));
                    }
                    // Adding needs a Revit article wrapper that reports IsAddable, as well as a
                    // handler.
                    if (this.MatchedOccurrence.ExternalArticle is RevitExternalArticleWrapper && ((RevitExternalArticleWrapper)this.MatchedOccurrence.ExternalArticle).IsAddable && this.OnUpdateModelButtonPressed != null)
                    {
                        items.Add(new ContextMenuItemViewModel("Add to Model", new RevitDelegateCommand(o => this.OnUpdateModelButtonPressed(this))));
                    }
                }
                else if (this.MatchedOccurrence.DbQuantityMargin != 0)
                {
                    // Unlike the other entries, no handler check is needed here because the
                    // command calls AdjustGaltenixItems on this row directly.
                    if (this.MatchedOccurrence.DbItem.IsEditable)
                    {
                        items.Add(new ContextMenuItemViewModel("Update galteNix", new RevitDelegateCommand(o => this.AdjustGaltenixItems())));
                    }
                    
                    if (this.MatchedOccurrence.ExternalArticle is RevitExternalArticleWrapper && this.OnUpdateModelButtonPressed != null)
                    {
                        // A negative margin means the model holds more instances than galteNix, so
                        // updating deletes and needs no IsAddable; a positive margin places
                        // instances and does. Example: margin -2 is always offered, while margin 3
                        // is offered only when the article is addable.
                        if (this.MatchedOccurrence.DbQuantityMargin < 0 || ((RevitExternalArticleWrapper)this.MatchedOccurrence.ExternalArticle).IsAddable)
                        {
                            items.Add(new ContextMenuItemViewModel("Update Model", new RevitDelegateCommand(o => this.OnUpdateModelButtonPressed(this))));
                        }
                    }
                }
                return items;
            }
        }

        /// <summary>
        /// base class property override!
        /// </summary>
        public override string GaltenixLabel
        {
            // Example: a gross quantity of 4 and an article named Chair give "4 x Chair".
            get { return "{0} x {1}".FormatWith(this.MatchedOccurrence.DbItem.GrossQuantity, this.MatchedOccurrence.DbArticle.Name); }
        }

        /// <summary>
        /// Builds one "Label: value" line each for owner, priority and comment, then for every
        /// instance data attribute; missing attributes and empty values add no line.
        /// </summary>
        public string GaltenixDetailedLabel
        {
            get
            {
                var builder = new StringBuilder();
                this.GetOccurrenceValue("owner", builder);
                this.GetOccurrenceValue("priority", builder);
                this.GetOccurrenceValue("comment", builder);
                this.MatchedOccurrence.DbItem.Attributes.Where(p => p.Definition is OccurrenceInstanceDataAttributeDefinition).ForEach(p =>
                    {
                        this.GetOccurrenceValue(p.Definition.StringId, builder);
                    });

                return builder.ToString();
            }
        }

        /// <summary>
        /// base class property override
        /// </summary>
        public override string ModelLabel
        {
            get
            {
                var rMatchedHolder = this.MatchedOccurrence;
                // Example: three instances, with A and B linked and C not, give "3
                // instances:\nA\nB\nC (not linked)". The header appears only above one instance.
                // Each Aggregate is guarded by a count check because Aggregate without a seed
                // throws on an empty sequence.
                return (rMatchedHolder.TotalInstancesCount > 1 ? "{0} instances:\n".FormatWith(rMatchedHolder.TotalInstancesCount) : string.Empty) +
                       (rMatchedHolder.LinkedInstances.Count > 0 ? rMatchedHolder.LinkedInstances.Select(i => i.Label).Aggregate((x, y) => x + "\n" + y) : string.Empty) +
                       (rMatchedHolder.LinkedInstances.Count > 0 && rMatchedHolder.MatchedInstances.Count > 0 ? "\n" : string.Empty) +
                       (rMatchedHolder.MatchedInstances.Count > 0 ? rMatchedHolder.MatchedInstances.Select(i => i.Label + " (not linked)").Aggregate((x, y) => x + "\n" + y) : string.Empty);
            }
        }

        /// <summary>
        /// capacity of a room is calculated from equipment gross quantity
        /// </summary>
        public int Capacity
        {
            // Clamps the margin at zero, so margin 3 gives 3 and margin -2 gives 0;
            // PlaceMissingInstances uses this as the number of instances to create.
            get { return this.MatchedOccurrence.DbQuantityMargin > 0 ? this.MatchedOccurrence.DbQuantityMargin : 0; }
        }

        #endregion / properties - public /

        #region / delagate properties - public /

        /// <summary>
        /// The delegates have private getters, so only the container can assign them. Menu entries
        /// whose handler is null are hidden, but OnInstancesDeleted and OnInstancesPlaced are
        /// required and raise an exception if missing when a model update finishes.
        /// </summary>
        public Action<OccurrenceRowMatchedViewModel> OnOccurrenceSelected { private get; set; }

        public Action<IEnumerable<string>> OnInstancesPlaced { private get; set; }

        public Action<IEnumerable<string>> OnInstancesDeleted { private get; set; }

        public Action<int, int> OnShowInGaltenixButtonPressed { private get; set; }

        public Action OnItemsQuantityChanged { private get; set; }
        
        public Action<RoomArticleOccurrence> OnDeleteButtonPressed { private get; set; }

        public Action<OccurrenceRowMatchedViewModel> OnUpdateModelButtonPressed { private get; set; }

        public Action<OccurrenceRowMatchedViewModel> OnSplitButtonPressed { private get; set; }

        public Action<OccurrenceRowMatchedViewModel, IEnumerable<RevitExternalInstanceWrapper>> OnUnlinkButtonPressed { private get; set; }  

        #endregion / delagate properties - public /

        #region / properties - protected /

        /// <summary>
        /// Assigned only by the constructor; nearly every member dereferences it without a null
        /// check.
        /// </summary>
        protected MatchedOccurrence MatchedOccurrence { get; private set; }

        #endregion / properties - protected /
      
        #region / ctor /

        /// <summary>
        /// Neither argument is checked here; a null occurrence fails on the first label or menu
        /// read.
        /// </summary>
        public OccurrenceRowMatchedViewModel(MatchedOccurrence matchedOccurrence, AttributeConfiguration instanceConfig)
        {
            this.MatchedOccurrence = matchedOccurrence;
            this.instanceConfig = instanceConfig;
        }

        #endregion /ctor /

        #region / methods - public /

        /// <summary>
        /// a command invokes this handler to show all links that were matched within the active Revit session, when a user enters the link mode
        /// </summary>
        public void EnableLinking()
        {
            this.isInLinkMode = true;
        }

        /// <summary>
        /// a command invokes this handler to hide all links that were matched within the active Revit session, when a user leaves the link mode
        /// </summary>
        public void DisableLinking()
        {
            this.isInLinkMode = false;
        }

        /// <summary>
        /// do not invoke this method explicitly before changes had been done to the object of this class
        /// </summary>
        public void RefreshView()
        {
            // These names must match the property names exactly, or bound controls will not
            // re-read them.
            this.OnPropertyChanged("GaltenixLabel");
            this.OnPropertyChanged("ModelLabel");
            this.OnPropertyChanged("ContextMenuItems");
        }

        public void AdjustGaltenixItems()
        {
            // The view refreshes and listeners are notified only when the quantity adjustment
            // reports success; on failure the user gets a message box and the row is left as it
            // was.
            if (this.MatchedOccurrence.AdjustDbQuantity())
            {
                this.RefreshView();
                if(this.OnItemsQuantityChanged != null) this.OnItemsQuantityChanged();
            }
            else
            {
                MessageBox.Show("Unable to update galteNix with quantity. Please check the equipment list manually", "FF&E Update");
            }
        }

        /// <param name="roomUniqueId">matched instances will be adjusted for the selected room</param>
        public void AdjustModelItems(IRevitCommandData data, string roomUniqueId)
        {
            // A positive margin means galteNix asks for more than the model holds, so the missing
            // instances are placed. Zero or negative goes to deletion, and zero deletes nothing
            // because the loop there does not run.
            if (this.MatchedOccurrence.DbQuantityMargin > 0)
            {
                // Places Capacity instances, which here equals the positive margin.
                this.PlaceMissingInstances(data, roomUniqueId);
            }
            else
            {
                this.DeleteRedundantInstances(data);
            }
        }

        /// <summary>
        /// Returns false with errMsg filled on failure. On success errMsg is empty, the new wrapper
        /// is added to LinkedInstances and the view is refreshed; MatchedInstances is not touched.
        /// </summary>
        public bool LinkInstance(RevitInstance instanceToBeLinked, InstanceSyncManager syncManager, out string errMsg)
        {
            try
            {
                // The key data is written to the instance before the wrapper is added to
                // LinkedInstances. If the write fails or throws GaltenixException, the occurrence is
                // left unchanged.
                if (!syncManager.WriteKeyData(this.MatchedOccurrence.DbItem, instanceToBeLinked))
                {
                    errMsg = "Unable to write a key data to the family instance.";
                    return false;
                }
            }
            catch (GaltenixException ex)
            {
                errMsg = ex.Message;
                return false;
            }
            errMsg = string.Empty;
            // A new wrapper is built around the given instance rather than reusing an existing
            // one.
            this.MatchedOccurrence.LinkedInstances.Add(new RevitExternalInstanceWrapper(instanceToBeLinked));
            this.RefreshView();

            return true;
        }

        /// <summary>
        /// Catches any exception, not only GaltenixException. The occurrence's collections and the
        /// view stay unchanged here; RemoveLinkedInstances is the member that drops linked
        /// wrappers.
        /// </summary>
        public bool UnlinkInstance(RevitInstance instanceToBeUnlinked, InstanceSyncManager syncManager, out string errMsg)
        {
            try
            {
                syncManager.Unlink(this.MatchedOccurrence.DbItem, instanceToBeUnlinked);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }

            errMsg = string.Empty;
            return true;
        }

        public IEnumerable<RevitExternalInstanceWrapper> RemoveMatchedInstances()
        {
            // The ToList snapshot is taken before Clear, otherwise the returned sequence would be
            // enumerated after clearing and come back empty. Clear also removes entries that are
            // not Revit wrappers, which are not returned.
            var instances = this.MatchedOccurrence.MatchedInstances.OfType<RevitExternalInstanceWrapper>().ToList();
            this.MatchedOccurrence.MatchedInstances.Clear();
            this.RefreshView();
            return instances;
        }

        public IEnumerable<RevitExternalInstanceWrapper> RemoveLinkedInstances(IEnumerable<string> linkedInstanceIds)
        {
            // Materialized first so that LinkedInstances is not modified while the query over it
            // is still being enumerated; ids with no matching wrapper are ignored.
            var instances = this.MatchedOccurrence.LinkedInstances.OfType<RevitExternalInstanceWrapper>()
                .Where(i => linkedInstanceIds.Contains(i.UniqueId)).ToList();

            instances.ForEach(i => this.MatchedOccurrence.LinkedInstances.Remove(i));
            this.RefreshView();
            return instances;
        }

        #endregion / methods - public /

        #region / methods - private /

        /// <summary>
        /// Deletes instances one per pass inside a single transaction, taking unlinked matched
        /// instances before linked ones, until DbQuantityMargin, re-read each pass, is no longer
        /// negative. Example: margin -2 with matched M and linked L1, L2 deletes M and then L1.
        /// </summary>
        private void DeleteRedundantInstances(IRevitCommandData data)
        {
            // The name uses the absolute margin, so -2 gives "Deleted 2 instances of ...".
            var transaction = RevitUtils.InitializeTransaction(data.Document,
                "Deleted {0} instances of \"{1}\"".FormatWith(Math.Abs(this.MatchedOccurrence.DbQuantityMargin), this.MatchedOccurrence.ExternalArticle.Label));

            if (transaction.Start() != TransactionStatus.Started)
            {
                TaskDialog.Show("Unable to start transaction",
                                "Unable to start a transaction in Revit for deletin family instances from the room.");
                return;
            }

            var instanceIds = new List<string>();
            while (this.MatchedOccurrence.DbQuantityMargin < 0)
            {
                if (this.MatchedOccurrence.MatchedInstances.OfType<RevitExternalInstanceWrapper>().Any())
                {
                    var query = this.MatchedOccurrence.MatchedInstances.OfType<RevitExternalInstanceWrapper>().First();
                    if (!this.DeleteExternalItem(data, query))
                    {
                        TaskDialog.Show("Unable to delete an instance",
                                        "Unable to delete a family instance from the model. Aborting.");
                        // Rolling back undoes, in the model, every deletion made in earlier passes
                        // of this loop.
                        transaction.RollBack();
                        return;
                    }

                    instanceIds.Add(query.UniqueId);
                    this.MatchedOccurrence.MatchedInstances.Remove(query);
                }
                else
                {
                    var query = this.MatchedOccurrence.LinkedInstances.OfType<RevitExternalInstanceWrapper>().First();
                    if (!this.DeleteExternalItem(data, query))
                    {
                        TaskDialog.Show("Unable to delete an instance",
                                        "Unable to delete a family instance from the model. Aborting.");
                        transaction.RollBack();
                        return;
                    }

                    instanceIds.Add(query.UniqueId);
                    this.MatchedOccurrence.LinkedInstances.Remove(query);
                }
            }

            // If the commit does not succeed, the view is not refreshed and no handler is called.
            if (transaction.CommitWithChecks(data.Document) != TransactionStatus.Committed)
            {
                TaskDialog.Show("Unable to complete a transaction",
                                "Was not able to complete a transaction of deleting family instances from the model. Aborting.");
                return;
            }

            this.RefreshView();
            // This check runs after the commit, so a missing handler throws with the deletions
            // already saved in the model.
            if (this.OnInstancesDeleted == null)
            {
                throw new ApplicationException("An event handler for \"OnInstancesDeleted\" event has to be defined in the container view model before reashing this point.");
            }

            // Reports the unique ids of every deleted instance, in deletion order.
            this.OnInstancesDeleted(instanceIds);
        }

        /// <summary>
        /// Creates Capacity new instances at the room's location point on the room's level, writes
        /// the key data into each one, and links them to the occurrence only after the transaction
        /// commits.
        /// </summary>
        private void PlaceMissingInstances(IRevitCommandData data, string roomUniqueId)
        {
            var doc = data.Document;
            if (this.instanceConfig == null)
            {
                TaskDialog.Show("Invalid instances configuration",
                               "No valid attribute configuration found! Please make sure that at least one valid configuration exists.",
                               TaskDialogCommonButtons.Ok);
                return;
            }

            // Checked before the cast below; an article of another wrapper type would still make
            // that cast throw.
            if (this.MatchedOccurrence.ExternalArticle == null)
            {
                throw new ApplicationException(
                    "A family symbol should be defined for an item that is about to be placed.");
            }

            var symbol = doc.GetElement(((RevitExternalArticleWrapper)this.MatchedOccurrence.ExternalArticle).UniqueId) as
                         FamilySymbol;
            if (symbol == null)
            {
                TaskDialog.Show("Symbol is not found", "Selected family symbol could not be found in the model.");
                return;
            }

            // Any spatial element found by this id is accepted, not only a room.
            var room = doc.GetElement(roomUniqueId) as SpatialElement;
            if (room == null)
            {
                TaskDialog.Show("Room is not found",
                               "A room where the family instances are supposed to be placed is not found in the model. Aborting.");
                return;
            }

            // Placeholder {2} takes Capacity, so three chairs for a lobby read "Adding 3 "Chair"
            // to room "Lobby"".
            Transaction transaction = RevitUtils.InitializeTransaction(doc,
                "Adding {2} \"{0}\" to room \"{1}\"".FormatWith(symbol.Name, room.Name,
                                                                 this.Capacity));

            if (transaction.Start() != TransactionStatus.Started)
            {
                TaskDialog.Show("Unable to start transaction",
                                "Unable to start a transaction in Revit for adding family instances to the room.");
                return;
            }

            var instancesToBeMatched = new List<string>();
            var linkedInstances = new List<RevitExternalInstanceWrapper>();
            // Every instance is created at the same point: the room's location point.
            for (var i = 0; i < Capacity; i++)
            {
                // The cast throws if the room's location is not a point.
                var location = (LocationPoint)room.Location;
                XYZ point = location.Point;
                Level level = room.Level;

                var instance = doc.Create.NewFamilyInstance(point, symbol, room, level, StructuralType.NonStructural);
                if (instance != null)
                {
                    instancesToBeMatched.Add(instance.UniqueId);
                    
                    // The shared parameter for the key attribute is ensured on the instance's
                    // category before the key data is written; this runs again for each instance.
                    RevitUtilsExtensions.CreateInstanceSharedParameters(new[] { this.instanceConfig.KeyAttributeDefinition }, instance.Category, doc);
                    var syncManager = new InstanceSyncManager(this.instanceConfig);
                    // A failed write rolls back the whole transaction, including instances placed
                    // in earlier iterations.
                    if (!syncManager.WriteKeyData(this.MatchedOccurrence.DbItem, new RevitInstance(instance, data)))
                    {
                        TaskDialog.Show("Unable to link an instance",
                                        "Was not able to link a new instance to the occurrence. Aborting.");
                        transaction.RollBack();
                        return;
                    }

                    linkedInstances.Add(new RevitExternalInstanceWrapper(new RevitInstance(instance, data)));
                }
                else
                {
                    TaskDialog.Show("Unable to place an instance",
                                    "Was not able to add an instance to a room. Aborting.");
                    transaction.RollBack();
                    return;
                }
            }

            if (transaction.CommitWithChecks(data.Document) != TransactionStatus.Committed)
            {
                TaskDialog.Show("Unable to complete a transaction",
                                "Was not able to complete a transaction of adding equipment to a room. Aborting.");
                return;
            }

            // The wrappers join LinkedInstances only after a successful commit, so a failed commit
            // leaves the occurrence untouched.
            this.MatchedOccurrence.LinkedInstances.AddRangeUnique(linkedInstances);
            this.RefreshView();

            if (this.OnInstancesPlaced == null)
            {
                throw new ApplicationException("An event handler for OnInstancesPlaced has to be defined in the container view model.");
            }

            // Reports the unique ids of the newly placed instances to the container.
            this.OnInstancesPlaced(instancesToBeMatched);
        }

        private void GetOccurrenceValue(string id, StringBuilder builder)
        {
            // Nothing is appended when the item lacks the attribute or its formatted value is null
            // or empty.
            if (!this.MatchedOccurrence.DbItem.HasAttribute(id)) return;

            var attribute = this.MatchedOccurrence.DbItem.GetAttribute(id);
            if (!string.IsNullOrEmpty(attribute.FormattedValue))
            {
                builder.AppendLine("{0}: {1}".FormatWith(attribute.Definition.Label, attribute.FormattedValue));
            }
        }

        #endregion / methods - private /
    }
}
