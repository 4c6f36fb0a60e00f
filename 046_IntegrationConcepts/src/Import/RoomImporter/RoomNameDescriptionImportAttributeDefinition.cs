/*
 * Import attribute for a room's name description, whose allowed values depend on the room's name.
 * When preferences make the description list non-editable, values go to a validator that receives
 * this attribute as its options source. Otherwise only basic attribute validation applies. Values
 * pass through unconverted.
 */
using Domain;
using Domain.Services;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import.Validators;
using Integration.Concepts.Import.ValueConverters;
using Infrastructure.Preferences;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Integration.Concepts.Import.RoomImporter
{
	public class RoomNameDescriptionImportAttributeDefinition : ImportAttributeBase, IHasOptionsAttribute
	{
		private readonly IRoomNameEditPreferences preferenceService;
		private readonly IItemCache itemCache;

		public RoomNameDescriptionImportAttributeDefinition(AttributeDefinition attributeDefinition, IRoomNameEditPreferences preferenceService, IItemCache itemCache) : base(attributeDefinition)
		{
			this.preferenceService = preferenceService;
			this.itemCache = itemCache;
			// The preference is read once here, so the chosen validator stays fixed even if the
			// preference changes later. IsFixedSetOfOptions, by contrast, re-reads the preference
			// on every call.
			if (IsFixedSetOfOptions)
			{
				this.Validator = new ValidOptionFromOptionsAttributeValidator(this);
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
				return !preferenceService.RoomNameDescriptionListIsEditable;
			}
		}

		public IEnumerable<object> GetOptions(object forItem)
		{
		    var room = forItem as Room;
		    if (room == null)
		    {
		        return Enumerable.Empty<string>();
		    }
		    // Matching is ordinal and case-sensitive, so descriptions stored under "Office" are
		    // not offered for a room named "office".
		    return itemCache.Items<RoomNameDescription>().Where(d => d.Name.Equals(room.Name, StringComparison.Ordinal)).Select(d => d.Description).ToList();
        }
	}
}
