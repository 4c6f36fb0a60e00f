/*
 * Merges one room's planned equipment entry with the elements modelled in Revit. It gathers
 * modelled instances and their types, and keeps two running counts: all instances, and those in
 * the current (non-linked) document. From these it derives labels, a preview image and the
 * context-menu actions, mostly by comparing the counts with GrossCount. SetRevitInfo feeds in
 * model data and refreshes the labels, while AddInstance and DeleteInstance adjust the counts
 * after single placements or deletions. The IMergedEquipment interfaces expose the same lists and
 * values, and derived classes supply the command provider that the menu entries bind to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Images;
using Infrastructure.Extensions;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrences;
using Languages;
using Torvoza.Galtenix.Classes;
using AbstractRoom = Domain.AbstractRoom;
using Article = Domain.Article;
using Torvoza.Galtenix.Revit.FamilyManagment;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    public abstract class EquipmentViewModelBase : EquipmentViewModel, IMergedEquipmentContainer, IMergedEquipmentResult
    {
        /// <summary>
        /// Every context menu entry below takes its command from this provider, which derived
        /// classes supply.
        /// </summary>
        protected abstract ISharedListCommandsProvider RevitEquipmentListVM { get; }
        /// <summary>
        /// Gives an optional key value for a type; RefreshLabels appends its string to the type
        /// label only when it adds information.
        /// </summary>
        private readonly Func<ModelledItem, Maybe<ElementValue>> getKeyValue;
        /// <summary>
        /// Renders a preview bitmap of a type at a requested size; a null result leaves
        /// ModelPreviewImage as it was.
        /// </summary>
        private readonly Func<ModelledItem, System.Drawing.Size, System.Drawing.Bitmap> getPreviewImage;
        private readonly IDbFamilyFileManager service;
        /// <summary>
        /// Set by RefreshLabels: true when the shown type (or, with several types, any of them) is
        /// one-level-based and lives in the current document; it gates CanAddMissingEquipment.
        /// </summary>
        private bool typeCanBeAdded;

        protected EquipmentViewModelBase(
            AbstractRoom room, 
            RoomRead revitRoom,
            Func<ModelledItem, Maybe<ElementValue>> getKeyValue,
            Func<ModelledItem, System.Drawing.Size, System.Drawing.Bitmap> getPreviewImage,
            IItemPropertyMapper<FakeAggregateOccurrence> itemPropertyMapper,
            IDbFamilyFileManager service
            )
            : base(room, itemPropertyMapper)
        {
            this.getKeyValue = getKeyValue;
            this.getPreviewImage = getPreviewImage;
            this.service = service;

            // Room identity and display fields are copied once from the room read and are not
            // changed afterwards in this class.
            RevitRoomId = revitRoom.UniqueId;
            ModelRoomName = revitRoom.Name;
            ModelRoomNumber = revitRoom.Number;
            // Both lists start empty and are only grown or pruned through the methods below, so
            // they are never null.
            TypeIds = new List<ModelledItem>();
            Instances = new List<ModelledInstance>();
        }


        public void SetRevitInfo(IEnumerable<ModelledInstance> instancesRead)
        {
            // Materialised once because the sequence is enumerated several times below.
            ModelledInstance[] instanceReadsAlreadyDisposed = instancesRead.ToArray();

            HasModelObject = true;
            // Drops duplicates within the batch and against instances already held, matching on
            // UniqueId. With batch A, A, B and A already stored, only B is added.
            var newInstances = instanceReadsAlreadyDisposed
                .DistinctByOrEmpty(instanceRead => instanceRead.UniqueId)
                .Where(instanceRead => !Instances.Any(x => string.Equals(x.UniqueId, instanceRead.UniqueId)))
                .ToList();

            // The total grows by the full batch length, duplicates included, while the
            // current-model count grows only by new non-linked instances. With batch A, A,
            // B(linked) and nothing stored: total +3, Instances +2, current +1.
            ModelCountTotal += instanceReadsAlreadyDisposed.Length;
            Instances.AddRange(newInstances);
            ModelCountCurrentModel += newInstances.Count(x => !x.InDocument.IsLinkedDocument);

            // Types are taken from every instance in the batch, new or not.
            var types = instanceReadsAlreadyDisposed.Select(e => e.Type).ToList();
            var newTypes = types
                .DistinctByOrEmpty(typeRead => typeRead.UniqueId)
                .Where(typeRead => !TypeIds.Any(x => string.Equals(x.UniqueId, typeRead.UniqueId)))
                .ToList();

            TypeIds.AddRange(newTypes);
            // Labels are recomputed from this batch's distinct types, not from all of TypeIds.
            RefreshLabels(types.DistinctByOrEmpty(symbol => symbol.UniqueId));
        }

        /// <summary>
        /// Overload for a type without instances: marks the entry as modelled and registers the
        /// type, leaving both counts untouched.
        /// </summary>
        public void SetRevitInfo(ModelledItem modelledItem)
        {
            HasModelObject = true;
            TypeIds.AddUnique(modelledItem);
            RefreshLabels(modelledItem);
        }

        /// <summary>
        /// Types from linked documents are left out; several actions need at least one type here.
        /// </summary>
        public IEnumerable<ModelledItem> TypeIdsInCurrentDocument
        {
            get { return TypeIds.Where(x => !x.InDocument.IsLinkedDocument); }
        }

        public List<ModelledItem> TypeIds { get;  }
        /// <summary>
        /// The interface sees the same list, exposed as a plain sequence.
        /// </summary>
        IEnumerable<ModelledItem> IMergedEquipmentResult.TypeIds { get { return TypeIds; } }

        public List<ModelledInstance> Instances { get; }
        IEnumerable<ModelledInstance> IMergedEquipmentResult.Instances { get{ return Instances;} }

        /// <summary>
        /// Single-type refresh: family label "Category: Family", and a type label that may carry
        /// the key value.
        /// </summary>
        private void RefreshLabels(ModelledItem modelledItem)
        {
            RevitFamilyLable = "{0}: {1}".FormatWith(modelledItem.CategoryName, modelledItem.FamilyName);
            RevitTypeLable = modelledItem.Name;

            string keyValueStr = getKeyValue(modelledItem)
                .Take(elemValue => elemValue.StringValue)
                .Else(() => string.Empty);

            // The key is appended only if it is non-empty and neither equals, contains nor is
            // contained in the type name. Name "W1" with key "Door 90" gives "W1 (Door 90)"; key
            // "W1-A" leaves "W1".
            if (!string.IsNullOrEmpty(keyValueStr) &&
                keyValueStr != RevitTypeLable &&
                !keyValueStr.Contains(RevitTypeLable) &&
                !RevitTypeLable.Contains(keyValueStr))
                RevitTypeLable = "{0} ({1})".FormatWith(RevitTypeLable, keyValueStr);

            // The preview is always requested at 50 by 50 pixels.
            var previewImage = getPreviewImage(modelledItem, new System.Drawing.Size(50, 50));
            if (previewImage != null)
                ModelPreviewImage = previewImage.ToImageSource();

            typeCanBeAdded = modelledItem.IsOneLevelBasedFamily &&
                  !modelledItem.InDocument.IsLinkedDocument;

            // These properties have plain setters, so change notifications are raised here by
            // hand.
            OnPropertyChanged("RevitFamilyLable");
            OnPropertyChanged("RevitTypeLable");
            OnPropertyChanged("ModelPreviewImage");
        }

        /// <summary>
        /// Multi-type refresh; an empty sequence changes nothing.
        /// </summary>
        private void RefreshLabels(IEnumerable<ModelledItem> types)
        {
            var list = types.ToList();
            if (list.Count == 1)
            {
                RefreshLabels(list.First());
            }
            else if (list.Count > 1)
            {
                var lang = Language.GetLang("LANG_FAMILY_SYMBOLS_MATCHED");
                // The number inserted is the count of current-document types held overall, not the
                // size of this batch.
                RevitFamilyLable = lang.FormatWith(TypeIdsInCurrentDocument.Count());
                // Aggregate without a seed needs a non-empty list, which this branch guarantees;
                // names are joined with ", ".
                RevitTypeLable = list
                    .Select(familySymbol => familySymbol.Name)
                    .Aggregate((current, next) => current + ", " + next);

                // No single preview fits several types, so the image is cleared.
                ModelPreviewImage = null;
                typeCanBeAdded = list.Any(type =>
                    type.IsOneLevelBasedFamily &&
                    !type.InDocument.IsLinkedDocument
                );

                OnPropertyChanged("ModelPreviewImage");
                OnPropertyChanged("RevitFamilyLable");
                OnPropertyChanged("RevitTypeLable");
            }
        }

        public string RevitRoomId { get; private set; }

        public string RevitFamilyLable { get; protected set; }
        public string RevitTypeLable { get; protected set; }

        /// <summary>
        /// Placing missing items needs more planned than modelled, a type in the current document
        /// and an addable type.
        /// </summary>
        public bool CanAddMissingEquipment
        {
            get
            {
                return GrossCount > ModelCountTotal &&
                       TypeIdsInCurrentDocument.Any() &&
                       typeCanBeAdded;
            }
        }

        /// <summary>
        /// Removal needs more modelled than planned and at least one counted instance in the
        /// current document.
        /// </summary>
        public bool CanDeleteFromRevit
        {
            get
            {
                return ModelCountTotal > GrossCount &&
                       ModelCountCurrentModel > 0;
            }
        }

        public override IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // Linking is offered when nothing is modelled for an item that should be drawn, or
                // no article is attached. It is then further restricted to entries with
                // current-document instances or none at all, so entries found only in links get no
                // link item.
                if ((!HasModelObject && ToBeDrawn) || Article == null)
                {
                    if (ModelCountCurrentModel > 0 || ModelCountTotal == 0)
                        yield return new ContextMenuItemViewModel(Language.GetLang("LANG_LINK_TYPE"), RevitEquipmentListVM.LinkArticleCommand, this);
                }

                if (TypeIdsInCurrentDocument.Any() && ModelCountCurrentModel > 0)
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_SHOW_IN_MODEL"), RevitEquipmentListVM.SelectEquipmentCommand, this);

                if (TypeIdsInCurrentDocument.Any() && GrossCount > ModelCountTotal)
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_PLACE"), RevitEquipmentListVM.PlaceEquipmentCommand, this);

                // With a positive GrossCount, removing the surplus is labelled as updating the
                // model; with zero planned it is a plain delete.
                if (TypeIdsInCurrentDocument.Any() && ModelCountTotal > GrossCount && CanDeleteFromRevit)
                    yield return new ContextMenuItemViewModel(
                        GrossCount > 0 ? Language.GetLang("LANG_UPDATE_MODEL") : Language.GetLang("LANG_IFC_DELETE"), 
                        RevitEquipmentListVM.DeleteEquipmentCommand, 
                        this
                    );

                if (Article != null && service.HasFamilyFile(Article))
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_LOAD_FAMILY"), RevitEquipmentListVM.LoadFamilyCommand, this);

                if (HasModelObject && TypeIdsInCurrentDocument.Any() && Article != null && Article.UserPermission.HasWritePermission())
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_SAVE_FAMILY"), RevitEquipmentListVM.SaveFamilyCommand, this);

                if (CanUpdateGaltenix || CanAddToGaltenix)
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_UPDATE_GALTENIX"), RevitEquipmentListVM.UpdateGaltenixCommand, this);

                // Creating is only offered when neither updating nor adding applies, so the two
                // items never appear together.
                if (!CanUpdateGaltenix && !CanAddToGaltenix && CanCreateNewInGaltenix)
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_CREATE_IN_GALTENIX"), RevitEquipmentListVM.AddToGaltenixCommand, this);

                if (CanDeleteFromGaltenix)
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_DELETE_FROM_GALTENIX"), RevitEquipmentListVM.DeleteFromGaltenixCommand, this);

                if (Occurrences != null && Occurrences.ListTypes.Any())
                    yield return new ContextMenuItemViewModel(Language.GetLang("LANG_SHOW_IN_GALTENIX"), RevitEquipmentListVM.OpenEquipmentListInGaltenixCommand, this);
            }
        }

        /// <summary>
        /// Requires a modelled entry with instances, no existing occurrences and a type in the
        /// current document.
        /// </summary>
        public override bool CanCreateNewInGaltenix
        {
            get
            {
                return IsAddableToGaltenix
                       && HasModelObject
                       && ModelCountTotal > 0
                       && Occurrences == null
                       && TypeIdsInCurrentDocument.Any();
            }
        }


        /// <summary>
        /// Checks run in order and the first match wins. Total 5 and current 0 gives the links-only
        /// text with 5; total 5 and current 2 gives the mixed text with 5 and 3.
        /// </summary>
        public string ModelStatusLable
        {
            get
            {
                if (!HasModelObject && ToBeDrawn)
                    return Language.GetLang("LANG_NO_FAMILY_SYMBOL");

                if (!ToBeDrawn && ModelCountTotal == 0)
                    return string.Empty;

                if (ModelCountTotal > ModelCountCurrentModel && ModelCountCurrentModel == 0)
                    return Language.GetLang("LANG_MODEL_COUNT_IN_LINKS").FormatWith(ModelCountTotal);

                if (ModelCountTotal > ModelCountCurrentModel)
                    return Language.GetLang("LANG_MODEL_COUNT_IN_LINKS_VARIABLE").FormatWith(ModelCountTotal,
                        ModelCountTotal - ModelCountCurrentModel);

                return Language.GetLang("LANG_MODEL_COUNT").FormatWith(ModelCountTotal);
            }
        }

        /// <summary>
        /// Null is ignored; otherwise both counts rise by one, so the instance is treated as
        /// belonging to the current document.
        /// </summary>
        public void AddInstance(ModelledInstance uniqueId)
        {
            if (uniqueId != null)
            {
                Instances.AddUnique(uniqueId);
                ModelCountTotal++;
                ModelCountCurrentModel++;
            }
        }

        //assumes the Id to be unique in the model
        public void DeleteInstance(string uniqueId)
        {
            // Only current-document instances match, so both counts drop by the number removed,
            // which is zero for an unknown or linked id.
            int removed = Instances.RemoveAll(x => !x.InDocument.IsLinkedDocument && string.Equals(x.UniqueId, uniqueId));
            ModelCountTotal -= removed;
            ModelCountCurrentModel -= removed;
        }

        /// <summary>
        /// After the base refresh, the labels derived in this class are re-announced so bound views
        /// re-read them.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            OnPropertyChanged("ModelStatusLable");
            OnPropertyChanged("RevitTypeLable");
            OnPropertyChanged("RevitFamilyLable");
        }

        /// <summary>
        /// The explicit interface members forward to the inherited ones, so callers through either
        /// interface see the same data.
        /// </summary>
        void IMergedEquipmentContainer.SetGaltenixInfo(Article article, IEnumerable<IAmPlannedOccurrence> occurrences)
        {
            SetGaltenixInfo(article, occurrences);
        }

        long IMergedEquipmentContainer.DiffGrossModeledCount { get { return DiffGrossModeledCount; } }

        Article IMergedEquipmentResult.Article { get { return Article; } }
        AggregatedRoomArticleOccurrence IMergedEquipmentResult.Occurrences { get { return Occurrences; } }
    }
}
