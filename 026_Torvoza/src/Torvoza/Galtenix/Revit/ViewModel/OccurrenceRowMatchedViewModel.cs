/*
 * Presents one row that pairs a Galtenix quantity item (DbItem) with the Revit family instances
 * matched or linked to it, and reconciles the two sides when their counts differ. The row reads
 * and mutates a shared MatchedOccurrence; DbQuantityMargin chooses which actions appear in the
 * context menu and whether model adjustment places or deletes instances. Database changes go
 * through occurrenceServiceProvider, while instance linking goes through
 * occurrenceServiceProviderInModel. Model edits run inside a Revit transaction that is rolled back
 * on the first failure. After a successful change the row refreshes its bindings and reports back
 * through the Action properties, which the containing view model must assign first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AddIns;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Classes;
using Action = System.Action;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Integration.Concepts;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure;
using Integration.Concepts.Model;
using Languages;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Helpers;
using Transaction = Autodesk.Revit.DB.Transaction;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    public class OccurrenceRowMatchedViewModel : OccurrenceRowViewModel
    {
        /// <summary>
        /// Supplies the key attribute definition that placement creates as a shared parameter; when
        /// null, placement is refused with a dialog.
        /// </summary>
        private readonly IAttributeConfigurationExtended instanceConfig;
        /// <summary>
        /// Storage used to rewrite the database quantity of DbItem in AdjustGaltenixItems.
        /// </summary>
        private readonly IStorageAnyOccurrence occurrenceServiceProvider;
        /// <summary>
        /// Storage that writes or clears the link between DbItem and a Revit instance; it is used
        /// by linking, unlinking and placement.
        /// </summary>
        private readonly IPlannedOccurrenceStorageInModel occurrenceServiceProviderInModel;
        /// <summary>
        /// Set and cleared by EnableLinking/DisableLinking; while false, selecting the row does not
        /// raise OnOccurrenceSelected.
        /// </summary>
        private bool isInLinkMode;

        #region Actions / events

        /// <summary>
        /// Called when an occurrence instance is selected in an occurrence container and wants to handle this event to verify user selection
        /// </summary>
        public Action<OccurrenceRowMatchedViewModel> OnOccurrenceSelected { private get; set; }

        /// <summary>
        /// Receives the instances created by PlaceMissingInstances once its transaction commits;
        /// placement throws if this is unset at that point.
        /// </summary>
        public Action<IEnumerable<ModelledInstance>> OnInstancesPlaced { private get; set; }

        /// <summary>
        /// Receives the unique IDs of the instances deleted by DeleteRedundantInstances once its
        /// transaction commits; deletion throws if this is unset.
        /// </summary>
        public Action<IEnumerable<string>> OnInstancesDeleted { private get; set; }

        /// <summary>
        /// Invoked from the "show in Galtenix" menu item with DbItem's QuantityId and ListType
        /// values.
        /// </summary>
        public Action<int, int> OnShowInGaltenixButtonPressed { private get; set; }

        /// <summary>
        /// Raised after AdjustGaltenixItems has stored the new database quantity and refreshed the
        /// view.
        /// </summary>
        public Action OnItemsQuantityChanged { private get; set; }

        /// <summary>
        /// Receives DbItem when the user deletes an item that has no instances in the model.
        /// </summary>
        public Action<IAmPlannedOccurrence> OnDeleteButtonPressed { private get; set; }

        public Action<OccurrenceRowMatchedViewModel> OnUpdateModelButtonPressed { private get; set; }

        public Action<OccurrenceRowMatchedViewModel> OnSplitButtonPressed { private get; set; }

        public Action<OccurrenceRowMatchedViewModel, IEnumerable<RevitExternalInstanceWrapper>> OnUnlinkButtonPressed { private get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores its arguments; instanceConfig may be null, and that case is handled when
        /// placement is attempted.
        /// </summary>
        public OccurrenceRowMatchedViewModel(MatchedOccurrence matchedOccurrence, IAttributeConfigurationExtended instanceConfig, IStorageAnyOccurrence occurrenceServiceProvider, IPlannedOccurrenceStorageInModel occurrenceServiceProviderInModel)
        {
            MatchedOccurrence = matchedOccurrence;
            this.instanceConfig = instanceConfig;
            this.occurrenceServiceProvider = occurrenceServiceProvider;
            this.occurrenceServiceProviderInModel = occurrenceServiceProviderInModel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Built lazily on each read, so the items reflect the current counts and handler
        /// assignments; RefreshView raises a change notification for it after mutations.
        /// </summary>
        public override IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // Ungrouping is offered only while unlinked matched instances exist.
                if (MatchedOccurrence.MatchedInstances.Any() && OnSplitButtonPressed != null)
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UNGROUP"), new RevitDelegateCommand(o => OnSplitButtonPressed(this)));

                if (MatchedOccurrence.LinkedInstances.Any() && OnUnlinkButtonPressed != null)
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UNLINK"), new RevitDelegateCommand(o => OnUnlinkButtonPressed(this, MatchedOccurrence.LinkedInstances.OfType<RevitExternalInstanceWrapper>())));

                // Offered only when the row does not already select its instances in the model on
                // selection.
                if (MatchedOccurrence.TotalInstancesCount > 0 && OnInstancesToBeSelected != null && !ShowInstancesInModelOnSelection)
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_SHOW_IN_MODEL"), new RevitDelegateCommand(o => OnInstancesToBeSelected(MatchedOccurrence.AllInstances.Select(i => i.UniqueId))));
                
                if (MatchedOccurrence.DbItem.ListType.HasValue)
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_SHOW_IN_GALTENIX"), new RevitDelegateCommand(o => OnShowInGaltenixButtonPressed(MatchedOccurrence.DbItem.QuantityId.Value, MatchedOccurrence.DbItem.ListType.Value)));

                // With no instances at all, the choices are to delete the database item or to add
                // instances to the model if the article is addable.
                if (MatchedOccurrence.TotalInstancesCount == 0)
                {
                    if (MatchedOccurrence.DbItem.IsEditable && OnDeleteButtonPressed != null)
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_DELETE_FROM_GALTENIX"), new RevitDelegateCommand(o => OnDeleteButtonPressed(MatchedOccurrence.DbItem)));
                    if (MatchedOccurrence.ExternalArticle is RevitExternalArticleWrapper && ((RevitExternalArticleWrapper)MatchedOccurrence.ExternalArticle).IsAddable)
                        if (OnUpdateModelButtonPressed != null) yield return new ContextMenuItemViewModel(Language.GetLang("LANG_ADD_TO_MODEL"), new RevitDelegateCommand(o => OnUpdateModelButtonPressed(this)));
                }
                else if (MatchedOccurrence.DbQuantityMargin != 0)
                {
                    if (MatchedOccurrence.DbItem.IsEditable)
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UPDATE_GALTENIX"), new RevitDelegateCommand(o => AdjustGaltenixItems()));
                    // Since the margin is non-zero here, a positive margin always qualifies, while
                    // a negative one also requires an addable article.
                    if (MatchedOccurrence.ExternalArticle is RevitExternalArticleWrapper && OnUpdateModelButtonPressed != null && (MatchedOccurrence.DbQuantityMargin >= 0 || ((RevitExternalArticleWrapper)MatchedOccurrence.ExternalArticle).IsAddable))
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UPDATE_MODEL"), new RevitDelegateCommand(o => OnUpdateModelButtonPressed(this)));
                }
            }
        }

        /// <summary>
        /// Formats the database quantity and article name, e.g. GrossQuantity 4 and name "Chair"
        /// give "4 x Chair".
        /// </summary>
        public override string GaltenixLabel => "{0} x {1}".FormatWith(MatchedOccurrence.DbItem.GrossQuantity, MatchedOccurrence.DbArticle.Name);

        public string GaltenixDetailedLabel
        {
            get
            {
                var sf = new StringBuilder();
                // Writes one "label: value" line per instance attribute pair, with Item1 as the
                // label and Item2 as the value.
                MatchedOccurrence.DbItem.InstanceAttributeValues
                .Select(x => new
                {
                    Label = x.Item1,
                    Value = x.Item2
                })
                .ForEach(x => sf.AppendFormat("{0}: {1}", x.Label, x.Value).AppendLine());
                return sf.ToString();
            }
        }

        public override string ModelLabel
        {
            get
            {
                // Example: if TotalInstancesCount is 2 with linked "A" and matched "B", the label
                // is "2 instances:\nA\nB (not linked)". The count header appears only above one
                // instance.
                var o = MatchedOccurrence;
                return
                    (o.TotalInstancesCount > 1 ? "{0} instances:\n".FormatWith(o.TotalInstancesCount) : string.Empty) +
                    (o.LinkedInstances.Count > 0 ? o.LinkedInstances.Select(i => i.Label).Aggregate((x, y) => x + "\n" + y) : string.Empty) + (o.LinkedInstances.Count > 0 && o.MatchedInstances.Count > 0 ? "\n" : string.Empty) +
                    (o.MatchedInstances.Count > 0 ? o.MatchedInstances.Select(i => i.Label + " (not linked)").Aggregate((x, y) => x + "\n" + y) : string.Empty);
            }
        }

        /// <summary>
        /// Number of instances that placement will create: a margin of 3 gives 3, while a margin of
        /// 0 or -2 gives 0.
        /// </summary>
        public int Capacity => MatchedOccurrence.DbQuantityMargin > 0 ? MatchedOccurrence.DbQuantityMargin : 0;

        protected MatchedOccurrence MatchedOccurrence { get; private set; }

        protected override IEnumerable<RevitExternalInstanceWrapper> InstancesInRow => MatchedOccurrence.AllInstances;

        #endregion

        #region API

        public void EnableLinking()
        {
            isInLinkMode = true;
        }

        public void DisableLinking()
        {
            isInLinkMode = false;
        }

        public void RefreshView()
        {
            OnPropertyChanged("GaltenixLabel");
            OnPropertyChanged("ModelLabel");
            OnPropertyChanged("ContextMenuItems");
        }

        /// <summary>
        /// Brings the database quantity in line with the model by passing TotalInstancesCount as
        /// the new quantity; it does nothing when the margin is already 0.
        /// </summary>
        public void AdjustGaltenixItems()
        {
            if (MatchedOccurrence.DbQuantityMargin == 0) return;
            var res = occurrenceServiceProvider.AdjustDbQuantity(MatchedOccurrence.DbItem, MatchedOccurrence.TotalInstancesCount);
            if (res.HasValue)
            {
                // The returned item replaces DbItem before the view refresh, so the labels and
                // margin are read from the updated quantity.
                MatchedOccurrence.SetDbItem(res.Value);
                RefreshView();
                OnItemsQuantityChanged?.Invoke();
                return;
            }
            // On failure the result's Exception is shown as the message text, and no refresh or
            // event occurs.
            MessageBox.Show(res.Exception, Language.GetLang("LANG_ITEM_UPDATE"));
        }

        /// <summary>
        /// Chooses the direction from the sign of the margin: a positive value places Capacity new
        /// instances in the room, otherwise matched and linked instances are deleted while the
        /// margin stays negative.
        /// </summary>
        public void AdjustModelItems(IRevitCommandData data, string roomUniqueId)
        {
            if (MatchedOccurrence.DbQuantityMargin > 0)
                PlaceMissingInstances(data, roomUniqueId);
            else
                DeleteRedundantInstances(data);
        }

        /// <summary>
        /// errMsg is assigned on every path because it is an out parameter; it is empty only on
        /// success. Only GaltenixException is caught here, and other exceptions reach the caller.
        /// </summary>
        public bool LinkInstance(RevitInstance instanceToBeLinked, out string errMsg)
        {
            try
            {
                var wasLinked = occurrenceServiceProviderInModel.Link(MatchedOccurrence.DbItem, instanceToBeLinked);
                if (!wasLinked)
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
            // The instance is added to the in-memory list only after the storage link succeeded,
            // so a failed link leaves the row unchanged.
            MatchedOccurrence.LinkedInstances.Add(new RevitExternalInstanceWrapper(instanceToBeLinked));
            RefreshView();
            return true;
        }

        /// <summary>
        /// Only clears the link in storage and leaves LinkedInstances and the view untouched. Any
        /// exception is turned into a false result with its message.
        /// </summary>
        public bool UnlinkInstance(RevitInstance instanceToBeUnlinked, out string errMsg)
        {
            try
            {
                occurrenceServiceProviderInModel.Unlink(MatchedOccurrence.DbItem, instanceToBeUnlinked);
                errMsg = string.Empty;
                return true;
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                return false;
            }
        }

        public IEnumerable<RevitExternalInstanceWrapper> RemoveMatchedInstances()
        {
            // ToList snapshots the instances before Clear; a lazy OfType query would otherwise see
            // an empty list when the caller enumerates the result.
            var instances = MatchedOccurrence.MatchedInstances.OfType<RevitExternalInstanceWrapper>().ToList();
            MatchedOccurrence.MatchedInstances.Clear();
            RefreshView();
            return instances;
        }

        public IEnumerable<RevitExternalInstanceWrapper> RemoveLinkedInstances(IEnumerable<string> linkedInstanceIds)
        {
            // Materialised first because removing from LinkedInstances while enumerating the same
            // list would throw.
            var instances = MatchedOccurrence.LinkedInstances.OfType<RevitExternalInstanceWrapper>().Where(i => linkedInstanceIds.Contains(i.UniqueId)).ToList();
            instances.ForEach(i => MatchedOccurrence.LinkedInstances.Remove(i));
            RefreshView();
            return instances;
        }

        #endregion

        #region Private API

        protected override void OnItemSelected()
        {
            if (OnOccurrenceSelected != null && isInLinkMode)
                OnOccurrenceSelected(this);
        }

        private void DeleteRedundantInstances(IRevitCommandData data)
        {
            // The transaction name includes the number of surplus instances, e.g. a margin of -2
            // reads as 2.
            var transaction = RevitUtils.InitializeTransaction(data.Document, Language.GetLang("LANG_DELETED_INSTANCES").FormatWith(Math.Abs(MatchedOccurrence.DbQuantityMargin), MatchedOccurrence.ExternalArticle.Label));
            if (transaction.Start() != TransactionStatus.Started)
            {
                TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_START_A_TRANSACTION_DELETING_INSTRUCTION"));
                return;
            }
            List<string> instanceIds = new List<string>();
            // The margin is re-read on every pass, so the loop ends as soon as the occurrence no
            // longer reports a surplus.
            while (MatchedOccurrence.DbQuantityMargin < 0)
            {
                // Unlinked matched instances are deleted before linked ones.
                if (MatchedOccurrence.MatchedInstances.Any())
                {
                    var instance = MatchedOccurrence.MatchedInstances.First();
                    if (!DeleteExternalItem(data, instance))
                    {
                        TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_DELETE_FAMILY_INSTANCE_TITLE"), Language.GetLang("LANG_UNABLE_TO_DELETE_FAMILY_INSTANCE_INSTRUCTION"));
                        // A single failed deletion rolls back every deletion made in this
                        // transaction.
                        transaction.RollBack();
                        return;
                    }
                    instanceIds.Add(instance.UniqueId);
                    MatchedOccurrence.MatchedInstances.Remove(instance);
                }
                else
                {
                    var instance = MatchedOccurrence.LinkedInstances.First();
                    if (!DeleteExternalItem(data, instance))
                    {
                        TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_DELETE_FAMILY_INSTANCE_TITLE"), Language.GetLang("LANG_UNABLE_TO_DELETE_FAMILY_INSTANCE_INSTRUCTION"));
                        transaction.RollBack();
                        return;
                    }
                    instanceIds.Add(instance.UniqueId);
                    MatchedOccurrence.LinkedInstances.Remove(instance);
                }
            }
            // CommitWithChecks decides success; on failure the view is not refreshed and no event
            // is raised.
            if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed)
            {
                TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_COMPLETE_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_COMPLETE_A_TRANSACTION_DELETING_INSTRUCTION"));
                return;
            }
            RefreshView();
            if (OnInstancesDeleted == null) throw new ApplicationException("An event handler for \"OnInstancesDeleted\" event has to be defined in the container view model before reashing this point.");
            OnInstancesDeleted(instanceIds);
        }

        /// <summary>
        /// Validation runs in order (configuration, article, symbol, room) before any transaction
        /// is opened, so each early return leaves the document untouched. A missing article throws
        /// instead of showing a dialog.
        /// </summary>
        private void PlaceMissingInstances(IRevitCommandData data, string roomUniqueId)
        {
            var doc = data.Document;
            if (instanceConfig == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_TITLE"), Language.GetLang("LANG_NO_VALID_ATTRIBUTE_CONFIGURATION_FOUND_INSTRUCTION"), TaskDialogCommonButtons.Ok);
                return;
            }
            if (MatchedOccurrence.ExternalArticle == null)
            {
                throw new ApplicationException("A family symbol should be defined for an item that is about to be placed.");
            }
            // The article wrapper's UniqueId must resolve to a FamilySymbol in this document; any
            // other element type counts as not found.
            var instance = doc.GetElement(((RevitExternalArticleWrapper)MatchedOccurrence.ExternalArticle).UniqueId) as FamilySymbol;
            if (instance == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_SYMBOL_WAS_NOT_FOUND_TITLE"), Language.GetLang("LANG_SYMBOL_WAS_NOT_FOUND_INSTRUCTION"));
                return;
            }
            var spatialElementInModel = doc.GetElement(roomUniqueId) as SpatialElement;
            if (spatialElementInModel == null)
            {
                TaskDialog.Show(Language.GetLang("LANG_ROOM_WAS_NOT_FOUND_IN_MODEL"), Language.GetLang("LANG_ROOM_WHERE_THE_FAMILY_INSTANCES_ARE_SUPPOSED_TO_BE_PLACED_WAS_NOT_FOUND"));
                return;
            }
            var transaction = RevitUtils.InitializeTransaction(doc, Language.GetLang("LANG_ADDING_TO_ROOM").FormatWith(instance.Name, spatialElementInModel.Name, Capacity));
            if (transaction.Start() != TransactionStatus.Started)
            {
                TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_START_A_TRANSACTION_ADDING_INSTRUCTION"));
                return;
            }
            // Revit requires a family symbol to be active before instances of it can be created;
            // activating changes the document, so it runs inside the transaction.
            if (!instance.IsActive) instance.Activate();
            // Instances are hosted on the room's own level.
            var level = (Level)data.Document.GetElement(spatialElementInModel.LevelId);
            var insertingPoint = CalculateInsertingPoint(spatialElementInModel);
            var modelledInstances = new List<ModelledInstance>();
            var linkedInstances = new List<RevitExternalInstanceWrapper>();
            // Every instance is created at the same point.
            for (var i = 0; i < Capacity; i++)
            {
                FamilyInstance familyInstance;
                try
                {
                    // Revit's ArgumentException is mapped to null so that it follows the same
                    // rollback path as a null result.
                    familyInstance = doc.Create.NewFamilyInstance(insertingPoint, instance, spatialElementInModel, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    familyInstance = null;
                }
                if (familyInstance != null)
                {
                    // A factory error is rethrown as ApplicationException, which leaves the open
                    // transaction to the caller.
                    modelledInstances.Add(ModelledInstanceFactory.Create(familyInstance, data.Document.PathName).IfNotOK(error => { throw new ApplicationException(error); }));
                    // The key attribute's shared parameter is created for the instance's category
                    // before Link writes the key to the new instance.
                    RevitUtilsExtensions.CreateInstanceSharedParameters(new[] { instanceConfig.KeyAttributeDefinition }, familyInstance.Category, doc);
                    if (!occurrenceServiceProviderInModel.Link(MatchedOccurrence.DbItem, new RevitInstance(familyInstance)))
                    {
                        TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_LINK_AN_INSTANCE_TITLE"), Language.GetLang("LANG_UNABLE_TO_LINK_AN_INSTANCE_INSTRUCTION"));
                        // Rolling back discards every instance created so far, so the model never
                        // keeps a partial placement.
                        transaction.RollBack();
                        return;
                    }
                    linkedInstances.Add(new RevitExternalInstanceWrapper(new RevitInstance(familyInstance)));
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
            // The new instances join LinkedInstances only after commit, and AddRangeUnique skips
            // any that are already present.
            MatchedOccurrence.LinkedInstances.AddRangeUnique(linkedInstances);
            RefreshView();
            if (OnInstancesPlaced == null) throw new ApplicationException("An event handler for OnInstancesPlaced has to be defined in the container view model.");
            OnInstancesPlaced(modelledInstances);
        }

        /// <summary>
        /// Example: a room location point of (10, 5, 3) gives (10, 5, 0), keeping X and Y and
        /// setting Z to zero. The cast assumes the room's Location is a LocationPoint.
        /// </summary>
        private static XYZ CalculateInsertingPoint(SpatialElement roomInModel)
        {
            if (roomInModel == null) throw new ArgumentNullException(nameof(roomInModel));
            var point = ((LocationPoint)roomInModel.Location).Point;
            var insertingPoint = new XYZ(point.X, point.Y, 0.0d);
            return insertingPoint;
        }

        #endregion
    }
}
