/*
 * Central configuration with read-only frontend and events sections. It also holds settable
 * Culture, which governs formatting, and UICulture, which governs resource lookup.
 */
namespace Infrastructure.Framework.Configuration
{
    #region Using Directives

    using System.Globalization;

    #endregion Using Directives

    public interface IConfigure
    {
        IFrontendConfiguration Frontend { get; }
        IEventsConfiguration Events { get; }
        CultureInfo Culture { get; set; }
        CultureInfo UICulture { get; set; }
    }
}
