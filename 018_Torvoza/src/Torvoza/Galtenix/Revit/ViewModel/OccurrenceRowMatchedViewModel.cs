/*
 * Row view model that pairs one Galtenix database occurrence with the Revit family instances
 * matched or linked to it, held in a MatchedOccurrence. It builds the row's labels and a context
 * menu from the instance counts and DbQuantityMargin. Menu actions either go to callbacks that the
 * container sets, or run this class's own methods, which change the Revit document inside a
 * transaction. Those methods then update the MatchedOccurrence instance lists, call RefreshView so
 * bindings re-read the derived properties, and report the result through OnInstancesPlaced or
 * OnInstancesDeleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using AddIns;
using Autodesk.Revit.DB;
using Frontend.Controls.WPF.ContextMenu;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Torvoza.Galtenix.Language.Language;

    public class OccurrenceRowMatchedViewModel : OccurrenceRowViewModel
    {
        /// <summary>
        /// Attribute configuration used only when placing instances, to create the key shared
        /// parameter and write key data; when it is null, PlaceMissingInstances shows a dialog and
        /// stops before any transaction starts.
        /// </summary>
        private readonly IAttributeConfigurationPersisted instanceConfig;
        /// <summary>
        /// Read only by OnItemSelected; EnableLinking and DisableLinking are its only writers, so
        /// selection is forwarded only between those calls.
        /// </summary>
        private bool isInLinkMode;

        public OccurrenceRowMatchedViewModel(MatchedOccurrence matchedOccurrence, IAttributeConfigurationPersisted instanceConfig)
        {
            MatchedOccurrence = matchedOccurrence;
            this.instanceConfig = instanceConfig;
        }

        /// <summary>
        /// Callbacks are set by the container and can only be invoked from inside this class; the
        /// context menu leaves out an entry whose callback is null.
        /// </summary>
        public Action<OccurrenceRowMatchedViewModel> OnOccurrenceSelected { private get; set; }
        public Action<IEnumerable<ModelledInstance>> OnInstancesPlaced { private get; set; }
        public Action<IEnumerable<string>> OnInstancesDeleted { private get; set; }
        public Action<int, int> OnShowInGaltenixButtonPressed { private get; set; }
        public Action OnItemsQuantityChanged { private get; set; }
        public Action<RoomArticleOccurrence> OnDeleteButtonPressed { private get; set; }
        public Action<OccurrenceRowMatchedViewModel> OnUpdateModelButtonPressed { private get; set; }
        public Action<OccurrenceRowMatchedViewModel> OnSplitButtonPressed { private get; set; }
        public Action<OccurrenceRowMatchedViewModel, IEnumerable<RevitExternalInstanceWrapper>> OnUnlinkButtonPressed { private get; set; }
        
        /// <summary>
        /// Iterator property: entries are rebuilt on every enumeration from the current
        /// MatchedOccurrence, so raising ContextMenuItems in RefreshView is enough to make the menu
        /// follow changes. For example, a row with instances and a margin of zero gets no update
        /// entries at all.
        /// </summary>
        public override IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                if (MatchedOccurrence.MatchedInstances.Any() && OnSplitButtonPressed != null)
                {
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UNGROUP"),
                        new RevitDelegateCommand(o => OnSplitButtonPressed(this)));
                }
                if (MatchedOccurrence.LinkedInstances.Any() && OnUnlinkButtonPressed != null)
                {
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UNLINK"),
                        new RevitDelegateCommand(o => OnUnlinkButtonPressed(this, MatchedOccurrence.LinkedInstances.OfType<RevitExternalInstanceWrapper>())));
                }
               
                // Offered only while selecting the row does not already show its instances in the
                // model.
                if (MatchedOccurrence.TotalInstancesCount > 0 && OnInstancesToBeSelected != null && !ShowInstancesInModelOnSelection)
                {
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_SHOW_IN_MODEL"),
                        new RevitDelegateCommand(o => OnInstancesToBeSelected(MatchedOccurrence.AllInstances.Select(i => i.UniqueId))));
                }
                // Needs a unique occurrence with a list type; the quantity_id attribute value and
                // the list type are both cast to int for the callback.
                if (MatchedOccurrence.DbItem is UniqueRoomArticleOccurrence && MatchedOccurrence.DbItem.ListType.HasValue)
                {
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_SHOW_IN_GALTENIX"),
                        new RevitDelegateCommand(o => OnShowInGaltenixButtonPressed((int) MatchedOccurrence.DbItem.GetAttribute("quantity_id").Value, (int) MatchedOccurrence.DbItem.ListType.Value)));
                }

                // With no instances in the model, the choices are removing the item from the
                // database if it is editable, or placing it if the article is addable.
                if (MatchedOccurrence.TotalInstancesCount == 0)
                {
                    if (MatchedOccurrence.DbItem.IsEditable && OnDeleteButtonPressed != null)
                    {
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_DELETE_FROM_GALTENIX"),
                            new RevitDelegateCommand(o => OnDeleteButtonPressed(MatchedOccurrence.DbItem)));
                    }
                    if (MatchedOccurrence.ExternalArticle is RevitExternalArticleWrapper 
                        && ((RevitExternalArticleWrapper)MatchedOccurrence.ExternalArticle).IsAddable
                        && OnUpdateModelButtonPressed != null)
                    {
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_ADD_TO_MODEL"),
                            new RevitDelegateCommand(o => OnUpdateModelButtonPressed(this)));
                    }
                }
                else if (MatchedOccurrence.DbQuantityMargin != 0)
                {
                    if (MatchedOccurrence.DbItem.IsEditable)
                    {
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UPDATE_GALTENIX"),
                            new RevitDelegateCommand(o => AdjustGaltenixItems()));
                    }
                    // Offered for any negative margin, but for a positive margin only when the
                    // article is addable.
                    if (MatchedOccurrence.ExternalArticle is RevitExternalArticleWrapper && OnUpdateModelButtonPressed != null
                        && (MatchedOccurrence.DbQuantityMargin < 0 || ((RevitExternalArticleWrapper)MatchedOccurrence.ExternalArticle).IsAddable))
                    {
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UPDATE_MODEL"),
                            new RevitDelegateCommand(o => OnUpdateModelButtonPressed(this)));
                    }
                }
            }
        }
        /// <summary>
        /// Gross quantity followed by the article name, e.g. a quantity of 3 for "Chair" gives "3 x
        /// Chair".
        /// </summary>
        public override string GaltenixLabel
        {
            get { return string.Format("{0} x {1}", MatchedOccurrence.DbItem.GrossQuantity, MatchedOccurrence.DbArticle.Name); }
        }

        /// <summary>
        /// Lists owner, priority and comment first, then each instance-data attribute, one "Label:
        /// value" line each; attributes that are missing or have an empty formatted value add no
        /// line.
        /// </summary>
        public string GaltenixDetailedLabel
        {
            get
            {
                var builder = new StringBuilder();

                GetOccurrenceValue("owner", builder);
                GetOccurrenceValue("priority", builder);
                GetOccurrenceValue("comment", builder);

                MatchedOccurrence.DbItem.Attributes.Where(p => p.Definition is OccurrenceInstanceDataAttributeDefinition)
                    .ForEach(p => GetOccurrenceValue(p.Definition.StringId, builder));

                return builder.ToString();
            }
        }
        /// <summary>
        /// Builds linked labels first, then matched labels suffixed "(not linked)", joined by
        /// newlines. The count header appears only above one instance. For example, linked A and B
        /// plus matched C with a total of 3 gives "3 instances:\nA\nB\nC (not linked)". Each
        /// Aggregate sits behind a Count check because Aggregate throws on an empty sequence.
        /// </summary>
        public override string ModelLabel
        {
            get
            {
                MatchedOccurrence occurrence = MatchedOccurrence;
                return (occurrence.TotalInstancesCount > 1 ? string.Format("{0} instances:\n", occurrence.TotalInstancesCount) : string.Empty)
                    + (occurrence.LinkedInstances.Count > 0 ? occurrence.LinkedInstances.Select(i => i.Label).Aggregate((x, y) => x + "\n" + y) : string.Empty)
                    + (occurrence.LinkedInstances.Count > 0 && occurrence.MatchedInstances.Count > 0 ? "\n" : string.Empty)
                    + (occurrence.MatchedInstances.Count > 0 ? occurrence.MatchedInstances.Select(i => i.Label + " (not linked)").Aggregate((x, y) => x + "\n" + y) : string.Empty);
            }
        }
        /// <summary>
        /// Margin clamped at zero: this is the number of instances PlaceMissingInstances creates,
        /// e.g. a margin of 2 gives 2 and a margin of -1 gives 0.
        /// </summary>
        public int Capacity
        {
            get
            {
                if (MatchedOccurrence.DbQuantityMargin <= 0)
                {
                    return 0;
                }
                return MatchedOccurrence.DbQuantityMargin;
            }
        }
        
        /// <summary>
        /// Set only by the constructor; the instance lists inside it are what the methods below
        /// mutate.
        /// </summary>
        protected MatchedOccurrence MatchedOccurrence { get; private set; }
        protected override IEnumerable<RevitExternalInstanceWrapper> InstancesInRow { get { return MatchedOccurrence.AllInstances; } }

        public void EnableLinking()
        {
            isInLinkMode = true;
        }

        public void DisableLinking()
        {
            isInLinkMode = false;
        }

        /// <summary>
        /// The three labels are computed on each read and have no backing fields, so
        /// property-change notifications are the only way bound views learn of changes.
        /// </summary>
        public void RefreshView()
        {
            OnPropertyChanged("GaltenixLabel");
            OnPropertyChanged("ModelLabel");
            OnPropertyChanged("ContextMenuItems");
        }

        /// <summary>
        /// Asks the occurrence to bring the database quantity in line. On success it refreshes the
        /// row before notifying the container. On failure it shows a message box and calls no
        /// callback.
        /// </summary>
        public void AdjustGaltenixItems()
        {
            if (MatchedOccurrence.AdjustDbQuantity())
            {
                RefreshView();
                if (OnItemsQuantityChanged != null)
                {
                    OnItemsQuantityChanged();
                    return;
                }
            }
            else
            {
                MessageBox.Show(
                    Language.GetLang("LANG_UNABLE_TO_UPDATE_GALTENIX_WITH_QUANTITY"),
                    Language.GetLang("LANG_ITEM_UPDATE"));
            }
        }

        /// <summary>
        /// A positive margin places Capacity new instances. Zero or a negative margin takes the
        /// delete path. At zero the delete loop does nothing, so an empty transaction commits and
        /// an empty id list is reported.
        /// </summary>
        public void AdjustModelItems(IRevitCommandData data, string roomUniqueId)
        {
            if (MatchedOccurrence.DbQuantityMargin > 0)
            {
                PlaceMissingInstances(data, roomUniqueId);
            }
            else
            {
                DeleteRedundantInstances(data);
            }
        }

        /// <summary>
        /// The key data is written to the instance first. Only when that succeeds is the instance
        /// added to LinkedInstances and the view refreshed. A false result or a GaltenixException
        /// leaves the lists untouched and puts the reason in errMsg. Other exception types
        /// propagate.
        /// </summary>
        public bool LinkInstance(RevitInstance instanceToBeLinked, InstanceSyncManager<RoomArticleOccurrence> syncManager, out string errMsg)
        {
            try
            {
                if (!syncManager.WriteKeyData(MatchedOccurrence.DbItem, instanceToBeLinked))
                {
                    errMsg = Language.GetLang("LANG_UNABLE_TO_WRITE_KEY_DATA_TO_THE_FAMILY_INSTANCE");
                    return false;
                }
            }
            catch (GaltenixException e)
            {
                errMsg = e.Message;
                return false;
            }
            errMsg = string.Empty;
            MatchedOccurrence.LinkedInstances.Add(new RevitExternalInstanceWrapper(instanceToBeLinked));
            RefreshView();
            return true;
        }

        /// <summary>
        /// Catches any exception from the sync manager and returns it as errMsg. This method does
        /// not touch the row's lists or refresh the view; RemoveLinkedInstances removes linked
        /// entries from the row.
        /// </summary>
        public bool UnlinkInstance(RevitInstance instanceToBeUnlinked, InstanceSyncManager<RoomArticleOccurrence> syncManager, out string errMsg)
        {
            try
            {
                syncManager.Unlink(MatchedOccurrence.DbItem, instanceToBeUnlinked);
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                return false;
            }
            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// The result is materialised with ToList before Clear; a lazy query would be empty once
        /// the list is cleared. Entries that are not RevitExternalInstanceWrapper are cleared but
        /// not returned.
        /// </summary>
        public IEnumerable<RevitExternalInstanceWrapper> RemoveMatchedInstances()
        {
            var result = MatchedOccurrence.MatchedInstances.OfType<RevitExternalInstanceWrapper>().ToList();
            MatchedOccurrence.MatchedInstances.Clear();
            RefreshView();
            return result;
        }

        public IEnumerable<RevitExternalInstanceWrapper> RemoveLinkedInstances(IEnumerable<string> linkedInstanceIds)
        {
            // Materialised first because removing from LinkedInstances while enumerating a query
            // over it would invalidate the enumeration.
            var result = MatchedOccurrence.LinkedInstances.OfType<RevitExternalInstanceWrapper>().Where(i => linkedInstanceIds.Contains(i.UniqueId)).ToList();
            result.ForEach(i => MatchedOccurrence.LinkedInstances.Remove(i));
            RefreshView();
            return result;
        }

        /// <summary>
        /// Selection is forwarded only in link mode, so ordinary row clicks do not trigger linking.
        /// </summary>
        protected override void OnItemSelected()
        {
            if (OnOccurrenceSelected != null && isInLinkMode)
            {
                OnOccurrenceSelected(this);
            }
        }
        /// <summary>
        /// Deletes surplus instances inside one transaction, taking unlinked matched instances
        /// before linked ones. For example, a margin of -2 with one matched and two linked
        /// instances deletes the matched one and then the first linked one. Ids are collected so
        /// the container can be told which instances are gone.
        /// </summary>
        private void DeleteRedundantInstances(IRevitCommandData data)
        {
            // The transaction name uses the absolute margin, i.e. the number of instances to
            // delete.
            Transaction transaction = RevitUtils.InitializeTransaction(data.Document,
                string.Format(Language.GetLang("LANG_DELETED_INSTANCES"), Math.Abs(MatchedOccurrence.DbQuantityMargin), MatchedOccurrence.ExternalArticle.Label));

            if (transaction.Start() != TransactionStatus.Started)
            {
                TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_START_A_TRANSACTION_DELETING_INSTRUCTION"));
                return;
            }

            var uniqueIds = new List<string>();

            // Each pass removes one instance from the lists, and the condition re-reads
            // DbQuantityMargin, so the loop relies on the margin rising as instances leave the
            // lists.
            while (MatchedOccurrence.DbQuantityMargin < 0)
            {
                if (MatchedOccurrence.MatchedInstances.Any())
                {
                    RevitExternalInstanceWrapper wrapper = MatchedOccurrence.MatchedInstances.First();
                    if (!DeleteExternalItem(data, wrapper))
                    {
                        TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_DELETE_FAMILY_INSTANCE_TITLE"),
                            Language.GetLang("LANG_UNABLE_TO_DELETE_FAMILY_INSTANCE_INSTRUCTION"));
                        // Rolling back undoes every deletion made in this transaction, not just
                        // the failed one.
                        transaction.RollBack();
                        return;
                    }
                    uniqueIds.Add(wrapper.UniqueId);
                    MatchedOccurrence.MatchedInstances.Remove(wrapper);
                }
                else
                {
                    RevitExternalInstanceWrapper wrapper = MatchedOccurrence.LinkedInstances.First();
                    
                    if (!DeleteExternalItem(data, wrapper))
                    {
                        TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_DELETE_FAMILY_INSTANCE_TITLE"), 
                            Language.GetLang("LANG_UNABLE_TO_DELETE_FAMILY_INSTANCE_INSTRUCTION"));
                        transaction.RollBack();
                        return;
                    }
                    uniqueIds.Add(wrapper.UniqueId);
                    MatchedOccurrence.LinkedInstances.Remove(wrapper);
                }
            }
            // If the commit fails, the method returns without refreshing the view or calling
            // OnInstancesDeleted.
            if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
            {
                TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_COMPLETE_A_TRANSACTION_DELETING_INSTRUCTION"));
                return;
            }

            RefreshView();
            // Reached only after a successful commit, so a missing handler surfaces after the
            // document has already changed.
            if (OnInstancesDeleted == null)
            {
                throw new ApplicationException("An event handler for \"OnInstancesDeleted\" event has to be defined in the container view model before reashing this point.");
            }
            OnInstancesDeleted(uniqueIds);
        }
        
        /// <summary>
        /// All lookups (configuration, article, symbol, room) run before the transaction opens, so
        /// those failures leave the document untouched. Then Capacity instances are created and
        /// given key data. Any failure rolls back the whole transaction, so either all instances
        /// remain or none do.
        /// </summary>
        private void PlaceMissingInstances(IRevitCommandData data, string roomUniqueId)
        {
            Document document = data.Document;

            if (instanceConfig == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_TITLE"), 
                    Language.GetLang("LANG_NO_VALID_ATTRIBUTE_CONFIGURATION_FOUND_INSTRUCTION"), 
                    Autodesk.Revit.UI.TaskDialogCommonButtons.Ok);
                return;
            }
            if (MatchedOccurrence.ExternalArticle == null)
            {
                throw new ApplicationException("A family symbol should be defined for an item that is about to be placed.");
            }

            // The cast throws InvalidCastException if the article is not a
            // RevitExternalArticleWrapper; an element that is not a FamilySymbol becomes null and
            // shows a dialog.
            var symbol = document.GetElement(((RevitExternalArticleWrapper)MatchedOccurrence.ExternalArticle).UniqueId) as FamilySymbol;
            if (symbol == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_SYMBOL_WAS_NOT_FOUND_TITLE"), Language.GetLang("LANG_SYMBOL_WAS_NOT_FOUND_INSTRUCTION"));
                return;
            }
            var inModelRoom = document.GetElement(roomUniqueId) as SpatialElement;
            if (inModelRoom == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_ROOM_WAS_NOT_FOUND_IN_MODEL"), Language.GetLang("LANG_ROOM_WHERE_THE_FAMILY_INSTANCES_ARE_SUPPOSED_TO_BE_PLACED_WAS_NOT_FOUND"));
                return;
            }

            // The transaction name includes the symbol, the room and the number of instances to be
            // added.
            Transaction transaction = RevitUtils.InitializeTransaction(document,
                Language.GetLang("LANG_ADDING_TO_ROOM").FormatWith(symbol.Name, inModelRoom.Name, Capacity));

            if (transaction.Start() != TransactionStatus.Started)
            {
                TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_START_A_TRANSACTION_ADDING_INSTRUCTION"));
                return;
            }

            // A symbol has to be active before instances of it can be created; activating changes
            // the document, so it runs inside the transaction.
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }

            // New instances are hosted on the room's own level.
            var level = (Level) data.Document.GetElement(inModelRoom.LevelId); 
            XYZ point = CalculateInsertingPoint(inModelRoom);

            var addedInstances = new List<ModelledInstance>();
            var linkedInstances = new List<RevitExternalInstanceWrapper>();
            // Capacity is read again on every pass; each instance is placed at the same point,
            // e.g. a margin of 3 stacks three instances there.
            for (int i = 0; i < Capacity; i++)
            {
                FamilyInstance instance;
                try
                {
                    // A Revit ArgumentException is turned into null so that it reaches the same
                    // failure branch as any other failed placement.
                    instance = document.Create.NewFamilyInstance(point, symbol, inModelRoom, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    instance = null;
                }

                if (instance != null)
                {
                    // The handler passed to IfNotOK throws an ApplicationException carrying the
                    // error text, which aborts the loop outside the rollback branches.
                    addedInstances.Add(ModelledInstanceFactory.Create(instance, data.Document.PathName).IfNotOK(error => { throw new ApplicationException(error); }));
                    // The key attribute's shared parameter is created for the instance's category
                    // before key data is written to the instance.
                    RevitUtilsExtensions.CreateInstanceSharedParameters(new IAttributeConfigurationElement[] {instanceConfig.KeyAttributeDefinition}, instance.Category, document);

                    // A new sync manager is built per instance, and its configuration selector
                    // returns the same instanceConfig for any input.
                    var syncManager = new InstanceSyncManager<RoomArticleOccurrence>(instanceConfig, x => instanceConfig);
                    if (!syncManager.WriteKeyData(MatchedOccurrence.DbItem, new RevitInstance(instance)))
                    {
                        TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_LINK_AN_INSTANCE_TITLE"), Language.GetLang("LANG_UNABLE_TO_LINK_AN_INSTANCE_INSTRUCTION"));
                        transaction.RollBack();
                        return;
                    }

                    linkedInstances.Add(new RevitExternalInstanceWrapper(new RevitInstance(instance)));
                }
                else
                {
                    TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_PLACE_AN_INSTANCE_TITLE"), Language.GetLang("LANG_UNABLE_TO_PLACE_AN_INSTANCE_INSTRUCTION"));
                    transaction.RollBack();
                    return;
                }
            }

            if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
            {
                TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_COMPLETE_A_TRANSACTION_ADDING_INSTRUCTION"));
                return;
            }

            // The lists are updated only after the commit succeeds, so rolled-back instances never
            // enter LinkedInstances; AddRangeUnique is used to add the new wrappers.
            MatchedOccurrence.LinkedInstances.AddRangeUnique(linkedInstances);
            RefreshView();

            if (OnInstancesPlaced == null)
            {
                throw new ApplicationException("An event handler for OnInstancesPlaced has to be defined in the container view model.");
            }
            OnInstancesPlaced(addedInstances);
        }

        /// <summary>
        /// Appends rather than returns: it adds one "Label: value" line for the attribute, or
        /// nothing when the attribute is absent or its formatted value is empty.
        /// </summary>
        private void GetOccurrenceValue(string id, StringBuilder builder)
        {
            if (!MatchedOccurrence.DbItem.HasAttribute(id))
            {
                return;
            }
            DbAttribute attribute = MatchedOccurrence.DbItem.GetAttribute(id);
            if (!string.IsNullOrEmpty(attribute.FormattedValue))
            {
                builder.AppendLine(string.Format("{0}: {1}", attribute.Definition.Label, attribute.FormattedValue));
            }
        }

        /// <summary>
        /// Keeps the room location's X and Y and sets Z to 0, e.g. (12.5, 4, 3) becomes (12.5, 4,
        /// 0). The cast to LocationPoint throws if the room has any other kind of location.
        /// </summary>
        private static XYZ CalculateInsertingPoint(SpatialElement roomInModel)
        {
            if (roomInModel == null)
            {
                throw new ArgumentNullException("roomInModel");
            }
            XYZ point = ((LocationPoint)roomInModel.Location).Point;
            var insertionPoint = new XYZ(point.X, point.Y, 0);

            return insertionPoint;
        }
    }
}
