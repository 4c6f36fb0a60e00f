/*
 * Holds four settable command strings for room reports: room, room group, room group type and room
 * level.
 */
namespace Domain.Services.Reports
{
    public class RoomReportCommands
    {
        public string RoomCommand { get; set; }
        public string RoomGroupCommand { get; set; }
        public string RoomGroupTypeCommand { get; set; }
        public string RoomLevelCommand { get; set; }
    }
}
