/*
 * Declares creating a Room from a RoomTemplate on a RoomLevel, and saving a room while assigning a
 * template, with a bool result.
 */
namespace Domain.Services.Rooms
{
    using Domain;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface ICreateFromTemplateService
    {
        Room Create(RoomTemplate template, RoomLevel level);

        bool SaveAndAssignTemplates(Room r, RoomTemplate template);
    }
}
