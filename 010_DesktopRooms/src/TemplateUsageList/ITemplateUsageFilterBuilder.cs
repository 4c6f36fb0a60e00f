/*
 * Builds a database filter from a sequence of room templates.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure.ORM;

namespace Desktop.Rooms.TemplateUsageList
{
    public interface ITemplateUsageFilterBuilder
    {
        DbFilter CreateFilter(IEnumerable<RoomTemplate> roomTemplates);
    }
}
