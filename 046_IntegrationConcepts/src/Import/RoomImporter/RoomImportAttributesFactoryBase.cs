/*
 * Builds the room import attributes. Build always registers attributes for the room's name and
 * description, both driven by the room-name edit preferences and the item cache. It then merges in
 * whatever a subclass returns from BuildCustom.
 */
using Domain;
using Domain.Services;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Preferences;
using System;
using System.Collections.Generic;
using Integration.Concepts.Import;
using Infrastructure.Extensions;

namespace Integration.Concepts.Import.RoomImporter
{
	public abstract class RoomImportAttributesFactoryBase : ImportAttributesFactoryBase<Room>
	{
		private readonly IItemPropertyMapper<Room> propertyMapper;
		private readonly IRoomNameEditPreferences preferenceService;
		private readonly IItemCache itemCache;

		protected RoomImportAttributesFactoryBase(IItemPropertyMapper<Room> propertyMapper, IRoomNameEditPreferences preferenceService, IItemCache itemCache)
		{
			this.propertyMapper = propertyMapper;
			this.preferenceService = preferenceService;
			this.itemCache = itemCache;
		}

		protected abstract IReadOnlyDictionary<string, IImportAttribute> BuildCustom();

		/// <summary>
		/// Sealed so subclasses can only extend the set through BuildCustom. Keys are the mapped
		/// StringId compared ordinally, so Add throws if name and description ever map to the same
		/// id.
		/// </summary>
		protected sealed override IReadOnlyDictionary<string, IImportAttribute> Build()
		{
			var attributes = new Dictionary<string, IImportAttribute>(StringComparer.Ordinal);

			var nameAttribute = propertyMapper.GetProperty(r => r.Name);
			attributes.Add(nameAttribute.StringId, new RoomNameImportAttributeDefinition(nameAttribute, preferenceService, itemCache));

			var roomNameDescription = propertyMapper.GetProperty(r => r.Description);
			attributes.Add(roomNameDescription.StringId, new RoomNameDescriptionImportAttributeDefinition(roomNameDescription, preferenceService, itemCache));

			// Custom attributes are merged after the two fixed ones.
			attributes.AddRange(BuildCustom());

			return attributes;
		}
	}
}
