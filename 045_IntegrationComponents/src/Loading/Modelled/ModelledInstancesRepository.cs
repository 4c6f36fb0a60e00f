/*
 * Answers lookups of modelled instances by external id, by owning system, by article and by
 * planned occurrence, combining an in-memory cache with a loader that fetches objects the cache
 * does not hold. Each object handed back passes through cache.Store, which yields the internal
 * ModelledInstanceId reported to callers, and the ResolveTo and GetByID methods later read from
 * that same cache. The injected delegates translate caller ids into the external ids or keys that
 * the loader and cache understand. Several results are built lazily, so cache.Store runs only when
 * the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Attributes;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
	[Injectable(Integration.Components.ComponentsModule.ResolutionKey)]
	public class ModelledInstancesRepository<TNativeObject> : IModelledInstancesRepository<TNativeObject>
		where TNativeObject : class, IModelledInstanceContainer
	{
		private readonly IModelledInstancesCache<TNativeObject> cache;
		private readonly IModelledInstancesLoader<TNativeObject> loader;

		/// <summary>
		/// Used only by the explicit IModelledInstancesRepository.GetByID to turn a cached native
		/// object into a read model.
		/// </summary>
		private readonly Func<TNativeObject, ModelledInstanceRead> convertFunc;
		private readonly Func<ModelledSystemId, ModelledSystemExtId> resolveToExtIdFunc;
		private readonly ResolveToModelledItemExtId resolveToModelledItemExtId;
		private readonly Func<PlannedOccurrenceId, PlannedOccurrenceKey> resolveToKeyFunc;

		public ModelledInstancesRepository(
			IModelledInstancesCache<TNativeObject> cache, 
			IModelledInstancesLoader<TNativeObject> loader,
			Func<ModelledSystemId, ModelledSystemExtId> resolveToExtIdFunc,
			Func<PlannedOccurrenceId, PlannedOccurrenceKey> resolveToKeyFunc,
			Func<TNativeObject, ModelledInstanceRead> convertFunc,
			ResolveToModelledItemExtId resolveToModelledItemExtId)
		{
			this.loader = loader;
			this.cache = cache;
			this.resolveToExtIdFunc = resolveToExtIdFunc;
			this.resolveToKeyFunc = resolveToKeyFunc;
			this.convertFunc = convertFunc;
			this.resolveToModelledItemExtId = resolveToModelledItemExtId;
		}

		public IEnumerable<IRelatedItem<ModelledInstanceInfo, ModelledInstanceExtId>> GetByExtIds(IEnumerable<ModelledInstanceExtId> extIds)
		{
			// First pass records, for each requested id, whether the cache holds it and what the
			// cache returns for it. IsLoaded is a placeholder so the second pass can rebuild the
			// same anonymous type.
			var extendedRequests = extIds
				.Select(id => new {
					ExtId = id,
					IsCached = cache.HasAnyInStorage(id),
					IsLoaded = false,
					Item = cache.Retrieve(id)
				}).ToList();

			// The loader is called at most once, only for ids that are neither cached nor empty.
			// It is skipped entirely when no such id exists, so empty ids are never sent to it.
			List<TNativeObject> resultsToBeFetched = extendedRequests.Any(x => !x.IsCached && !x.ExtId.IsEmpty())
				? loader.LoadByExtIds(extendedRequests.Where(x => !x.IsCached && !x.ExtId.IsEmpty()).Select(x => x.ExtId)).ToList()
				: new List<TNativeObject>();

			// Second pass: an id counts as loaded when some fetched object has an equal ExtId, and
			// a cached item is kept in preference to a fetched one.
			extendedRequests = extendedRequests.Select(x => new {
					ExtId = x.ExtId,
					IsCached = x.IsCached,
					IsLoaded = resultsToBeFetched.Any(f => f.ExtId.Equals(x.ExtId)),
					Item = x.Item ?? resultsToBeFetched.FirstOrDefault(f => f.ExtId.Equals(x.ExtId))
				}).ToList();

			// Cached or loaded entries get Existing plus an id from cache.Store; otherwise an
			// empty ext id gives Unknown and any other gives Missing. For example, ids [A cached,
			// B fetched, C not found, empty] give Existing, Existing, Missing, Unknown. The
			// sequence is not materialised, so Store runs again on each enumeration.
			return extendedRequests.Select(x => new RelatedItem<ModelledInstanceInfo, ModelledInstanceExtId>
			{
				RelatedTo = x.ExtId,
				Item = new ModelledInstanceInfo
				{
					Id = x.IsCached || x.IsLoaded ? cache.Store(x.Item) : ModelledInstanceId.Empty,
					Description = x.IsCached || x.IsLoaded ? x.Item.Description : string.Empty,
					Status = x.IsCached || x.IsLoaded 
						? RequestStatus.Existing
						: x.ExtId.IsEmpty() 
							? RequestStatus.Unknown
							: RequestStatus.Missing
				}
			});
		}

		public IEnumerable<IRelatedItem<ModelledInstancesInfo, ModelledSystemId>> GetRelatedTo(IEnumerable<ModelledSystemId> systemIds)
		{
			// This is an iterator, so each system is resolved and loaded only when the caller
			// advances to it.
			foreach (ModelledSystemId systemId in systemIds)
			{
				var systemExtId = resolveToExtIdFunc.Invoke(systemId);
				// ToList forces cache.Store for every instance here, so their ids are registered
				// before the result is yielded.
				List<Tuple<ModelledInstanceId, TNativeObject>> instances = loader.GetFromSystem(systemExtId).Select(x => new Tuple<ModelledInstanceId, TNativeObject>
						(
							cache.Store(x),
							x
						)
					)
					.ToList();

				// Status is Existing even when the system has no instances, whereas the article
				// query reports Missing in that case.
				var info = new ModelledInstancesInfo
				{
					Instances = instances.Select(x => new ModelledInstanceInfo
					{
						Id = x.Item1,
						Description = x.Item2.Description,
						Status = RequestStatus.Existing
					}),
					Status = RequestStatus.Existing
				};

				yield return new RelatedItem<ModelledInstancesInfo, ModelledSystemId>
				{
					RelatedTo = systemId,
					Item = info
				};
			}
		}

		public IEnumerable<IRelatedItem<ModelledInstancesInfo, ModelledArticleId>> GetRelatedTo(IEnumerable<ModelledArticleId> itemIds)
		{
			var retrievedExtIds = itemIds
				.Select(itemId => new
				{
					Id = itemId,
					ExtId = resolveToModelledItemExtId.Invoke(itemId)
				}).ToList();

			// One loader call is made per article, in input order.
			var retrievedInstances = retrievedExtIds
				.Select(item => new
				{
					Item = item,
					Instances = loader.GetFromItem(item.ExtId).ToList()
				}).ToList();

			// An article without instances is reported as Missing with no Instances list.
			// Otherwise its instances are stored only when Instances is enumerated, because that
			// inner Select stays lazy.
			return retrievedInstances.Select(x => new RelatedItem<ModelledInstancesInfo, ModelledArticleId>
			{
				Item = (x.Instances.Any() == false) 
					? new ModelledInstancesInfo { Status =  RequestStatus.Missing } 
					: new ModelledInstancesInfo
					{
						Instances = x.Instances.Select(instance =>
							new ModelledInstanceInfo
							{
								Id = cache.Store(instance),
								Description = instance.Description,
								Status = RequestStatus.Existing
							}),
						Status = RequestStatus.Existing
					},
				RelatedTo = x.Item.Id
			}).ToList();
		}

		public IEnumerable<IRelatedItem<ModelledInstancesInfo, PlannedOccurrenceId>> GetLinkedTo(IEnumerable<PlannedOccurrenceId> occurrenceIDs)
		{
			var idsWithKeys = occurrenceIDs
				.Select(id => new { ID = id, Key = resolveToKeyFunc.Invoke(id) }).ToList();

			// Empty keys are left out of the cache lookup but are still passed to LoadByKeys
			// below.
			var extendedIdsWithKeys = idsWithKeys.Where(ok => !ok.Key.IsEmpty).ToList();

			var linkedInstances = cache
				.Retrieve(extendedIdsWithKeys.Select(ok => ok.Key))
				.ToList();

			// Loaded objects whose ExtId matches a cached one are dropped, so the cached copy wins
			// and no instance appears twice.
			var nonCached = loader
				.LoadByKeys(idsWithKeys.Select(x => x.Key))
				.ToList().Where(x => !linkedInstances.Any(m => m.ExtId.Equals(x.ExtId)))
				.ToList();

			linkedInstances.AddRange(nonCached);

			// An occurrence is linked when its key is non-empty and a cached or loaded instance
			// carries an equal Key. For example, two instances sharing key K both appear under an
			// occurrence resolving to K, while an empty key yields Missing with no instances.
			var relatedItems = idsWithKeys.Select(p => new
			{
				p.ID,
				p.Key,
				IsLinked = p.Key.IsEmpty == false && linkedInstances.Any(m => m.Key.Equals(p.Key))
			}).Select(p => new RelatedItem<ModelledInstancesInfo, PlannedOccurrenceId>
			{
				RelatedTo = p.ID,
				Item = new ModelledInstancesInfo
				{
					Instances = p.IsLinked
						? linkedInstances.Where(m => m.Key.Equals(p.Key))
							.Select(x => new ModelledInstanceInfo
							{
								Id = cache.Store(x),
								Description = x.Description,
								Status = p.IsLinked ? RequestStatus.Existing : RequestStatus.Missing
							})
						: Enumerable.Empty<ModelledInstanceInfo>(),
					Status = p.IsLinked ? RequestStatus.Existing : RequestStatus.Missing
				}
			});
			return relatedItems.ToList();
		}

		public ModelledInstanceKey ResolveToKey(ModelledInstanceId id)
		{
			return cache.ResolveToKey(id);
		}

		public ModelledSystemExtId ResolveToSystemExtId(ModelledInstanceId id)
		{
			return cache.ResolveToSystemExtId(id);
		}

		public ModelledArticleExtId ResolveToArticleExtId(ModelledInstanceId id)
		{
			return cache.ResolveToArticleId(id);
		}

		public ModelledInstanceExtId ResolveToExtID(ModelledInstanceId id)
		{
			return cache.ResolveToExtId(id);
		}

		ModelledInstanceRead IModelledInstancesRepository.GetByID(ModelledInstanceId internalId)
		{
			// An empty id returns ModelledInstanceRead.Empty without touching the cache or
			// convertFunc.
			return internalId.IsEmpty() ? ModelledInstanceRead.Empty : convertFunc(cache.Retrieve(internalId));
		}

		public TNativeObject GetByID(ModelledInstanceId internalId)
		{
			// No empty-id check is made here, unlike the explicit interface version; the cache's
			// Retrieve handles the id as given.
			return cache.Retrieve(internalId);
		}
	}
}
