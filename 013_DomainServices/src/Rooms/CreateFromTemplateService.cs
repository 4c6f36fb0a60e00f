/*
 * Builds a room from a template and a level, then saves it and applies the template to it through
 * the switch service. Create only copies the template's name and program area and the level onto a
 * new object; it saves nothing. SaveAndAssignTemplates must be called afterwards. It returns false
 * and assigns no template when the save fails.
 */
using Infrastructure.ORM.Persistence;

namespace Domain.Services.Rooms
{
    internal sealed class CreateFromTemplateService : ICreateFromTemplateService
    {
        private readonly IDbItemPersister<Room> persister;
        private readonly ISwitchTemplateService switchTemplate;

        public CreateFromTemplateService(IDbItemPersister<Room> persister, ISwitchTemplateService switchTemplate)
        {
            this.persister = persister;
            this.switchTemplate = switchTemplate;
        }

        public Room Create(RoomTemplate template, RoomLevel level)
        {
            var room = new Room();
            room.RoomLevel = level;
            room.Name = template.Name;
            room.ProgramArea = template.ProgramArea;
            
            return room;
        }

        public bool SaveAndAssignTemplates(Room r, RoomTemplate template)
        {
            if (!this.persister.Save(r))
            {
               return false;
            }

            // The room is wrapped in a one-element array because SwitchTemplate takes a collection
            // of rooms.
            var rooms = new[] { r };
            return this.switchTemplate.SwitchTemplate(rooms, template);
        }
    }
}
