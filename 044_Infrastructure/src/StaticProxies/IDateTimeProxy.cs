using System;

namespace Infrastructure.StaticProxies
{
    /// <summary>
    /// The clock, behind an interface so that callers can be given another one.
    /// </summary>
    public interface IDateTimeProxy
    {
        DateTime Now { get; }

        DateTime Today { get; }
    }
}
