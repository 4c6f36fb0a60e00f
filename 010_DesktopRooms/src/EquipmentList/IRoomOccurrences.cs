using System;
using System.Collections.Generic;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.Property.Model;
using Infrastructure.ORM.Attribute;

namespace Desktop.Rooms.EquipmentList
{
    /// <summary>
    /// Data access for one occurrence type in a room's equipment or finishes list.
    /// </summary>
    public interface IRoomOccurrences<TOccurrenceType> where TOccurrenceType : AbstractOccurrence
    {
        /// <summary>
        /// Gets the type of the target.
        /// </summary>
        Type TargetType { get; }
        /// <summary>
        /// Saves the occurrence, returns true if the item was successfully saved.
        /// </summary>
        bool Save(IOccurrenceViewModel<TOccurrenceType> occurrence);
        /// <summary>
        /// Deletes the specified occurrence. Returns true if item was successfully deleted.
        /// </summary>
        bool Delete(IOccurrenceViewModel<TOccurrenceType> occurrence);
        /// <summary>
        /// Returns all occurrences for the given room
        /// </summary>
        IEnumerable<IOccurrenceViewModel<TOccurrenceType>> GetAllForRoom(AbstractRoom room, EquipmentListType type, IEnumerable<AttributeDefinition> dbAttributeDefinitions);
        /// <summary>
        /// Creates a group of properties based on the given occurrences to be displayed in the property pane.
        /// </summary>
        IDisplayablePropertiesGroupCollection PropertiesGroupCollection(IEnumerable<AbstractOccurrence> occurrences);
        /// <summary>
        /// Loads any data the given property definitions need for these occurrences, so they can be
        /// shown in the property pane.
        /// </summary>
        void EnsureAllDataIsLoaded(IEnumerable<AbstractOccurrence> occurrences, IEnumerable<IDisplayablePropertyDefinition> propertyDefinitions);
    }
}
