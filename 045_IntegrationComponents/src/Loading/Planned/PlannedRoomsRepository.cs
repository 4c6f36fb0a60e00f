/*
 * Resolves planned rooms for occurrence ids, modelled room ids and modelled space ids by checking
 * a shared cache first and then loading only the missing keys in one batched loader call. Each
 * lookup maps every input id to a key through an injected function, splits cache hits from misses,
 * merges in the loaded objects and passes each found room to cache.Store, whose return value
 * becomes the result's Id. Results keep input order, one item per input id, marked Existing or
 * Missing. GetByID and ResolveToKey read only the cache, so a room must have been stored by a
 * lookup first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
	/// <summary>
	/// TNativeObject's constraint supplies the ExtID, RoomKey, SpaceKey and Description members
	/// that the lookups match and report on.
	/// </summary>
	public class PlannedRoomsRepository<TNativeObject> : IPlannedRoomsRepository<TNativeObject>, IPlannedRoomsRepository
		where TNativeObject : class, IPlannedRoomContainer
	{
		private readonly IPlannedRoomsCache<TNativeObject> cache;
		private readonly IPlannedRoomsLoader<TNativeObject> loader;
		/// <summary>
		/// An empty external id from this function means the occurrence has no room, and its result
		/// is reported as "Not in Room".
		/// </summary>
		private readonly Func<PlannedOccurrenceId, PlannedRoomExtId> resolveToExtIdFunc;
		private readonly Func<ModelledRoomId, ModelledRoomKey> resolveRoomToKeyFunc;
		private readonly Func<ModelledSpaceId, ModelledRoomKey> resolveSpaceToKeyFunc;
		private readonly Func<TNativeObject, PlannedRoomRead> convertFunc;

		public PlannedRoomsRepository(IPlannedRoomsCache<TNativeObject> cache, IPlannedRoomsLoader<TNativeObject> loader, Func<PlannedOccurrenceId, PlannedRoomExtId> resolveToExtIdFunc, Func<ModelledRoomId, ModelledRoomKey> resolveRoomToKeyFunc, Func<ModelledSpaceId, ModelledRoomKey> resolveSpaceToKeyFunc, Func<TNativeObject, PlannedRoomRead> convertFunc)
		{
			this.cache = cache;
			this.loader = loader;
			this.resolveToExtIdFunc = resolveToExtIdFunc;
			this.resolveRoomToKeyFunc = resolveRoomToKeyFunc;
			this.convertFunc = convertFunc;
			this.resolveSpaceToKeyFunc = resolveSpaceToKeyFunc;
		}

		public IEnumerable<IRelatedItem<PlannedRoomInfo, PlannedOccurrenceId>> GetRelatedTo(IEnumerable<PlannedOccurrenceId> occurrenceIds)
		{
			// ToList fixes the cache hits before loading, so the cache is scanned once per id here
			// and not again after the loader runs.
			var combined = occurrenceIds.Select(x => new { ID = x, RoomID = resolveToExtIdFunc(x) }).Select(o =>
				new
					{
						o.ID,
						o.RoomID,
						IsRoomLoaded = !o.RoomID.IsEmpty() && cache.Items.Any(r => r.ExtID.Equals(o.RoomID)),
						Room = o.RoomID.IsEmpty() ? null : cache.Items.FirstOrDefault(r => r.ExtID.Equals(o.RoomID))
					}).ToList();

			// toLoad is not de-duplicated, so a room shared by several occurrences is requested
			// once per occurrence.
			var toLoad = combined.Where(o => !o.IsRoomLoaded && !o.RoomID.IsEmpty()).Select(o => o.RoomID).ToList();
			// The loader is not called at all when every non-empty id was already cached.
			var loadedRooms = toLoad.Any() ? loader.LoadBy(toLoad).ToList() : Enumerable.Empty<TNativeObject>().ToList();

			// For example, with A cached, B loaded and C empty, A and B come back Existing with
			// their descriptions and C comes back Missing with "Not in Room". The last Select is
			// not materialised, so cache.Store runs each time the result is enumerated.
			return combined.Select(o =>
				new
					{
						ID = o.ID,
						RoomExtId = o.RoomID,
						IsRoomLoaded = o.IsRoomLoaded || !o.RoomID.IsEmpty() && loadedRooms.Any(r => r.ExtID.Equals(o.RoomID)),
						Room = o.Room ?? loadedRooms.FirstOrDefault(r => r.ExtID.Equals(o.RoomID))
					}).ToList().Select(o =>
						new RelatedItem<PlannedRoomInfo, PlannedOccurrenceId>
						{
							RelatedTo = o.ID,
							Item = new PlannedRoomInfo
									{
										Id = o.IsRoomLoaded ? cache.Store(o.Room) : PlannedRoomId.Empty,
										Status = o.IsRoomLoaded ? RequestStatus.Existing : RequestStatus.Missing,
										Description = o.IsRoomLoaded ? o.Room.Description : "Not in Room"
									}
						});
		}

		/// <summary>
		/// Follows the same pattern but matches on RoomKey, and it distinguishes an empty key ("Not
		/// linked") from a key with no planned room found ("(???)").
		/// </summary>
		public IEnumerable<IRelatedItem<PlannedRoomInfo, ModelledRoomId>> GetLinkedTo(IEnumerable<ModelledRoomId> modelledIds)
		{
			var combined = modelledIds.Select(x => new { ID = x, ModelledKey = resolveRoomToKeyFunc(x) }).Select(m =>
				new
					{
						m.ID,
						m.ModelledKey,
						IsPlannedLoaded = !m.ModelledKey.IsEmpty && cache.Items.Any(r => r.RoomKey.Equals(m.ModelledKey)),
						Planned = m.ModelledKey.IsEmpty ? null : cache.Items.FirstOrDefault(r => r.RoomKey.Equals(m.ModelledKey))
					}).ToList();

			var toLoad = combined.Where(m => !m.IsPlannedLoaded && !m.ModelledKey.IsEmpty).Select(m => m.ModelledKey).ToList();
			var loadedRooms = toLoad.Any() ? loader.LoadLinkedToRooms(toLoad).ToList() : Enumerable.Empty<TNativeObject>().ToList();

			return combined.Select(m =>
				new
					{
						ID = m.ID,
						ModelledKey = m.ModelledKey,
						IsPlannedLoaded = m.IsPlannedLoaded || !m.ModelledKey.IsEmpty && loadedRooms.Any(r => r.RoomKey.Equals(m.ModelledKey)),
						Planned = m.Planned ?? loadedRooms.FirstOrDefault(r => r.RoomKey.Equals(m.ModelledKey))
					}).ToList().Select(m =>
						 new RelatedItem<PlannedRoomInfo, ModelledRoomId>
						 {
							 RelatedTo = m.ID,
							 Item = new PlannedRoomInfo
									 {
										 Id = m.IsPlannedLoaded ? cache.Store(m.Planned) : PlannedRoomId.Empty,
										 Status = m.IsPlannedLoaded ? RequestStatus.Existing : RequestStatus.Missing,
										 Description = m.IsPlannedLoaded ? m.Planned.Description : (m.ModelledKey.IsEmpty ? "Not linked" : "(???)")
									 }
						 });

		}

		/// <summary>
		/// Identical to the room overload except that it matches on SpaceKey and loads through
		/// LoadLinkedToSpaces.
		/// </summary>
		public IEnumerable<IRelatedItem<PlannedRoomInfo, ModelledSpaceId>> GetLinkedTo(IEnumerable<ModelledSpaceId> modelledIds)
		{
			var combined = modelledIds.Select(x => new { ID = x, ModelledKey = resolveSpaceToKeyFunc(x) }).Select(m =>
				new
				{
					m.ID,
					m.ModelledKey,
					IsPlannedLoaded = !m.ModelledKey.IsEmpty && cache.Items.Any(r => r.SpaceKey.Equals(m.ModelledKey)),
					Planned = m.ModelledKey.IsEmpty ? null : cache.Items.FirstOrDefault(r => r.SpaceKey.Equals(m.ModelledKey))
				}).ToList();

			var toLoad = combined.Where(m => !m.IsPlannedLoaded && !m.ModelledKey.IsEmpty).Select(m => m.ModelledKey).ToList();
			var loadedRooms = toLoad.Any() ? loader.LoadLinkedToSpaces(toLoad).ToList() : Enumerable.Empty<TNativeObject>().ToList();

			return combined.Select(m =>
				new
				{
					ID = m.ID,
					ModelledKey = m.ModelledKey,
					IsPlannedLoaded = m.IsPlannedLoaded || !m.ModelledKey.IsEmpty && loadedRooms.Any(r => r.SpaceKey.Equals(m.ModelledKey)),
					Planned = m.Planned ?? loadedRooms.FirstOrDefault(r => r.SpaceKey.Equals(m.ModelledKey))
				}).ToList().Select(m =>
					 new RelatedItem<PlannedRoomInfo, ModelledSpaceId>
					 {
						 RelatedTo = m.ID,
						 Item = new PlannedRoomInfo
						 {
							 Id = m.IsPlannedLoaded ? cache.Store(m.Planned) : PlannedRoomId.Empty,
							 Status = m.IsPlannedLoaded ? RequestStatus.Existing : RequestStatus.Missing,
							 Description = m.IsPlannedLoaded ? m.Planned.Description : (m.ModelledKey.IsEmpty ? "Not linked" : "(???)")
						 }
					 });

		}

		/// <summary>
		/// Unlike the public GetByID, this returns the native object and throws
		/// ApplicationException when the cache has no entry for the id.
		/// </summary>
		TNativeObject IPlannedRoomsRepository<TNativeObject>.GetByID(PlannedRoomId internalId)
		{
			var planned = cache.Retrieve(internalId);
			if (planned == null)
				throw new ApplicationException(string.Format("The Room is not in the cache (id=\"{0}\")", internalId));
			return planned;
		}

		public PlannedRoomRead GetByID(PlannedRoomId id)
		{
			// An empty id returns PlannedRoomRead.Empty without touching the cache. Any other id
			// is converted from whatever Retrieve returns, so it must already be cached.
			if (id.IsEmpty()) return PlannedRoomRead.Empty;
			return convertFunc(cache.Retrieve(id));
		}

		public Tuple<PlannedRoomKey, PlannedRoomKey> ResolveToKey(PlannedRoomId id)
		{
			// Delegates to the cache, which returns a pair of keys for the stored room.
			return cache.ResolveToKey(id);
		}
	}
}
