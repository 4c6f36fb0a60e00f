/*
 * Loading and persistence contract for occurrences in a room. It saves, deletes and creates
 * occurrence view models, fetches all rows of a room for a list type with the given attributes,
 * and builds property groups. EnsureAllDataIsLoaded loads the values needed for the given property
 * definitions.
 */
using Frontend.Controls.WPF.Property;
using Infrastructure.ORM.Attribute;
using System;
using System.Collections.Generic;
using Domain;
using Infrastructure.Property.Model;

namespace SYVARO.Finishes
{
    public interface IRoomOccurrences
    {
        Type TargetType { get; }
        bool Save(IOccurrenceViewModel occurrence);
        bool Delete(IOccurrenceViewModel occurrence);
        IOccurrenceViewModel New(AbstractRoom room, EquipmentListCategory category, RoomEquipmentType roomEquipmentType, Article article);
        IEnumerable<IOccurrenceViewModel> GetAllForRoom(AbstractRoom room, EquipmentListType type, ICollection<AttributeDefinition> dbAttributeDefinitions);
        IDisplayablePropertiesGroupCollection PropertiesGroupCollection(IEnumerable<AbstractOccurrence> occurrences);
        void EnsureAllDataIsLoaded(IEnumerable<AbstractOccurrence> occurrences, IEnumerable<IDisplayablePropertyDefinition> propertyDefinitions);
    }
}
