/*
 * Import attribute for a room's name. When preferences make the room-name list non-editable,
 * values must be one of the room names in the item cache. Otherwise only basic attribute
 * validation applies. Values pass through unconverted.
 */
using System.Linq;
using System.Collections.Generic;
using Domain;
using Domain.Services;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import.Validators;
using Integration.Concepts.Import.ValueConverters;
using Infrastructure.Preferences;

namespace Integration.Concepts.Import.RoomImporter
{
	public class RoomNameImportAttributeDefinition : ImportAttributeBase, IHasOptionsAttribute
	{
		private readonly IRoomNameEditPreferences preferenceService;
		private readonly IItemCache itemCache;

		public RoomNameImportAttributeDefinition(AttributeDefinition attributeDefinition, IRoomNameEditPreferences preferenceService, IItemCache itemCache) : base(attributeDefinition)
		{
			this.preferenceService = preferenceService;
			this.itemCache = itemCache;
			if (IsFixedSetOfOptions)
			{
				// RoomNames is evaluated here, so the validator gets a snapshot of the cached
				// names as they are at construction.
				this.Validator = new OptionsAttributeValidator(AttributeDefinition, RoomNames);
			}
			else
			{
				this.Validator = new BasicAttributeImportValidator(AttributeDefinition);
			}
			this.Converter = new NonValueConverter();
		}

		public override IImportValidator Validator { get; }

		public override IImportValueConverter Converter { get; }

		public bool IsFixedSetOfOptions
		{
			get
			{
				return !preferenceService.RoomNameListIsEditable;
			}
		}

		private IEnumerable<string> RoomNames
		{
			get
			{
				return itemCache.Items<RoomName>().Select(rn => rn.Name).ToList();
			}
		}

	    /// <summary>
	    /// Ignores forItem and builds a fresh list from the cache on each call.
	    /// </summary>
	    public IEnumerable<object> GetOptions(object forItem)
	    {
            return RoomNames;
	    }
	}
}
