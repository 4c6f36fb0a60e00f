/*
 * Tracks which Revit family instances and types belong to one equipment row of a room, and turns
 * them into counts, labels, a status text and context-menu entries that compare the modeled count
 * with the planned GrossCount. ModelCountTotal counts instances from every document, including
 * links, while ModelCountCurrentModel and InstanceIdsInCurrentDocument cover only the open
 * document. The SetRevitInfo overloads fill the id lists and counts and then refresh the labels.
 * PumpInstancesOfType, TakeOutInstance, AddInstance and DeleteInstance later shrink or grow the
 * same lists and counts, which CanAddMissingEquipment, CanDeleteFromRevit, ContextMenuItems and
 * ModelStatusLable read each time they are evaluated. GetMatchedInstances pairs the
 * current-document instances with the row's occurrences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public abstract class EquipmentViewModelBase : EquipmentViewModel
    {
        #region == Constructors ==

        /// <summary>
        /// Constructor for creating part of model view
        /// </summary>
        protected EquipmentViewModelBase(EquipmentListViewModel vm, AbstractRoom room, SpatialElement revitRoom)
            : base(vm, room)
        {
            // revitRoom is dereferenced without a check, so it must not be null.
            RevitRoomId = revitRoom.UniqueId;
            ModelRoomName = revitRoom.Name;
            ModelRoomNumber = revitRoom.Number;
            // The three lists start empty so that the SetRevitInfo calls and the properties below
            // can use them without null checks.
            FamilySymbolIdsInCurrentDocument = new List<string>();
            FamilySymbolIds = new List<string>();
            InstanceIdsInCurrentDocument = new List<string>();
        }



        #endregion

        #region == Methods ==

        /// <summary>
        /// Adds info from revit family instances
        /// </summary>
        public void SetRevitInfo(IEnumerable<FamilyInstance> instances, Document currentDocument)
        {
            // add info 
            HasModelObject = true;
            // An array is reused as is; any other sequence is materialized once so the several
            // queries below do not enumerate it again.
            var instancesArr = instances as FamilyInstance[] ?? instances.ToArray();
            // Instances from linked documents count here too, so the total can exceed the
            // current-model count.
            ModelCountTotal += instancesArr.Length;
            // Only instances whose Document equals currentDocument are kept, which leaves out
            // instances coming from links.
            var localInstanceIds = instancesArr.Where(instance => Equals(instance.Document, currentDocument)).Select(i => i.UniqueId).ToList();
            InstanceIdsInCurrentDocument.AddRangeUnique(localInstanceIds);
            // This adds only this call's current-document instances. Example: two calls with 2
            // and then 3 local instances give 2 + 3 = 5.
            ModelCountCurrentModel += localInstanceIds.Count;
            // FamilySymbolIds takes types from any document, while the next statement keeps only
            // the types owned by the current document.
            FamilySymbolIds.AddRangeUnique(instancesArr.Select(instance => instance.Symbol.UniqueId));
            FamilySymbolIdsInCurrentDocument.AddRangeUnique(instancesArr.Select(instance => instance.Symbol)
                .Where(symbol => Equals(symbol.Document, currentDocument)).Select(symbol => symbol.UniqueId));

            // Types are reduced to one per UniqueId, so a single shared type gives detailed labels
            // and several types give a summary.
            RefreshFamilyLabels(instancesArr.Select(instance => instance.Symbol).Distinct(symbol => symbol.UniqueId), currentDocument);
        }

        /// <summary>
        /// This overload records a type with no placed instances: it marks the row as modeled but
        /// leaves every count unchanged.
        /// </summary>
        public void SetRevitInfo(FamilySymbol familySymbol, Document currentDocument)
        {
            // add info 
            HasModelObject = true;
            FamilySymbolIds.AddUnique(familySymbol.UniqueId);
            // currentDocument is dereferenced here, so it must not be null.
            if (currentDocument.Equals(familySymbol.Document))
            {
                FamilySymbolIdsInCurrentDocument.AddUnique(familySymbol.UniqueId);
            }

            RefreshFamilyLabels(familySymbol, currentDocument);
        }


        public List<string> FamilySymbolIdsInCurrentDocument { get; private set; }
        public List<string> FamilySymbolIds { get; private set; }
        public List<string> InstanceIdsInCurrentDocument { get; private set; }

        /// <summary>
        /// Hands out up to requiredQuantity current-document instances in three passes and removes
        /// each one from this row's ids and counts. The first pass takes the exact type, the second
        /// takes instances whose type is not in FamilySymbolIdsInCurrentDocument, and the third
        /// takes any instance. Example: with requiredQuantity 3 and two exact matches, the first
        /// pass yields 2, and a later pass can add 1 if DiffGrossModeledCount is still positive.
        /// Only the first pass ignores that limit when takeReserved is true.
        /// </summary>
        public IEnumerable<FamilyInstance> PumpInstancesOfType(Document currentDocument, ElementType requiredSymbol, int requiredQuantity, bool takeReserved = false)
        {
            List<FamilyInstance> pumped = new List<FamilyInstance>();

            // Ids whose element no longer exists or is not a FamilyInstance are dropped here,
            // because GetElement returns null for an unknown id and OfType skips nulls.
            List<FamilyInstance> remainingInstances =
                InstanceIdsInCurrentDocument.Select(currentDocument.GetElement).OfType<FamilyInstance>().ToList();

            // look for exact type in model
            for (int i = remainingInstances.Count - 1; pumped.Count < requiredQuantity &&
                                                        (takeReserved || DiffGrossModeledCount > 0) &&
                                                        i >= 0; i--)
            {
                // The loops run backwards so that RemoveAt(i) does not shift entries that have not
                // been visited yet. Each loop condition is re-evaluated after every removal.
                if (requiredSymbol.UniqueId.Equals(remainingInstances[i].Symbol.UniqueId))
                {
                    FamilyInstance selectedInstance = remainingInstances[i];
                    pumped.Add(selectedInstance);
                    remainingInstances.RemoveAt(i);
                    TakeOutInstance(selectedInstance);
                }
            }

            // then other instances of same family from current document
            for (int i = remainingInstances.Count - 1; pumped.Count < requiredQuantity &&
                                                        DiffGrossModeledCount > 0 &&
                                                        i >= 0; i--)
            {
                if (!FamilySymbolIdsInCurrentDocument.Any(originalSymbolId =>
                    originalSymbolId.Equals(remainingInstances[i].Symbol.UniqueId)))
                {
                    FamilyInstance selectedInstance = remainingInstances[i];
                    pumped.Add(selectedInstance);
                    remainingInstances.RemoveAt(i);
                    TakeOutInstance(selectedInstance);
                }
            }

            // finally take any instance
            for (int i = remainingInstances.Count - 1; pumped.Count < requiredQuantity &&
                                                        DiffGrossModeledCount > 0 &&
                                                        i >= 0; i--)
            {
                FamilyInstance selectedInstance = remainingInstances[i];
                pumped.Add(selectedInstance);
                remainingInstances.RemoveAt(i);
                TakeOutInstance(selectedInstance);
            }

            // The type lists shrink to the types still used by the remaining instances. If no
            // instances remain, both lists end up empty, including types that were added without
            // instances.
            KeepRemainingSymbols(remainingInstances.Select(instance => instance.Symbol.UniqueId).Distinct());
            
            // When no instances remain, the collection overload receives zero types and leaves the
            // previous labels in place.
            RefreshFamilyLabels(
                remainingInstances.Select(instance => instance.Symbol).Distinct(symbol => symbol.UniqueId),
                currentDocument);

            return pumped;
        }

        /// <summary>
        /// remainingSymbolIds is a deferred Distinct query, so each Contains call evaluates it
        /// again.
        /// </summary>
        private void KeepRemainingSymbols(IEnumerable<string> remainingSymbolIds)
        {
            FamilySymbolIds.RemoveAll(symbolId => !remainingSymbolIds.Contains(symbolId));
            FamilySymbolIdsInCurrentDocument.RemoveAll(symbolId => !remainingSymbolIds.Contains(symbolId));
        }

        /// <summary>
        /// Both counts drop by one, because every id passed here comes from
        /// InstanceIdsInCurrentDocument.
        /// </summary>
        private void TakeOutInstance(FamilyInstance instanceOfOriginalType)
        {
            InstanceIdsInCurrentDocument.Remove(instanceOfOriginalType.UniqueId);
            ModelCountCurrentModel--;
            ModelCountTotal--;
        }

        /// <summary>
        /// Builds "Category: Family" and the type name. The key attribute is appended in
        /// parentheses unless it is empty or one string contains the other; for example, type
        /// "600x600" with key "A-12" gives "600x600 (A-12)", while key "600" is skipped. A null
        /// preview keeps the previous image. familyCanBeAdded is true only for a one-level-based
        /// family owned by the current document.
        /// </summary>
        private void RefreshFamilyLabels(FamilySymbol familySymbol, Document currentDocument)
        {
            RevitFamilyLable = "{0}: {1}".FormatWith(familySymbol.Category.Name, familySymbol.Family.Name);
            RevitTypeLable = familySymbol.Name;
            // The configuration chain is read without null checks; only the final external
            // definition is tested.
            var externalDefinition = EquipmentListVM.ArticleAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition;
            if (externalDefinition != null)
            {
                var keyAttribute = RevitUtils.GetElementValue(familySymbol.Document, familySymbol, externalDefinition) as string;
                if (!string.IsNullOrEmpty(keyAttribute) && keyAttribute != RevitTypeLable &&
                    !keyAttribute.Contains(RevitTypeLable) && !RevitTypeLable.Contains(keyAttribute))
                {
                    RevitTypeLable = "{0} ({1})".FormatWith(RevitTypeLable, keyAttribute);
                }
            }

            var imageSource = familySymbol.GetPreviewImage(new System.Drawing.Size(50, 50));
            if (imageSource != null)
            {
                ModelPreviewImage = imageSource.ToImageSource();
            }
            familyCanBeAdded = familySymbol.Family.FamilyPlacementType == FamilyPlacementType.OneLevelBased &&
                               currentDocument.Equals(familySymbol.Document);

            OnPropertyChanged("RevitFamilyLable");
            OnPropertyChanged("RevitTypeLable");
            OnPropertyChanged("ModelPreviewImage");
        }

        /// <summary>
        /// With zero types nothing changes, with one type the detailed overload runs, and with
        /// several types summary labels are set.
        /// </summary>
        private void RefreshFamilyLabels(IEnumerable<FamilySymbol> familySymbolsRef, Document currentDocument)
        {
            IList<FamilySymbol> familySymbols = familySymbolsRef as IList<FamilySymbol> ?? familySymbolsRef.ToList();
            if (familySymbols.Count == 1)
            {
                RefreshFamilyLabels(familySymbols.First(), currentDocument);
            }
            else if (familySymbols.Count > 1)
            {
                // The number shown is the count of current-document types, which can differ from
                // the number of types passed to this method.
                RevitFamilyLable = "{0} family symbols matched".FormatWith(FamilySymbolIdsInCurrentDocument.Count);
                // Type names are joined as "A, B, C". Aggregate without a seed needs a non-empty
                // sequence, which the Count > 1 branch guarantees.
                RevitTypeLable = familySymbols.Select(familySymbol => familySymbol.Name).Aggregate((current, next) => current + ", " + next);
                ModelPreviewImage = null;
                // Adding is allowed if any one of the matched types qualifies.
                familyCanBeAdded = familySymbols.Any(symbol => symbol.Family.FamilyPlacementType == FamilyPlacementType.OneLevelBased && currentDocument.Equals(symbol.Document));
                OnPropertyChanged("ModelPreviewImage");
                OnPropertyChanged("RevitFamilyLable");
                OnPropertyChanged("RevitTypeLable");
            }
        }

        #endregion

        #region == Properties ==

        public string RevitRoomId { get; private set; }
        public string RevitFamilyLable { get; protected set; }
        public string RevitTypeLable { get; protected set; }
        /// <summary>
        /// Example: GrossCount 4 and ModelCountTotal 3 enable adding, but only if a
        /// current-document type exists and the last label refresh allowed placement.
        /// </summary>
        public bool CanAddMissingEquipment { get { return GrossCount > ModelCountTotal && FamilySymbolIdsInCurrentDocument.Any() && familyCanBeAdded; } }
        /// <summary>
        /// Deleting needs more modeled than planned instances, with at least one of them in the
        /// current document, since linked instances cannot be deleted from here.
        /// </summary>
        public bool CanDeleteFromRevit { get { return ModelCountTotal > GrossCount && ModelCountCurrentModel > 0; } }
        private bool familyCanBeAdded;
        protected abstract ISharedListCommandsProvider RevitEquipmentListVM{ get; }
        protected abstract AttributeConfiguration ArticleConfiguration { get; }

        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                var cxItems = new List<ContextMenuItemViewModel>();
                // && binds tighter than ||, so this reads (!HasModelObject && ToBeDrawn) ||
                // Article == null, and then it also needs local instances or no instances at all.
                if ((!HasModelObject && ToBeDrawn || Article == null) &&
                    (ModelCountCurrentModel > 0 || ModelCountTotal == 0))
                    cxItems.Add(new ContextMenuItemViewModel("Link",
                        RevitEquipmentListVM.LinkArticleCommand, this));

                if (FamilySymbolIdsInCurrentDocument.Any())
                {
                    if (ModelCountCurrentModel > 0)
                    {
                        cxItems.Add(new ContextMenuItemViewModel("Select",
                            RevitEquipmentListVM.SelectEquipmentCommand, this));
                    }

                    // Place and delete exclude each other, and when GrossCount equals
                    // ModelCountTotal neither is offered.
                    if (GrossCount > ModelCountTotal)
                    {
                        cxItems.Add(new ContextMenuItemViewModel("Place", RevitEquipmentListVM.PlaceEquipmentCommand, this));
                    }
                    else if (CanDeleteFromRevit)
                    {
                        // With a positive GrossCount the delete command trims the model down to
                        // the plan, so it is labelled "Update Model"; with zero it removes
                        // everything.
                        cxItems.Add(new ContextMenuItemViewModel(GrossCount > 0 ? "Update Model" : "Delete from Model",
                            RevitEquipmentListVM.DeleteEquipmentCommand, this));
                    }
                }

                if (Article != null && Article.HasFamilyFile)
                {
                    cxItems.Add(new ContextMenuItemViewModel("Load Family", RevitEquipmentListVM.LoadFamilyCommand, this));
                }

                if (HasModelObject && FamilySymbolIdsInCurrentDocument.Any() && Article != null && Article.Permission == 1)
                {
                    cxItems.Add(new ContextMenuItemViewModel("Save Family", RevitEquipmentListVM.SaveFamilyCommand, this));
                }

                // Update takes precedence, so "Create" appears only when neither update nor add
                // applies.
                if (CanUpdateGaltenix || CanAddToGaltenix)
                {
                    cxItems.Add(new ContextMenuItemViewModel("Update galteNix", RevitEquipmentListVM.UpdateGaltenixCommand, this));
                }
                else if (CanCreateNewInGaltenix)
                {
                    cxItems.Add(new ContextMenuItemViewModel("Create in galteNix", RevitEquipmentListVM.AddToGaltenixCommand, this));
                }

                if (CanDeleteFromGaltenix)
                {
                    cxItems.Add(new ContextMenuItemViewModel("Delete from galteNix", RevitEquipmentListVM.DeleteFromGaltenixCommand, this));
                }

                // Opening in galteNix requires the room to be a Room instance and at least one
                // list type among the occurrences.
                if (GaltenixRoom is Room && Occurrences != null && Occurrences.ListTypes.Any())
                {
                    cxItems.Add(new ContextMenuItemViewModel("Open in galteNix", RevitEquipmentListVM.OpenEquipmentListInGaltenixCommand, this));
                }
                return cxItems;
            }
        }

        public override bool CanCreateNewInGaltenix
        {
            get
            {
                // Creating is offered only when the row has no occurrences yet and has modeled
                // instances with a type in the current document.
                return IsAddableToGaltenix && HasModelObject && ModelCountTotal > 0 && Occurrences == null &&
                   FamilySymbolIdsInCurrentDocument.Any();
            }
        }

        public string ModelStatusLable
        {
            get
            {
                if (!HasModelObject && ToBeDrawn) return "No Family Symbol";
                if (!ToBeDrawn && ModelCountTotal == 0) return string.Empty;
                // Example: total 5 and current 3 give "Model Count: 5 (2 in links)"; total 5 and
                // current 0 give "Model Count: 5 (in links)"; total 3 and current 3 give "Model
                // Count: 3".
                return ModelCountTotal > ModelCountCurrentModel
                    ? ModelCountCurrentModel == 0
                        ? "Model Count: {0} (in links)".FormatWith(ModelCountTotal)
                        : "Model Count: {0} ({1} in links)".FormatWith(ModelCountTotal,
                            ModelCountTotal - ModelCountCurrentModel)
                    : "Model Count: {0}".FormatWith(ModelCountTotal);
            }
        }

        #endregion

        #region == Commnad Methods ==
        
        /// <summary>
        /// A null id is ignored. Otherwise both counts rise by one even if the list already held
        /// the id.
        /// </summary>
        public void AddInstance(string uniqueId)
        {
            if (uniqueId == null) return;
            InstanceIdsInCurrentDocument.AddUnique(uniqueId);
            ModelCountTotal++;
            ModelCountCurrentModel++;
        }
        public void DeleteInstance(string uniqueId)
        {
            // Counts drop only when the id was actually in the list, so deleting an unknown id
            // leaves them unchanged.
            if (InstanceIdsInCurrentDocument.Remove(uniqueId))
            {
                ModelCountTotal--;
                ModelCountCurrentModel--;
            }
        }
        /// <summary>
        /// After the base refresh, bindings are told about the three Revit-specific labels.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            OnPropertyChanged("ModelStatusLable");
            OnPropertyChanged("RevitTypeLable");
            OnPropertyChanged("RevitFamilyLable");
        }

        #endregion


        /// <summary>
        /// Resolves the current-document instance ids to RevitInstance wrappers, uses an empty
        /// occurrence list when Occurrences is null, and returns the matched groups along with the
        /// leftovers from both sides.
        /// </summary>
        public IMatchedAggregatedOccurrence<RevitInstance> GetMatchedInstances(IRevitCommandData data, AttributeConfiguration instanceConfig)
        {
            var syncManager = new InstanceSyncManager(instanceConfig);
            var instances = InstanceIdsInCurrentDocument.Select(data.Document.GetElement).OfType<FamilyInstance>()
                .Select(externalInstance => new RevitInstance(externalInstance, data)).ToList();
            var occurrences = Occurrences != null ? Occurrences.Occurrences.ToList() : new List<RoomArticleOccurrence>();

            return new MatchedAggregatedOccurrence<RevitInstance>(syncManager.MatchGroupOfOccurrences(instances, occurrences, out var unmatchedInstances, out var outUnmatchedOccs))
            {
                UnmatchedInstances = unmatchedInstances,
                UnmatchedOccurrences = outUnmatchedOccs
            };
        }
    }
}
