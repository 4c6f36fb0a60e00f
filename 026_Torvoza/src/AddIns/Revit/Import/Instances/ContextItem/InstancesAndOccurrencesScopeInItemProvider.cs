/*
 * Limits an import to the instances and occurrences of one modelled/planned article pair.
 * DefineScopeBy looks up both articles by external id and throws GaltenixException if either
 * lookup has no value. It then wraps the pair in a scope that loads the related modelled instances
 * and planned occurrences, each deduplicated by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Matching;

namespace AddIns.Revit.Import.Instances.ContextItem {
	public class InstancesAndOccurrencesScopeInItemProvider {
		private readonly IModelledInstancesRepository repositoryModelled;
		private readonly IPlannedOccurrencesRepository repositoryPlanned;
		private readonly IModelledArticlesRepository repositoryItemModelled;
		private readonly IPlannedArticlesRepository repositoryItemPlanned;

		public InstancesAndOccurrencesScopeInItemProvider(IModelledInstancesRepository repositoryModelled,
			IPlannedOccurrencesRepository repositoryPlanned, IModelledArticlesRepository repositoryItemModelled,
			IPlannedArticlesRepository repositoryItemPlanned
		) {
			this.repositoryModelled = repositoryModelled;
			this.repositoryPlanned = repositoryPlanned;
			this.repositoryItemModelled = repositoryItemModelled;
			this.repositoryItemPlanned = repositoryItemPlanned;
		}

		public IInstancesAndOccurrencesScope DefineScopeBy(
			ModelledArticleExtId modelledItem, PlannedArticleExtId plannedItem
		) {
			Result<ModelledArticleInfo> itemModelledOrError = this.repositoryItemModelled.GetByExtId(modelledItem);
			Result<PlannedArticleInfo> itemPlannedOrError = this.repositoryItemPlanned.GetByExtId(plannedItem);

			// Both lookups run before either result is checked. If both fail, the modelled
			// article's error is the one thrown.
			if(!itemModelledOrError.HasValue)
				throw new GaltenixException(itemModelledOrError.Exception);

			if(!itemPlannedOrError.HasValue)
				throw new GaltenixException(itemPlannedOrError.Exception);

			var items = new[] {
				Tuple.Create((IModelledArticle)itemModelledOrError.Value,
					(IPlannedArticle)itemPlannedOrError.Value)
			};
			return new InstancesAndOccurrencesScopeInItem(this.repositoryModelled, this.repositoryPlanned, items);
		}
	}

	public class InstancesAndOccurrencesScopeInItem : IInstancesAndOccurrencesScope {
		private struct ItemModelledVsPlanned {
			public IModelledArticle Modelled {
				get; set;
			}

			public IPlannedArticle Planned {
				get; set;
			}
		}

		private readonly IModelledInstancesRepository repositoryModelled;
		private readonly IPlannedOccurrencesRepository repositoryPlanned;
		private readonly IEnumerable<ItemModelledVsPlanned> items;

		public InstancesAndOccurrencesScopeInItem(
			IModelledInstancesRepository repositoryModelled, IPlannedOccurrencesRepository repositoryPlanned,
			IEnumerable<Tuple<IModelledArticle, IPlannedArticle>> items
		) {
			this.repositoryModelled = repositoryModelled;
			this.repositoryPlanned = repositoryPlanned;
			// The projection is lazy, so it runs again each time items is enumerated.
			this.items = items.Select(x => new ItemModelledVsPlanned { Modelled = x.Item1, Planned = x.Item2 });
		}

		/// <summary>
		/// Null modelled articles are skipped, and the resulting id list is passed to the
		/// repository in one call. Instances that appear under several containers are kept once per
		/// Id.
		/// </summary>
		public IEnumerable<ModelledInstanceInfo> GetModelledInstances() {
			List<ModelledArticleId> modelledArticleIds =
				this.items
					.Where(x => x.Modelled != null)
					.Select(x => x.Modelled.Id)
					.AsList();
			var containersRelatedToItems = this.repositoryModelled.GetRelatedTo(modelledArticleIds)
				.ToList();
			var instances = containersRelatedToItems
				.SelectMany(x => x.Item)
				.DistinctByOrEmpty(x => x.Id)
				.ToList();
			return instances;
		}

		/// <summary>
		/// GetRelatedTo runs when this method is called, but the flattening and the Id
		/// deduplication are deferred. They repeat on every enumeration of the returned sequence.
		/// </summary>
		public IEnumerable<PlannedOccurrenceInfo> GetPlannedOccurrences() {
			IEnumerable<PlannedArticleId> plannedArticleIds =
				this.items
					.Where(x => x.Planned != null)
					.Select(x => x.Planned.Id);
			IEnumerable<PlannedOccurrenceInfo> occurrences = this.repositoryPlanned
				.GetRelatedTo(plannedArticleIds).SelectMany(x => x.Item)
				.DistinctByOrEmpty(x => x.Id);
			return occurrences;
		}
	}
}
