/*
 * Flags that choose which log parts SystemLegacyLogManager gathers; GetAll enables every part
 * whatever the other flags say.
 */
namespace Domain.Services.Logs.Systems
{
    public class SystemLegacyLogManagerGetLogOptions
    {
        public bool GetAll { get; set; }
        public bool GetCore { get; set; }
        public bool GetDynGui { get; set; }
        public bool GetClassificationMembership { get; set; }
        public bool GetSystemMemberships { get; set; }
    }
}
