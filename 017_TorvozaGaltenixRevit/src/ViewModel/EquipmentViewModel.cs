/*
 * Links an equipment entry of a room to Revit family symbols and instances, and keeps model
 * counts, labels and context-menu items in step with them. The SetRevitInfo overloads add symbol
 * and instance ids and raise the counts, then RefreshFamilyLabels rebuilds the family and type
 * labels and the preview image. PumpInstancesOfType, AddInstance and DeleteInstance change the
 * same id lists and counts, and the labels, menus and status text read that shared state. A
 * separate comparer treats two family symbols as equal when they hold the same value of an
 * external attribute, or the same element id when no such value exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Symbols are keyed by a stored attribute value, so two distinct symbols with the same value
    /// match; symbols with no usable value are keyed by integer element id, so they match only
    /// themselves.
    /// </summary>
    class FamilySymbolComparer : IEqualityComparer<FamilySymbol>
    {
        /// <summary>
        /// May be null, and then every symbol is compared by element id alone.
        /// </summary>
        private readonly IExternalAttributeDefinition compareAttributeDef;

        public FamilySymbolComparer(IExternalAttributeDefinition compareAttributeDef)
        {
            this.compareAttributeDef = compareAttributeDef;
        }

        public bool Equals(FamilySymbol x, FamilySymbol y)
        {
            // The same reference, including two nulls, is equal before any value is read.
            if (ReferenceEquals(x, y))
                return true;

            if (ReferenceEquals(null, x) || ReferenceEquals(null, y))
                return false;

            // object.Equals compares boxed ints and strings by value, so two symbols with the
            // attribute text "X", or the id 42, match even as different objects.
            return object.Equals(GetCompareValue(x), GetCompareValue(y));
        }

        public int GetHashCode(FamilySymbol obj)
        {
            object compareValue;
            // A null symbol hashes to -1; equal compare values give equal hashes, as Equals
            // requires.
            if (ReferenceEquals(null, obj) || ReferenceEquals(null, compareValue = GetCompareValue(obj)))
                return -1;

            return compareValue.GetHashCode();
        }

        private bool Empty(object val)
        {
            // Only null, the int 0 and the empty string count as no value; a value of any other
            // type, such as a double 0, is kept.
            return (val == null) || ((val is int) && ((int) val == 0)) || ((val is string) && ((string) val == string.Empty));
        }

        /// <summary>
        /// With no definition, or a stored value that Empty rejects, the integer element id is
        /// used. For example, a stored 0 makes the symbol compare by its id.
        /// </summary>
        private object GetCompareValue(FamilySymbol x)
        {
            if (compareAttributeDef == null)
                return x.Id.IntegerValue;
            var compareValue = RevitUtils.GetElementStoredValue(x, compareAttributeDef);
            if (Empty(compareValue))
                return x.Id.IntegerValue;
            return compareValue;
        }
    }

    /// <summary>
    /// Adds the Revit room id, the symbol and instance ids seen for this entry, and commands from
    /// the Revit equipment list to the shared equipment view model.
    /// </summary>
    public class EquipmentViewModel : Galtenix.ViewModel.EquipmentViewModel
    {
        /// <summary>
        /// Set by RefreshFamilyLabels; CanAddMissingEquipment compares it with "Furniture".
        /// </summary>
        private string familySymbolCategoryName;
        /// <summary>
        /// Kept with its Revit type so its commands and article attribute configuration are reached
        /// without a cast.
        /// </summary>
        private readonly EquipmentListViewModel revitEquipmentListVM;

        /// <summary>
        /// Only room identity is taken from revitRoom; the id lists start empty and are filled by
        /// SetRevitInfo or AddInstance.
        /// </summary>
        public EquipmentViewModel(EquipmentListViewModel vm, AbstractRoom room, SpatialElement revitRoom)
            : base(vm, room)
        {
            revitEquipmentListVM = vm;

            RevitRoomId = revitRoom.UniqueId;

            ModelRoomName = revitRoom.Name;
            ModelRoomNumber = revitRoom.Number;

            FamilySymbolIdsInCurrentDocument = new List<string>();
            FamilySymbolIds = new List<string>();
            InstanceIdsInCurrentDocument = new List<string>();
        }

        /// <summary>
        /// May be called more than once to merge more instances into this entry; counts add up and
        /// the id lists take each id once.
        /// </summary>
        public void SetRevitInfo(IEnumerable<FamilyInstance> instances, Document currentDocument)
        {
            if (instances == null)
                throw new ArgumentNullException("instances", @"Can not create new equipment view model for symbol when instances == null!");

            if (currentDocument == null)
                throw new ArgumentNullException("currentDocument", "The operation can not be performed when outside of the document context.");

            HasModelObject = true;

            // Materialized once because the instances are read by several queries below.
            var familyInstances = instances as FamilyInstance[] ?? instances.ToArray();

            // The total counts every instance passed, linked-document ones and repeats across
            // calls included, unlike the current-model count below.
            ModelCountTotal = ModelCountTotal + familyInstances.Length;

            // Only the ids added by this call are counted, so earlier ids are not counted again.
            // For example, 3 ids followed by 2 new ones brings ModelCountCurrentModel to 3 + 2 = 5.
            ModelCountCurrentModel = ModelCountCurrentModel + InstanceIdsInCurrentDocument.AddRangeUnique(familyInstances
                .Where(instance => Equals(instance.Document, currentDocument))
                .Select(i => i.UniqueId).ToList());

            // Holds symbols from every document; only the current-document list drives labels,
            // menus and CanCreateNewInGaltenix.
            FamilySymbolIds.AddRangeUnique(familyInstances.Select(instance => instance.Symbol.UniqueId));
            FamilySymbolIdsInCurrentDocument.AddRangeUnique(familyInstances.Select(instance => instance.Symbol)
                .Where(symbol => Equals(symbol.Document, currentDocument)).Select(symbol => symbol.UniqueId));

            RefreshFamilyLabels(currentDocument);
        }

        /// <summary>
        /// Registers a symbol without instances, so neither count changes.
        /// </summary>
        public void SetRevitInfo(FamilySymbol familySymbol, Document currentDocument)
        {
            if (familySymbol == null)
                throw new ArgumentNullException("familySymbol", @"Can not create new equipment view model for symbol when symbol == null!");

            if (currentDocument == null)
                throw new ArgumentNullException("currentDocument", "The operation can not be performed when outside of the document context.");

            HasModelObject = true;

            FamilySymbolIds.AddUnique(familySymbol.UniqueId);

            if (Equals(currentDocument, familySymbol.Document))
                FamilySymbolIdsInCurrentDocument.AddUnique(familySymbol.UniqueId);

            RefreshFamilyLabels(currentDocument);
        }

        public List<string> FamilySymbolIdsInCurrentDocument { get; private set; }
        public List<string> FamilySymbolIds { get; private set; }

        public List<string> InstanceIdsInCurrentDocument { get; private set; }

        /// <summary>
        /// Makes an entry for the same galteNix room in another Revit room, starting with empty id
        /// lists.
        /// </summary>
        public new EquipmentViewModel Clone(SpatialElement revitRoom)
        {
            return new EquipmentViewModel((EquipmentListViewModel)EquipmentListVM, GaltenixRoom, revitRoom);
        }

        /// <summary>
        /// Takes up to requiredQuantity current-document instances out of this entry in three
        /// passes: those of requiredSymbol, then those whose symbol is not in
        /// FamilySymbolIdsInCurrentDocument, then any left. Each pass walks backward so RemoveAt(i)
        /// shifts no unvisited item. Only the first pass can ignore DiffGrossModeledCount, through
        /// takeReserved. For example, with requiredQuantity 3 and two matching instances, the first
        /// pass takes two and a later pass takes a third only while DiffGrossModeledCount stays
        /// above 0.
        /// </summary>
        public IEnumerable<FamilyInstance> PumpInstancesOfType(Document currentDocument, FamilySymbol requiredSymbol, int requiredQuantity, bool takeReserved = false)
        {
            // Ids that no longer resolve to a FamilyInstance in the document are left out of this
            // working list.
            var remainingInstances = InstanceIdsInCurrentDocument.Select(currentDocument.GetElement).OfType<FamilyInstance>().ToList();
            var pumpedInstances = new List<FamilyInstance>();
            int i;

            // Take instances of the required type
            for (i = remainingInstances.Count - 1; pumpedInstances.Count < requiredQuantity && (takeReserved || DiffGrossModeledCount > 0) && i >= 0; i--)
                if (requiredSymbol.UniqueId.Equals(remainingInstances[i].Symbol.UniqueId))
                {
                    var instance = remainingInstances[i];
                    pumpedInstances.Add(instance);
                    remainingInstances.RemoveAt(i);

                    TakeOutInstance(instance);
                }

            // Take instances of other types
            for (i = remainingInstances.Count - 1; pumpedInstances.Count < requiredQuantity && DiffGrossModeledCount > 0 && i >= 0; i--)
                if (!FamilySymbolIdsInCurrentDocument.Any(originalSymbolId => originalSymbolId.Equals(remainingInstances[i].Symbol.UniqueId)))
                {
                    var instance = remainingInstances[i];
                    pumpedInstances.Add(instance);
                    remainingInstances.RemoveAt(i);

                    TakeOutInstance(instance);
                }

            // Take the rest
            for (i = remainingInstances.Count - 1; pumpedInstances.Count < requiredQuantity && DiffGrossModeledCount > 0 && i >= 0; i--)
            {
                var instance = remainingInstances[i];
                pumpedInstances.Add(instance);
                remainingInstances.RemoveAt(i);

                TakeOutInstance(instance);
            }

            // Keep only symbols of the remaining instances
            KeepRemainingSymbols(remainingInstances.Select(instance => instance.Symbol.UniqueId).Distinct());

            RefreshFamilyLabels(currentDocument);

            return pumpedInstances;
        }

        /// <summary>
        /// The Distinct query passed in is evaluated again for each id that Contains checks.
        /// </summary>
        private void KeepRemainingSymbols(IEnumerable<string> remainingSymbolIds)
        {
            FamilySymbolIds.RemoveAll(symbolId => !remainingSymbolIds.Contains(symbolId));
            FamilySymbolIdsInCurrentDocument.RemoveAll(symbolId => !remainingSymbolIds.Contains(symbolId));
        }

        /// <summary>
        /// Keeps the id list and both counts in step; each instance taken out is treated as one
        /// from the current document, so both counts drop by one.
        /// </summary>
        private void TakeOutInstance(FamilyInstance instanceOfOriginalType)
        {
            if (instanceOfOriginalType == null) throw new ArgumentNullException("instanceOfOriginalType");

            InstanceIdsInCurrentDocument.Remove(instanceOfOriginalType.UniqueId);
            --ModelCountCurrentModel;
            --ModelCountTotal;
        }

        /// <summary>
        /// Labels come from FamilySymbolIdsInCurrentDocument: one id shows that symbol's category,
        /// family, type and preview; several show a count and the joined type names; none clears
        /// everything. Change notices are raised after every branch.
        /// </summary>
        private void RefreshFamilyLabels(Document currentDocument)
        {
            if (currentDocument == null)
                throw new ArgumentNullException("currentDocument", "The operation can not be performed when outside of the document context.");

            if (FamilySymbolIdsInCurrentDocument.Count == 1)
            {
                var souceElement = currentDocument.GetElement(FamilySymbolIdsInCurrentDocument.First()) as FamilySymbol;

                if (souceElement != null)
                {
                    familySymbolCategoryName = souceElement.Category.Name;
                    RevitFamilyLable = "{0}: {1}".FormatWith(familySymbolCategoryName, souceElement.Family.Name);
                    RevitTypeLable = souceElement.Name;

                    // When a key attribute is configured, its value is appended to the type label.
                    // For example, type "A" with value "B" becomes "A (B)"; it is skipped when
                    // either text contains the other.
                    var attributeDef = revitEquipmentListVM.ArticleAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition;
                    if (attributeDef != null)
                    {
                        var model = RevitUtils.GetElementValue(souceElement.Document, souceElement,
                            attributeDef) as string;

                        if (!string.IsNullOrEmpty(model) && model != RevitTypeLable && 
                            !model.Contains(RevitTypeLable) && !RevitTypeLable.Contains(model))
                            RevitTypeLable = "{0} ({1})".FormatWith(RevitTypeLable, model);
                    }

                    // When Revit gives no preview, the earlier image is kept.
                    var img = souceElement.GetPreviewImage(new Size(50, 50));
                    if (img != null)
                        ModelPreviewImage = img.ToImageSource();
                }
                else
                {
                    familySymbolCategoryName = "Unknown";
                    RevitFamilyLable = "(Unknown family symbol)";
                    RevitTypeLable = "Is not defined in current document";
                }
            }
            else if (FamilySymbolIdsInCurrentDocument.Count > 1)
            {
                var sourceElements = FamilySymbolIdsInCurrentDocument.Select(currentDocument.GetElement)
                    .OfType<FamilySymbol>().ToList();

                if (sourceElements.Any())
                {
                    // With mixed categories, only the first symbol's category is kept, so
                    // CanAddMissingEquipment checks just that one.
                    familySymbolCategoryName = sourceElements.Select(familySymbol => familySymbol.Category.Name).Distinct().First();
                    // Counts ids, including any that resolved to no symbol, so it can exceed the
                    // number of names listed.
                    RevitFamilyLable = "{0} family symbols matched".FormatWith(FamilySymbolIdsInCurrentDocument.Count);
                    // Aggregate without a seed needs a non-empty list, which the Any check gives;
                    // names A and B join to "A, B".
                    RevitTypeLable = sourceElements.Select(familySymbol => familySymbol.Name)
                        .Aggregate((current, next) => current + ", " + next);
                    ModelPreviewImage = null;
                }
                else
                {
                    familySymbolCategoryName = "Unknown";
                    RevitFamilyLable = "(Unknown family symbols)";
                    RevitTypeLable = "Symbols are not defined in current model";
                    ModelPreviewImage = null;
                }
            }
            else
            {
                familySymbolCategoryName = string.Empty;
                RevitFamilyLable = string.Empty;
                RevitTypeLable = string.Empty;
                ModelPreviewImage = null;
            }

            OnPropertyChanged("RevitFamilyLable");
            OnPropertyChanged("RevitTypeLable");
            OnPropertyChanged("ModelPreviewImage");
        }

        public string RevitRoomId { get; private set; }

        public string RevitFamilyLable { get; protected set; }
        public string RevitTypeLable { get; protected set; }

        /// <summary>
        /// True only when more items are wanted than the model holds, a current-document symbol is
        /// known, and its category name is exactly "Furniture".
        /// </summary>
        public bool CanAddMissingEquipment
        {
            get { return GrossCount > ModelCountTotal && FamilySymbolIdsInCurrentDocument.Any() && 
                    familySymbolCategoryName == "Furniture"; }
        }

        /// <summary>
        /// Needs a surplus over GrossCount and at least one instance of the current document, the
        /// only instances tracked by id.
        /// </summary>
        public bool CanDeleteFromRevit
        {
            get { return ModelCountTotal > GrossCount && ModelCountCurrentModel > 0; }
        }

        /// <summary>
        /// Rebuilt on every read from the current state; the order of the checks sets the order of
        /// the items.
        /// </summary>
        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                var menuItems = new List<ContextMenuItemViewModel>();

                // Link is offered for an entry that must be drawn but has no model object, or that
                // has no article, as long as no instance exists only in links.
                if ((!HasModelObject && ToBeDrawn) || (Article == null))
                {
                    if (ModelCountCurrentModel > 0 || ModelCountTotal == 0)
                        menuItems.Add(new ContextMenuItemViewModel("Link", revitEquipmentListVM.LinkArticleCommand, this));
                }

                if (FamilySymbolIdsInCurrentDocument.Any())
                {
                    if (ModelCountCurrentModel > 0)
                        menuItems.Add(new ContextMenuItemViewModel("Select", revitEquipmentListVM.SelectEquipmentCommand, this));

                    // Place and Delete exclude each other; Delete is checked only when the model
                    // already holds at least GrossCount.
                    if (GrossCount > ModelCountTotal)
                        menuItems.Add(new ContextMenuItemViewModel("Place", revitEquipmentListVM.PlaceEquipmentCommand, this));
                    else if (CanDeleteFromRevit)
                        menuItems.Add(new ContextMenuItemViewModel("Delete", revitEquipmentListVM.DeleteEquipmentCommand, this));
                }

                if (Article != null && Article.HasFamilyFile)
                {
                    menuItems.Add(new ContextMenuItemViewModel("Load Family", revitEquipmentListVM.LoadFamilyCommand,
                        this));
                }

                if (HasModelObject && FamilySymbolIdsInCurrentDocument.Any() && Article != null && Article.Permission == ArticleAccessPermission.Write)
                {
                    menuItems.Add(new ContextMenuItemViewModel("Save Family", revitEquipmentListVM.SaveFamilyCommand,
                        this));
                }

                // Add and Create share one command; Create is checked only when Add is not
                // possible.
                if (CanAddToGaltenix)
                    menuItems.Add(new ContextMenuItemViewModel("Add to galteNix", revitEquipmentListVM.AddToGaltenixCommand, this));
                else if (CanCreateNewInGaltenix)
                    menuItems.Add(new ContextMenuItemViewModel("Create in galteNix", revitEquipmentListVM.AddToGaltenixCommand, this));

                if (CanUpdateGaltenix)
                    menuItems.Add(new ContextMenuItemViewModel("Update galteNix", revitEquipmentListVM.UpdateGaltenixCommand, this));

                if (CanDeleteFromGaltenix)
                    menuItems.Add(new ContextMenuItemViewModel("Delete from galteNix", revitEquipmentListVM.DeleteFromGaltenixCommand, this));

                if (Occurrences != null && Occurrences.ListTypes.Any())
                {
                    menuItems.Add(new ContextMenuItemViewModel("Open in galteNix",
                        revitEquipmentListVM.OpenEquipmentListInGaltenixCommand, this));
                }

                return menuItems;
            }
        }

        public override bool CanCreateNewInGaltenix
        {
            // Creating needs model instances and a current-document symbol, and no existing
            // occurrences in galteNix.
            get { return IsAddableToGaltenix && HasModelObject && ModelCountTotal > 0 && Occurrences == null && FamilySymbolIdsInCurrentDocument.Any(); }
        }

        /// <summary>
        /// For example, a total of 5 with 3 in the current model gives "Model Count: 5 (2 in
        /// links)", and a total of 5 with 0 gives "Model Count: 5 (in links)".
        /// </summary>
        public string ModelStatusLable
        {
            get
            {
                if (!HasModelObject && ToBeDrawn)
                    return "No Family Symbol";

                if (!ToBeDrawn && ModelCountTotal == 0)
                    return string.Empty;

                if (ModelCountTotal > ModelCountCurrentModel && ModelCountCurrentModel == 0)
                    return "Model Count: {0} (in links)".FormatWith(ModelCountTotal);

                if (ModelCountTotal > ModelCountCurrentModel)
                    return "Model Count: {0} ({1} in links)".FormatWith(ModelCountTotal, ModelCountTotal - ModelCountCurrentModel);

                return "Model Count: {0}".FormatWith(ModelCountTotal);
            }
        }

        /// <summary>
        /// Counts as one new current-document instance; a null id changes nothing.
        /// </summary>
        public void AddInstance(string uniqueId)
        {
            if (uniqueId != null)
            {
                InstanceIdsInCurrentDocument.AddUnique(uniqueId);

                ++ModelCountTotal;
                ++ModelCountCurrentModel;
            }
        }

        /// <summary>
        /// Counts fall only when the id was tracked, so unknown or repeated ids leave them
        /// unchanged.
        /// </summary>
        public void DeleteInstance(string uniqueId)
        {
            if (InstanceIdsInCurrentDocument.Remove(uniqueId))
            {
                --ModelCountTotal;
                --ModelCountCurrentModel;
            }
        }

        /// <summary>
        /// Adds change notices for the labels of this class; it does not rebuild them, which
        /// RefreshFamilyLabels does.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            OnPropertyChanged("ModelStatusLable");
            OnPropertyChanged("RevitTypeLable");
            OnPropertyChanged("RevitFamilyLable");
        }
    }
}
