using System;
using System.Collections.Generic;
using System.Linq;

namespace AddIns.MergeEquipment
{
    /// <summary>
    /// Builds one comparison row per planned article, then shifts surplus instances to related
    /// short articles and appends rows for unclaimed model types.
    /// </summary>
    public class MergeEquipmentImpl
    {
        private readonly IEqualityComparer<ModelledItem> modelItemByKeyComparer;

        public MergeEquipmentImpl(IEqualityComparer<ModelledItem> modelItemByKeyComparer)
        {
            this.modelItemByKeyComparer = modelItemByKeyComparer;
        }

        public IEnumerable<MergeEquipmentResult> GetMergedEquipment(
            IEnumerable<PlannedOccurrence> occurrences,
            IEnumerable<IAmPlannedArticle> dbItems,
            Tuple<IEnumerable<Tuple<IAmPlannedArticle, ModelledItem>>, IEnumerable<IAmPlannedArticle>> matchedItems,
            IEnumerable<Tuple<Tuple<ModelledItem, string>, IEnumerable<ModelledInstance>>> modelItemsWithInstances,
            ILookup<string, ModelledItem> allSymbolsInMainDocument,
            string[] responsibilities)
        {
            /*
             * Get all already placed items with their quantities:
             * 1) Symbols that are matched to an Article are placed as equipment
             * 2) Symbols that are NOT matched to an Article are placed as "type"
             * 3) Planned equipment is mathed to a symbol, but is not yet placed
             */
            var modelItemsWithInstVM = modelItemsWithInstances.Select(x => new Tuple<Tuple<string, string>, IEnumerable<ModelledInstance>>(new Tuple<string, string>(x.Item1.Item1.UniqueId, x.Item1.Item2), x.Item2))
                .ToList();
            // Links in this list are never removed, so later passes can still reach a link whose
            // instances were already claimed.
            var mergedCategories = matchedItems.Item1
                .Select(x => new { GaltenixItem = x.Item1, ExternalElement = x.Item2})
                .ToList();
            var notPlacedItems = matchedItems.Item2;
            // Materialised once because the sequence is grouped here and may be a one-shot
            // enumeration.
            if (!(occurrences is List<PlannedOccurrence>)) occurrences = occurrences.ToList();
            var galtenixItems = dbItems.ToList();
            // A working copy: entries are removed as rows claim them, and whatever is left becomes
            // type-only rows.
            var modelItemsWithInstancesVM = modelItemsWithInstVM.ToList();

            var results = new List<MergeEquipmentResult>();
            var unplacedDbItems = notPlacedItems.ToList();

            //create result entries, for items that are placed in the modell

            foreach (IGrouping<int, PlannedOccurrence> occs in occurrences.GroupBy(o => o.ArticleId))
            {
                var linkedItem = mergedCategories.FirstOrDefault(i => i.GaltenixItem.Id == occs.Key);
                var article = galtenixItems.FirstOrDefault(a => a.Id == occs.Key);
                if (article == null)
                    continue;

                // "Price matching wellknown models": exclude based on matched responsibilities,
                // i.e. skip the article if its responsibility is not among the chosen responsibilities.
                if (responsibilities.Any() && !responsibilities.Contains(article.Responsibility))
                    continue;

                // try to find a match if symbol not given!
                if (linkedItem == null)
                    linkedItem = mergedCategories.FirstOrDefault(link => article.IsParentOrChildOf(link.GaltenixItem));
                if (linkedItem == null)
                {
                    var unplacedRow = new MergeEquipmentResult();
                    // First throws if an article has neither a link, a related link nor an entry
                    // among the not-placed items.
                    article = unplacedDbItems.First(i => i.Id == occs.Key);
                    unplacedRow.SetGaltenixInfo(article, occs);
                    results.Add(unplacedRow);
                    continue;
                }

                // results for revit vm
                var instWithType = modelItemsWithInstancesVM.FirstOrDefault(s => s.Item1.Item1 == linkedItem.ExternalElement.UniqueId);
                // No instances for the linked type remain, so instances are pulled from earlier
                // rows holding the same type, largest surplus first.
                if (instWithType == null)
                {
                    // only for not placed row
                    MergeEquipmentResult row = null;
                    int missingCount = occs.Sum(o => o.GrossQuantity);
                    var sameTypeVM = results.Where(r => r.TypeIdsInCurrentDocument.Any(typeRead =>
                        string.Equals(typeRead.UniqueId, linkedItem.ExternalElement.UniqueId)));
                    foreach (MergeEquipmentResult result in sameTypeVM.OrderByDescending(r => r.DiffGrossModeledCount))
                    {
                        // Created lazily so a row gets no model info unless instances are actually
                        // moved.
                        row = row ?? new MergeEquipmentResult();
                        var foundLink = mergedCategories.FirstOrDefault(link => link.GaltenixItem.Id.Equals(result.Article.Id))?.ExternalElement;

                        // The last flag is true when the donor row's own link is a different type,
                        // as judged by the injected comparer.
                        List<ModelledInstance> missingLevelInstancesWithSameType = result.PumpInstancesOfType(linkedItem.ExternalElement, missingCount,
                            !modelItemByKeyComparer.Equals(linkedItem.ExternalElement, foundLink))
                            .ToList();
                        if (missingLevelInstancesWithSameType.Any())
                        {
                            row.SetRevitInfo(missingLevelInstancesWithSameType);
                            // Reduces the request for the next donor; e.g. 5 missing, 3 taken, so
                            // 2 are asked of the next row.
                            missingCount -= missingLevelInstancesWithSameType.Count;
                        }
                    }

                    row = row ?? new MergeEquipmentResult();
                    row.SetGaltenixInfo(article, occs);
                    results.Add(row);
                }
                else
                {
                    var row = new MergeEquipmentResult();
                    row.SetRevitInfo(instWithType.Item2);
                    row.SetGaltenixInfo(article, occs);
                    //for level merging remove this item, after it was asigned!
                    modelItemsWithInstancesVM.Remove(instWithType);
                    results.Add(row);
                }
            }

            /*
             * Assign the remaining model types of related (parent or child) articles,
             * matched by their key value.
             */
            foreach (MergeEquipmentResult row in results)
            {
                // Type-only rows have no article and nothing to relate.
                if (row.Article == null)
                    continue;

                //found object already in revit
                //the match can be wrong due to different group (not made by the user, otherewise he would see that first galtenix item, the second one is present in revit)
                var drfus = galtenixItems.Where(a => row.Article.IsParentOrChildOf(a));

                foreach (var x in drfus)
                {
                    // Matches by key value rather than unique id, catching related articles whose
                    // type was never linked.
                    var types = modelItemsWithInstancesVM.FirstOrDefault(s => s.Item1.Item2 == x.KeyValue);
                    if (types != null)
                    {
                        row.SetRevitInfo(types.Item2);
                        // Removed so each type's instances go to one row only.
                        modelItemsWithInstancesVM.Remove(types);
                    }
                }
            }

            // Fix count remaining
            // Now try to find modell symbol that was not added yet and add it to the results, so that the corresponding item needed can be added
            foreach (MergeEquipmentResult deficientRow in results.Where(row => row.Article != null && mergedCategories.Any() && row.DiffGrossModeledCount < 0))
            {
                foreach (var linkedItem in mergedCategories.Where(link => deficientRow.Article.IsParentOrChildOf(link.GaltenixItem) || link.GaltenixItem.Id == deficientRow.Article.Id))
                {
                    // Sorting needed
                    foreach (MergeEquipmentResult row in results.Where(row => row.DiffGrossModeledCount > 0 && row.TypeIdsInCurrentDocument.Any(typeRead =>
                        string.Equals(typeRead.UniqueId, linkedItem.ExternalElement.UniqueId)))
                        .OrderByDescending(row => row.DiffGrossModeledCount))
                    {
                        var missingLevelInstancesWithSameType =
                            row.PumpInstancesOfType(linkedItem.ExternalElement, (int) Math.Abs(deficientRow.DiffGrossModeledCount), false).ToList();
                        if (missingLevelInstancesWithSameType.Any())
                        {
                            deficientRow.SetRevitInfo(missingLevelInstancesWithSameType);
                        }
                        // Stops once the shortfall is covered so no further donors lose instances.
                        if (deficientRow.DiffGrossModeledCount >= 0)
                            break;
                    }
                }
            }

            // Add remaining types, which are the SYMBOL TYPES (families) placed in the model that are not matched at the moment
            foreach (var type in modelItemsWithInstancesVM)
            {
                // Each type still unclaimed becomes its own row, with article info only when a
                // link points at it.
                var row = new MergeEquipmentResult();

                // Get Revit ids
                var sym = type.Item1;
                row.SetRevitInfo(modelItemsWithInstancesVM.First(s => s.Item1.Item1 == sym.Item1).Item2);

                // Add Galtenix Information if possible
                var drofusitem = mergedCategories.FirstOrDefault(i => i.ExternalElement.UniqueId == sym.Item1);

                if (drofusitem != null)
                {
                    // An empty occurrence list gives this row a planned quantity of zero.
                    row.SetGaltenixInfo(drofusitem.GaltenixItem, new List<PlannedOccurrence>());
                }

                // Add for further treatment
                results.Add(row);
            }

            // match equipment by name (and families that were merged) for already placed types
            /*
             * !!!! CAUTION !!!! There is always a serious danger of dirty and "typically" messed up families 
             *      within a FMDB project that are not correctly mapped and not handled by the family-filter.
             *      THEREFORE the relative element must be a unique element/external source within the entire model
             *      It has to be ensured that there are really only one occurrence of the element in the entire FMDB model!
             *      (Occurrences within templates are considered and count as one ;-)
             */
            foreach (MergeEquipmentResult vm in results.Where(row => row.Article != null)
                .ToList().Where(r => r.Article != null))
            {
                // searching for equipment with same number and name, but different symbol version (type id)
                var missingNumbers = galtenixItems.Where(a => vm.Article.IsParentOrChildOf(a) || a.Id == vm.Article.Id);
                foreach (IAmPlannedArticle galtenixItem in missingNumbers)
                {
                    var linkKey = galtenixItem.KeyValue;
                    // A symbol is attached only when its key matches exactly one symbol in the
                    // document, since ambiguous keys cannot be resolved.
                    if (!string.IsNullOrWhiteSpace(linkKey) && allSymbolsInMainDocument.Contains(linkKey) && allSymbolsInMainDocument[linkKey].Count() == 1)
                    {
                        var relativeSymbol = allSymbolsInMainDocument[linkKey].First();
                        // Skips symbols the row already lists so none is added twice.
                        if (!vm.TypeIds.Any(typeRead => string.Equals(typeRead.UniqueId, relativeSymbol.UniqueId)))
                        {
                            vm.SetRevitInfo(relativeSymbol);
                        }
                    }
                }
            }

            return results;
        }
    }
}
