/*
 * Declares a service that gives a text label for an occurrence or system.
 */
namespace SYVARO.Systems.SystemBrowser
{
    public interface IOccurrenceOrSystemLabelManager
    {
        string GetLabelFor(OccurrenceOrSystem occurrenceOrSystem);
    }
}
