/*
 * A view model for one equipment row of a room that merges planned article data from the base
 * EquipmentViewModel with instances and types read from a Revit model, including linked documents.
 * Callers feed model data in through the SetRevitInfo overloads, which collect instances and
 * types, update the total and current-document counts, and rebuild the family/type labels and
 * preview image. The context menu, the status label and the add/delete flags compare those counts
 * with GrossCount. AddInstance and DeleteInstance keep the list and counts in step after model
 * edits. GetMatchedInstances pairs the stored instances with the room's article occurrences for
 * syncing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AddIns;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Images;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public abstract class EquipmentViewModelBase : EquipmentViewModel, IMergedEquipmentContainer, IMergedEquipmentResult 
    {
        #region Constructors and Fields

        /// <summary>
        /// Optional source of a key value that RefreshLabels appends to the type label.
        /// </summary>
        private readonly Func<ModelledItem, Maybe<ElementValue>> GetKeyValue;
        [NotNull]
        private readonly Func<ModelledItem, Size, Bitmap> GetPreviewImage;

        /// <summary>
        /// Set by RefreshLabels and read only by CanAddMissingEquipment. It is true when the shown
        /// type, or with several types any one of them, is a one-level-based family from the
        /// current document rather than a link.
        /// </summary>
        private bool typeCanBeAdded;

        [NotNull]
        protected abstract ISharedListCommandsProvider RevitEquipmentListVM { get; }

        /// <summary>
        /// Both lists start empty so that SetRevitInfo and AddInstance can append to them. Only the
        /// unique id, name and number of revitRoom are kept.
        /// </summary>
        protected EquipmentViewModelBase(Torvoza.Galtenix.Classes.Item.AbstractRoom room, [NotNull] RoomRead revitRoom, [CanBeNull]Func<ModelledItem, Maybe<ElementValue>> getKeyValue, [NotNull]Func<ModelledItem, Size, Bitmap> getPreviewImage)
            : base(room)
        {
            this.GetKeyValue = getKeyValue;
            this.GetPreviewImage = getPreviewImage;

            this.RevitRoomId = revitRoom.UniqueId;
            this.ModelRoomName = revitRoom.Name;
            this.ModelRoomNumber = revitRoom.Number;

            this.TypeIds = new List<ModelledItem>();
            this.Instances = new List<ModelledInstance>();
        }

        public void SetRevitInfo(IEnumerable<ModelledInstance> instancesRead)
        {
            // werden die Instanzen nach ihrer ID gefiltert 
            // kann es bei linked Model revit bedingt zu DuplikateException kommen,
            // da ein Equipment sowohl in Raum als auch in Link liegen können 
            var instances = instancesRead.ToArray();

            this.HasModelObject = true;
            // Instances already held are skipped, so repeated calls with overlapping input add no
            // duplicate entries.
            var uniqueInstances = instances.Distinct(instanceRead => instanceRead.UniqueId).Where(instanceRead => !this.Instances.Any(x=>string.Equals(x.UniqueId, instanceRead.UniqueId))).ToList();
            // The total grows by every instance passed, while the current-model count grows only
            // by newly added non-linked ones. For example, passing a new host instance and a new
            // linked instance adds 2 to the total and 1 to the current-model count.
            this.ModelCountTotal += instances.Length;
            this.Instances.AddRange(uniqueInstances);
            this.ModelCountCurrentModel += uniqueInstances.Count(x => !x.InDocument.IsLinkedDocument);

            // This list may repeat types. Only types not yet in TypeIds are stored, but the labels
            // are built from the distinct types of this call alone.
            var typeIds = instances.Select(e => e.Type).ToList();
            var uniqueTypes = typeIds.Distinct(typeRead => typeRead.UniqueId).Where(typeRead => !this.TypeIds.Any(x=>string.Equals(x.UniqueId, typeRead.UniqueId))).ToList();
            this.TypeIds.AddRange(uniqueTypes);

            this.RefreshLabels(typeIds.Distinct(symbol => symbol.UniqueId));
        }

        /// <summary>
        /// Marks the row as modelled and adds the type unless it is already present. The labels
        /// then come from this type only, and the counts are left unchanged.
        /// </summary>
        public void SetRevitInfo([NotNull]ModelledItem modelledItem)
        {
            this.HasModelObject = true;

            this.TypeIds.AddUnique(modelledItem);
            this.RefreshLabels(modelledItem);
        }

        /// <summary>
        /// Types from linked documents are filtered out here. Most model commands and flags require
        /// at least one remaining type.
        /// </summary>
        public IEnumerable<ModelledItem> TypeIdsInCurrentDocument
        {
            get
            {
                return this.TypeIds.Where(x => !x.InDocument.IsLinkedDocument);
            }
        }

        [NotNull]
        public List<ModelledItem> TypeIds { get; private set; }

        /// <summary>
        /// The interface sees the lists only as enumerables.
        /// </summary>
        IEnumerable<ModelledItem> IMergedEquipmentResult.TypeIds { get { return this.TypeIds; } }

        [NotNull]
        public List<ModelledInstance> Instances { get; private set; }

        IEnumerable<ModelledInstance> IMergedEquipmentResult.Instances { get { return this.Instances; } }

        private void RefreshLabels(ModelledItem modelledItem)
        {
            // Labels are set first because the key-value check below compares against
            // RevitTypeLable.
            this.RevitFamilyLable = "{0}: {1}".FormatWith(modelledItem.CategoryName, modelledItem.FamilyName);
            this.RevitTypeLable = modelledItem.Name;

            // A null GetKeyValue delegate from the constructor gives an empty key value.
            var keyValueString = this.GetKeyValue == null ? string.Empty : this.GetKeyValue.Invoke(modelledItem).Take(elemValue => elemValue.StringValue).Else(() => string.Empty);

            // The key is appended only if it is non-empty and neither string contains the other.
            // With name "Chair" and key "Chair 01" the label stays "Chair"; with key "K12" it
            // becomes "Chair (K12)".
            if (!string.IsNullOrEmpty(keyValueString) && keyValueString != this.RevitTypeLable && !keyValueString.Contains(this.RevitTypeLable) && !this.RevitTypeLable.Contains(keyValueString))
                this.RevitTypeLable = "{0} ({1})".FormatWith(this.RevitTypeLable, keyValueString);

            // A 50×50 preview is requested. A null image keeps the previous ModelPreviewImage.
            var image = this.GetPreviewImage.Invoke(modelledItem, new Size(50, 50));

            if (image != null)
                this.ModelPreviewImage = image.ToImageSource();

            this.typeCanBeAdded = modelledItem.IsOneLevelBasedFamily && !modelledItem.InDocument.IsLinkedDocument;


            // The label properties are auto-properties that raise no notification themselves, so
            // bound views learn of the changes only through these calls.
            this.OnPropertyChanged("RevitFamilyLable");
            this.OnPropertyChanged("RevitTypeLable");
            this.OnPropertyChanged("ModelPreviewImage");
        }

        /// <summary>
        /// With one type this delegates to the single-type overload. With several types it shows a
        /// combined view, and with none it changes nothing.
        /// </summary>
        private void RefreshLabels([NotNull]IEnumerable<ModelledItem> types)
        {
            var typeList = types.ToList();
            if (typeList.Count == 1)
            {
                this.RefreshLabels(typeList.First());
                return;
            }
            if (typeList.Count > 1)
            {
                // The number shown counts all accumulated current-document types, not only the
                // types passed in this call.
                this.RevitFamilyLable = Language.Language.GetLang("LANG_FAMILY_SYMBOLS_MATCHED").FormatWith(this.TypeIdsInCurrentDocument.Count());
                // Aggregate has at least two names here, so it cannot fail on an empty sequence.
                this.RevitTypeLable = typeList.Select(familySymbol => familySymbol.Name).Aggregate((current, next) => current + ", " + next);
                this.ModelPreviewImage = null;
                this.typeCanBeAdded = typeList.Any(type => type.IsOneLevelBasedFamily && !type.InDocument.IsLinkedDocument);

                this.OnPropertyChanged("ModelPreviewImage");
                this.OnPropertyChanged("RevitFamilyLable");
                this.OnPropertyChanged("RevitTypeLable");
            }
        }

        public string RevitRoomId { get; private set; }

        /// <summary>
        /// Familiename: CategoryName
        /// </summary>
        public string RevitFamilyLable { get; protected set; }

        /// <summary>
        /// FamilyType  
        /// </summary>
        public string RevitTypeLable { get; protected set; }

        public bool CanAddMissingEquipment
        {
            get
            {
                // Placing more needs planned demand above the modelled total, a current-document
                // type and an addable type. For example, GrossCount 5 and ModelCountTotal 3 give
                // true when both other conditions hold.
                return this.GrossCount > this.ModelCountTotal && this.TypeIdsInCurrentDocument.Any() && this.typeCanBeAdded;
            }
        }

        public bool CanDeleteFromRevit
        {
            get
            {
                // Requires more modelled than planned and at least one instance in the current
                // model, because DeleteInstance removes only non-linked instances.
                return this.ModelCountTotal > this.GrossCount && this.ModelCountCurrentModel > 0;
            }
        }

        #endregion

        #region Commands

        public override IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // && binds before ||. The item is offered when the row has no model object yet but
                // should be drawn, or has no article, and it is not the case that all instances
                // lie only in links.
                if ((!this.HasModelObject && this.ToBeDrawn || this.Article == null) && (this.ModelCountCurrentModel > 0 || this.ModelCountTotal == 0))
                {
                    yield return new ContextMenuItemViewModel(Language.Language.GetLang("LANG_LINK_TYPE"), this.RevitEquipmentListVM.LinkArticleCommand, this);
                }

                if (this.TypeIdsInCurrentDocument.Any() && this.ModelCountCurrentModel > 0)
                    yield return new ContextMenuItemViewModel(Language.Language.GetLang("LANG_SHOW_IN_MODEL"), this.RevitEquipmentListVM.SelectEquipmentCommand, this);

                if (this.TypeIdsInCurrentDocument.Any() && this.GrossCount > this.ModelCountTotal)
                    yield return new ContextMenuItemViewModel(Language.Language.GetLang("LANG_PLACE"), this.RevitEquipmentListVM.PlaceEquipmentCommand, this);

                // The caption depends on the planned count. With a positive GrossCount the model
                // is reduced to match, and with zero the instances are deleted.
                if (this.TypeIdsInCurrentDocument.Any() && this.ModelCountTotal > this.GrossCount && this.CanDeleteFromRevit)
                    yield return new ContextMenuItemViewModel(this.GrossCount > 0 ? Language.Language.GetLang("LANG_UPDATE_MODEL") : Language.Language.GetLang("LANG_IFC_DELETE"), this.RevitEquipmentListVM.DeleteEquipmentCommand, this);

                if (this.Article != null && this.Article.HasFamilyFile)
                    yield return new ContextMenuItemViewModel(Language.Language.GetLang("LANG_LOAD_FAMILY"), this.RevitEquipmentListVM.LoadFamilyCommand, this);

                // Saving a family also requires read-write permission on the article.
                if (this.HasModelObject && this.TypeIdsInCurrentDocument.Any() && this.Article != null && ((IAmArticle)this.Article).Permission == Domain.PermissionLevel.RW)
                    yield return new ContextMenuItemViewModel(Language.Language.GetLang("LANG_SAVE_FAMILY"), this.RevitEquipmentListVM.SaveFamilyCommand, this);

                // The update and create items exclude each other. Create appears only when neither
                // update nor add applies.
                if (this.CanUpdateGaltenix || this.CanAddToGaltenix)
                    yield return new ContextMenuItemViewModel(Language.Language.GetLang("LANG_UPDATE_GALTENIX"), this.RevitEquipmentListVM.UpdateGaltenixCommand, this);

                else if (this.CanCreateNewInGaltenix)
                    yield return new ContextMenuItemViewModel(Language.Language.GetLang("LANG_CREATE_IN_GALTENIX"), this.RevitEquipmentListVM.AddToGaltenixCommand, this);

                if (this.CanDeleteFromGaltenix)
                    yield return new ContextMenuItemViewModel(Language.Language.GetLang("LANG_DELETE_FROM_GALTENIX"), this.RevitEquipmentListVM.DeleteFromGaltenixCommand, this);

                // Shown only for a concrete Room whose occurrences have at least one list type.
                if (this.GaltenixRoom is Torvoza.Galtenix.Classes.Item.Room
                    && this.Occurrences != null && this.Occurrences.ListTypes.Any())
                    yield return new ContextMenuItemViewModel(Language.Language.GetLang("LANG_SHOW_IN_GALTENIX"), this.RevitEquipmentListVM.OpenEquipmentListInGaltenixCommand, this);
            }
        }

        public override bool CanCreateNewInGaltenix
        {
            get
            {
                // Creating a new entry requires that no occurrences exist yet for this row, in
                // addition to modelled instances in the current document.
                return this.IsAddableToGaltenix && this.HasModelObject && this.ModelCountTotal > 0 && this.Occurrences == null && this.TypeIdsInCurrentDocument.Any();
            }
        }

#endregion

        public string ModelStatusLable
        {
            get
            {
                // The order of checks matters: the missing-symbol text comes first, then an empty
                // text for rows that need no drawing and have no instances. Of the count texts,
                // the links-only case is tested before the mixed case. For example, total 4 and
                // current 1 gives the variable text with 4 and 3 in links.
                if (!this.HasModelObject && this.ToBeDrawn)
                {
                    return Language.Language.GetLang("LANG_NO_FAMILY_SYMBOL");
                }
                if (!this.ToBeDrawn && this.ModelCountTotal == 0)
                {
                    return string.Empty;
                }
                if (this.ModelCountTotal > this.ModelCountCurrentModel && this.ModelCountCurrentModel == 0)
                {
                    return Language.Language.GetLang("LANG_MODEL_COUNT_IN_LINKS").FormatWith(this.ModelCountTotal);
                }
                if (this.ModelCountTotal > this.ModelCountCurrentModel)
                {
                    return Language.Language.GetLang("LANG_MODEL_COUNT_IN_LINKS_VARIABLE").FormatWith(this.ModelCountTotal, this.ModelCountTotal - this.ModelCountCurrentModel);
                }
                return Language.Language.GetLang("LANG_MODEL_COUNT").FormatWith(this.ModelCountTotal);
            }
        }

        /// <summary>
        /// A null argument is ignored. Otherwise both counts rise by one, treating the instance as
        /// current-document, even if AddUnique finds it already present.
        /// </summary>
        public void AddInstance(ModelledInstance uniqueId)
        {
            if (uniqueId != null)
            {
                this.Instances.AddUnique(uniqueId);
                this.ModelCountTotal++;
                this.ModelCountCurrentModel++;
            }
        }

        public void DeleteInstance([NotNull]string uniqueId)
        {
            // Only non-linked instances with a matching id are removed, and both counts fall by
            // the number removed. An unknown id changes nothing.
            var count = this.Instances.RemoveAll(x => !x.InDocument.IsLinkedDocument && string.Equals(x.UniqueId, uniqueId));
            this.ModelCountTotal -= count;
            this.ModelCountCurrentModel -= count;
        }

        public override void Refresh()
        {
            base.Refresh();
            // Re-raises notifications for the labels kept in this class after the base refresh.
            this.OnPropertyChanged("ModelStatusLable");
            this.OnPropertyChanged("RevitTypeLable");
            this.OnPropertyChanged("RevitFamilyLable");
        }

        public Addins.OccurrenceSync.Model.IMatchedAggregatedOccurrence<Classes.RevitInstance> GetMatchedInstances([NotNull]ModelProxy data, [NotNull]Addins.Classes.IAttributeConfigurationPersisted instanceConfig, [NotNull]ICanGetMergedCondigurationForCategory getMergedConfigImpl)
        {
            var instanceSync = new Classes.InstanceSyncManager<Torvoza.Galtenix.Classes.Item.IArticleOccurrence>(instanceConfig, instance => getMergedConfigImpl.GetAttributeConfigurationForSyncing(instance));
			// Instances that data cannot resolve are dropped before matching.
			var instancesRead = this.Instances.Select(instanceRead => data.Retrieve(instanceRead)).Where(x => x.HasValue).Select(x => x.Value).ToList();

            // An empty list stands in when no occurrences are set, so matching still runs.
            var currentOccurences = this.Occurrences != null ? this.Occurrences.Occurrences.ToList() : new List<Torvoza.Galtenix.Classes.Item.RoomArticleOccurrence>();

            // MEP mode groups instances by systems, otherwise by parameters. Instances and
            // occurrences left without a partner come back through the out variables.
            var inGroupsMatched = instanceSync.MatchGroupOfOccurrences(instancesRead, currentOccurences, out var unmatchedInstancesRead, out var unmatchedOccurrencesRead, GaltenixRevitPlugin.IsMEP ? new Classes.InstancesGrouperBySystems<Torvoza.Galtenix.Classes.Item.IArticleOccurrence>() : (Addins.OccurrenceSync.Model.IInstsGrouper<Classes.RevitInstance, Torvoza.Galtenix.Classes.Item.IArticleOccurrence>)new Addins.OccurrenceSync.Model.InstancesGrouperByParams<Classes.RevitInstance, Torvoza.Galtenix.Classes.Item.IArticleOccurrence>()).ToList();

            // The unmatched sets are attached to the result next to the matched groups.
            return new Addins.OccurrenceSync.Model.MatchedAggregatedOccurrence<Classes.RevitInstance>(inGroupsMatched) { UnmatchedInstances = unmatchedInstancesRead, UnmatchedOccurrences = unmatchedOccurrencesRead };
        }

        void IMergedEquipmentContainer.SetGaltenixInfo(Torvoza.Galtenix.Classes.IAmPlannedArticleInAddOn article, IEnumerable<Torvoza.Galtenix.Classes.Item.RoomArticleOccurrence> occurrences)
        {
            // Explicit interface entry that forwards to the base implementation.
            base.SetGaltenixInfo(article, occurrences);
        }

        /// <summary>
        /// These explicit members expose base-class values through the merge interfaces.
        /// </summary>
        long IMergedEquipmentContainer.DiffGrossModeledCount { get { return this.DiffGrossModeledCount; } }
        Torvoza.Galtenix.Classes.IAmPlannedArticleInAddOn IMergedEquipmentResult.Article { get { return this.Article; } }
        Torvoza.Galtenix.Classes.AggregatedRoomArticleOccurrence IMergedEquipmentResult.Occurrences { get { return this.Occurrences; } }
   }
}
