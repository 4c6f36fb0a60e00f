/*
 * Flags that choose which system log parts SystemLogManager queries; GetAll selects all four,
 * overriding the others.
 */
namespace Domain.Services.Logs.Systems
{
    public class SystemLogManagerGetLogOptions
    {
        public bool GetAll { get; set; }
        public bool GetCore { get; set; }
        public bool GetDynGui { get; set; }
        public bool GetClassificationMembership { get; set; }
        public bool GetSystemMemberships { get; set; }
    }
}
