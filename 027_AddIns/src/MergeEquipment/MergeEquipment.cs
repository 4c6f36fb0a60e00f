/*
 * Merges planned equipment occurrences from the database with element instances read from a model
 * into MergeEquipmentResult rows, one per article or per unclaimed model type. GetMergedEquipment
 * runs five passes over one shared result list and a shrinking pool of model type groups: direct
 * matching, rolling descendant articles' groups into their parents' rows, moving surplus instances
 * to rows short of them, adding leftover groups, and attaching unambiguous symbols. Each group is
 * removed from the pool once it is assigned, so no group is attached twice. Rows trade instances
 * through PumpInstancesOfType, which uses each row's DiffGrossModeledCount to decide how many it
 * can give up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services;
using Infrastructure.Extensions;
using Article = Domain.Article;

namespace AddIns.MergeEquipment
{ 

	public class MergeEquipment
	{
		/// <summary>
		/// Decides whether a symbol is the same element as the one linked to a donor row's article;
		/// a difference lets that row give up instances even without surplus.
		/// </summary>
		readonly IEqualityComparer<ModelledItem> modelItemByKeyComparer;
		/// <summary>
		/// Yields the key an article is matched on against type groups' KeyValue and
		/// allSymbolsInMainDocument; blank keys are skipped.
		/// </summary>
		readonly GetDbKeyValue getDbKeyValue;
		readonly IArticleChildsService childService;

		public MergeEquipment(IEqualityComparer<ModelledItem> modelItemByKeyComparer, GetDbKeyValue getDbKeyValue, IArticleChildsService childService)
		{
			this.modelItemByKeyComparer = modelItemByKeyComparer;
			this.getDbKeyValue = getDbKeyValue;
			this.childService = childService;
		}


		/// <summary>
		/// matchedItems.Item1 holds article-to-element links and Item2 the articles with no
		/// element; an empty responsibilities array disables that filter.
		/// </summary>
		public IEnumerable<MergeEquipmentResult> GetMergedEquipment(IEnumerable<IAmPlannedOccurrence> occurrences, IEnumerable<Article> dbItems, Tuple<IEnumerable<Tuple<Article, ModelledItem>>, IEnumerable<Article>> matchedItems, IEnumerable<Tuple<Tuple<ModelledItem, string>, IEnumerable<ModelledInstance>>> modelItemsWithInstances, ILookup<string,ModelledItem> allSymbolsInMainDocument, string[] responsibilities)
		{
			//Type is the type id plus first instanceparameter as local galtenix id and Instances are the instances with same type and instanceparameter
			var modelItemsWithInstancesByTypeParameter = modelItemsWithInstances.Select(x => new { Type = new { UniqueId = x.Item1.Item1.UniqueId, KeyValue = x.Item1.Item2 }, Instances = x.Item2 });
			var nonAreaMatchedTuples = new { Linked = matchedItems.Item1.Select(x => new { GaltenixItem = x.Item1, ExternalElement = x.Item2 }), AllOnlyGaltenix = matchedItems.Item2 };
			var galtenixOccurrences = occurrences as List<IAmPlannedOccurrence> ?? occurrences.ToList();
			var galtenixItems = dbItems.ToList();
			// This is the pool of unclaimed type groups; removing a group keeps it from reaching
			// two rows or becoming a model-only row in the fourth pass.
			var modelInstances = modelItemsWithInstancesByTypeParameter.ToList();
			var result = new List<MergeEquipmentResult>();
			var articlesOnlyInGaltenix = nonAreaMatchedTuples.AllOnlyGaltenix.ToList();

			foreach (var occs in galtenixOccurrences.GroupBy(o => o.ArticleId, o => o))
			{
				var linkedItem = nonAreaMatchedTuples.Linked.FirstOrDefault(i => i.GaltenixItem.Id == occs.Key);//occurrences are always in level Area
				var article = galtenixItems.FirstOrDefault(a => a.Id == occs.Key);

				// Occurrences whose article is not in dbItems produce no row.
				if (article == null)
					continue;
				// Falls back to the first link for which IsParentOrDescendant holds against this
				// article, so link order decides when several qualify.
				if (linkedItem == null)
				{
					//Get upper parent matched item (case room => level Area | case RoomTemplate => Level room)
					linkedItem = nonAreaMatchedTuples.Linked.FirstOrDefault(parent => childService.IsParentOrDescendant(article, parent.GaltenixItem));
				}
				// A row with no link carries only database data; it is added before the
				// responsibility filter, so it is kept whatever the article's responsibility.
				if (linkedItem == null)
				{
					var galtenixOnlyLink = new MergeEquipmentResult();
					// First throws if the article is neither linked nor in the Galtenix-only list.
					article = articlesOnlyInGaltenix.First(a => a.Id == occs.Key);
					galtenixOnlyLink.SetGaltenixInfo(article, occs);
					result.Add(galtenixOnlyLink);
					continue;
				}
				// A non-empty responsibilities list keeps only articles whose ResponsibilityCode
				// is in it.
				if(responsibilities.Any() && !responsibilities.Contains(article.ResponsibilityCode))
					continue;
				// A group still in the pool means no earlier row has claimed this element's
				// instances.
				var typeGroup = modelInstances.FirstOrDefault(item => item.Type.UniqueId == linkedItem.ExternalElement.UniqueId);
				var symbol = linkedItem.ExternalElement;

				MergeEquipmentResult link = null;

				//e.g We have 2 equipment (A and B) and A. LinkedChild[child of A] ==> we take the instances of type of B processed previously

				if (typeGroup == null)
				{
					// The type was already claimed, so instances are borrowed from earlier rows
					// listing it in the current document, largest surplus first. Example: 5
					// needed, a row with surplus 3 gives 3 and grossQuantity drops to 2 for the
					// next donor.
					var grossQuantity = occs.Sum(o => o.GrossQuantity);
					var sameTypeVMs = result.Where
					(
						row => row.TypeIdsInCurrentDocument.Any(typeRead => string.Equals(typeRead.UniqueId, symbol.UniqueId, StringComparison.Ordinal))
					).OrderByDescending(row => row.DiffGrossModeledCount);
					foreach (var sameTypeVMs_ in sameTypeVMs)
					{
						link = link ?? new MergeEquipmentResult();
						var elementInInitialArticleLink = nonAreaMatchedTuples.Linked.FirstOrDefault(linked => linked.GaltenixItem.Id.Equals(sameTypeVMs_.Article.Id))?.ExternalElement;

						// takeReserved is set when the donor's own article is linked to a
						// different element, letting it give up instances past its own gross
						// count.
						var instances = sameTypeVMs_.PumpInstancesOfType(symbol, grossQuantity, !modelItemByKeyComparer.Equals(symbol, elementInInitialArticleLink)).ToList();
						if (instances.Any())
						{
							link.SetRevitInfo(instances);
							grossQuantity -= instances.Count;
						}
					}
					// The row is added even when no donor gave anything, leaving a deficit for the
					// third pass.
					link = link ?? new MergeEquipmentResult();
					link.SetGaltenixInfo(article, occs);
					result.Add(link);
				}
				else
				{
					link = new MergeEquipmentResult();
					link.SetRevitInfo(typeGroup.Instances);
					link.SetGaltenixInfo(article, occs);
					modelInstances.Remove(typeGroup);
					result.Add(link);
				}
			}

			// Second pass: groups keyed like a descendant article of a row are attached to that
			// row and leave the pool.
			foreach (var vm in result)
			{
				if (vm.Article == null)
					continue;
				foreach (var article in galtenixItems.Where(a => childService.IsParentOrDescendant(vm.Article, a)))
				{
					var keyValue = getDbKeyValue(article);
					if (string.IsNullOrWhiteSpace(keyValue))
						continue;
					var typeGroup = modelInstances.FirstOrDefault(item => item.Type.KeyValue == keyValue);
					
					if (typeGroup == null)
						continue;
					vm.SetRevitInfo(typeGroup.Instances);
					modelInstances.Remove(typeGroup);
				}
			} 

			// Third pass: rows with fewer instances than planned take instances from rows with
			// surplus whose current-document types include an element linked to the row's article
			// or a related one. Example: a row at gross 4 with 1 instance asks for 3; a donor at
			// gross 2 with 6 instances gives 3 and ends at surplus 1.
			foreach (var deficientRow in result.Where(row => row.Article != null && nonAreaMatchedTuples.Linked.Any() && row.DiffGrossModeledCount < 0))
			{
				//Instances of sublevels are also linked with the parent uppermost item
				foreach (var linkedItem in nonAreaMatchedTuples.Linked.Where(link => childService.IsParentOrDescendant(deficientRow.Article, link.GaltenixItem) || link.GaltenixItem.Id == deficientRow.Article.Id))
				{
					foreach (var vm in result.Where(row => row.DiffGrossModeledCount > 0 && row.TypeIdsInCurrentDocument.Any(typeRead => string.Equals(typeRead.UniqueId, linkedItem.ExternalElement.UniqueId, StringComparison.Ordinal))).OrderByDescending(row => row.DiffGrossModeledCount))
					{
						// Stops once the deficit is covered; the default takeReserved keeps donors
						// from going below their own gross count.
						if (deficientRow.DiffGrossModeledCount >= 0)
							break;
						//take equipment instances
						var instances = vm.PumpInstancesOfType(linkedItem.ExternalElement,
							(int) Math.Abs(deficientRow.DiffGrossModeledCount)).ToList();
						if (instances.Any())
						{
							deficientRow.SetRevitInfo(instances);
						}
					}
				}
			}

			// Fourth pass: unclaimed groups become rows; a linked article gets no occurrences, so
			// its gross is 0 and every instance counts as surplus.
			foreach (var s in modelInstances)//each instance of each type found in doc.
			{
				var link = new MergeEquipmentResult();
				link.SetRevitInfo(s.Instances);
				var article = nonAreaMatchedTuples.Linked.FirstOrDefault(i => i.ExternalElement.UniqueId == s.Type.UniqueId);
					if(article != null)
						link.SetGaltenixInfo(article.GaltenixItem, new List<IAmPlannedOccurrence>());
				result.Add(link);
			}
			// Fifth pass: for a row's article and its descendants, a key naming exactly one symbol
			// in the main document adds that symbol as a type without instances; missing or
			// ambiguous keys are skipped.
			foreach (var vm in result.ToList().Where(row => row.Article != null).Where(vm => vm.Article != null))
			{
				foreach (var galtenixItem in galtenixItems.Where(a => childService.IsParentOrDescendant(vm.Article, a) || a.Id == vm.Article.Id))
				{
					var symbolId = getDbKeyValue(galtenixItem);
					if (string.IsNullOrWhiteSpace(symbolId))
						continue;
					if (!allSymbolsInMainDocument.Contains(symbolId))
						continue;
					if (allSymbolsInMainDocument[symbolId].Count() != 1)
						continue;

					var relativeSymbol = allSymbolsInMainDocument[symbolId].First();
					if (vm.TypeIds.Any(typeRead => string.Equals(typeRead.UniqueId, relativeSymbol.UniqueId, StringComparison.Ordinal)))
						continue;
					vm.SetRevitInfo(relativeSymbol);
				}
			}
			return result;
		}
	}
	/// <summary>
	/// One merged row: a database article with its occurrences and the model instances and types
	/// assigned to it.
	/// </summary>
	public class MergeEquipmentResult
	{
		readonly List<ModelledItem> listOfTypeIds = new List<ModelledItem>();
		readonly List<ModelledInstance> listOfInstances = new List<ModelledInstance>();
		readonly List<IAmPlannedOccurrence> listOfOccurrences = new List<IAmPlannedOccurrence>();

		public IEnumerable<ModelledItem> TypeIds => listOfTypeIds;
		/// <summary>
		/// Only current-document instances are ever handed to other rows, so donor matching looks
		/// only at these types.
		/// </summary>
		public IEnumerable<ModelledItem> TypeIdsInCurrentDocument => TypeIds.Where(x => !x.InDocument.IsLinkedDocument);
		public IEnumerable<ModelledInstance> Instances => listOfInstances;
		
		public Article Article { get; private set; }
		public IEnumerable<IAmPlannedOccurrence> Occurrences => listOfOccurrences;

		/// <summary>
		/// Positive means more instances than planned, negative a shortfall; recomputed on each
		/// read, so it falls by one as each instance is taken out.
		/// </summary>
		public long DiffGrossModeledCount => Instances.Count() - GrossCount;
		long GrossCount => Occurrences.Sum(o => o.GrossQuantity);

		/// <summary>
		/// Takes up to requiredQuantity current-document instances, scanning from the end in three
		/// passes: those of requiredSymbol's type, then those whose type is not among this row's
		/// current-document types, then any. Only the first pass may run without surplus, and only
		/// when takeReserved is set.
		/// </summary>
		public IEnumerable<ModelledInstance> PumpInstancesOfType(ModelledItem requiredSymbol, int requiredQuantity, bool takeReserved = false)
		{
			//avoid linked documents
			var remainingInstances = Instances.Where(x => !x.InDocument.IsLinkedDocument).ToList();
			var takenInstances = new List<ModelledInstance>();

			var i = remainingInstances.Count - 1;
			while (takenInstances.Count < requiredQuantity && (takeReserved || DiffGrossModeledCount > 0) && i >= 0)
			{
				var instance = remainingInstances[i];
				if (requiredSymbol.UniqueId.Equals(instance.Type.UniqueId, StringComparison.Ordinal)) // same as the current one
				{
					var instanceToUse = instance;
					takenInstances.Add(instanceToUse);
					// Removing at i while counting down leaves the lower indexes unchanged.
					remainingInstances.RemoveAt(i);
					TakeOutInstance(instanceToUse);
				}
				i--;
			}

			i = remainingInstances.Count - 1;
			while (takenInstances.Count < requiredQuantity && DiffGrossModeledCount > 0 && i >= 0)
			{
				if (!TypeIdsInCurrentDocument.Any(originalSymbolId => EqualityComparer<string>.Default.Equals(originalSymbolId.UniqueId, remainingInstances[i].Type.UniqueId))) // from an external document
				{
					var instanceToUse = remainingInstances[i];
					takenInstances.Add(instanceToUse);
					remainingInstances.RemoveAt(i);
					TakeOutInstance(instanceToUse);
				}
				i--;
			}

			i = remainingInstances.Count - 1;
			while (takenInstances.Count < requiredQuantity && DiffGrossModeledCount > 0 && i >= 0)
			{
				var instanceToUse = remainingInstances[i];
				takenInstances.Add(instanceToUse);
				remainingInstances.RemoveAt(i);
				TakeOutInstance(instanceToUse);
				i--;
			}

			// Types no remaining current-document instance uses are dropped, including
			// linked-document types and types added without instances.
			KeepRemainingSymbols(remainingInstances.Select(instance => instance.Type.UniqueId).Distinct());
			return takenInstances;
		}

		/// <summary>
		/// Duplicates by UniqueId, in the input or already held, are ignored for instances and for
		/// their types, so repeated calls add nothing twice.
		/// </summary>
		public void SetRevitInfo(IEnumerable<ModelledInstance> instancesRead)
		{
			var instances = instancesRead.ToArray();
			var instancesToAdd = instances.DistinctByOrEmpty(instanceRead => instanceRead.UniqueId)
				.Where(instanceRead => !Instances.Any(x => string.Equals(x.UniqueId, instanceRead.UniqueId, StringComparison.Ordinal))).ToList();
			listOfInstances.AddRange(instancesToAdd);

			var typeIdsToAdd = instances.Select(e => e.Type).ToList()
				.DistinctByOrEmpty(typeRead => typeRead.UniqueId)
				.Where(typeRead => !TypeIds.Any(x => string.Equals(x.UniqueId, typeRead.UniqueId, StringComparison.Ordinal))).ToList();
			listOfTypeIds.AddRange(typeIdsToAdd);
		}

		/// <summary>
		/// Adds a type without instances, so DiffGrossModeledCount is unchanged.
		/// </summary>
		public void SetRevitInfo(ModelledItem modelledItem)
		{
			listOfTypeIds.AddUnique(modelledItem);
		}	

		/// <summary>
		/// Replaces the article and all occurrences rather than adding to them.
		/// </summary>
		public void SetGaltenixInfo(Article article, IEnumerable<IAmPlannedOccurrence> occurrences)
		{
			Article = article;
			listOfOccurrences.Clear();
			listOfOccurrences.AddRange(occurrences);
		}

		void KeepRemainingSymbols(IEnumerable<string> remainingSymbolIds)
		{
			listOfTypeIds.RemoveAll(type => !remainingSymbolIds.Contains(type.UniqueId));
		}

		void TakeOutInstance(ModelledInstance instanceOfOriginalType)
		{
			// Removes every held instance with that UniqueId, lowering DiffGrossModeledCount.
			listOfInstances.RemoveAll(x => string.Equals(x.UniqueId, instanceOfOriginalType.UniqueId, StringComparison.Ordinal));
		}
	}
}
