/*
 * Flags that choose which room template log parts are queried; GetAll selects both.
 */
namespace Domain.Services.Logs.RoomTemplates
{
    public class RoomTemplateLogManagerGetLogOptions
    {
        public bool GetAll { get; set; }
        public bool GetCore { get; set; }
        public bool GetRDS { get; set; }
    }
}
