namespace Desktop.Common.Commands
{
    /// <summary>
    /// Builds a link to what the running application shows (UriComposer).
    /// </summary>
    public interface IUriComposer
    {
        string BuildUriFromRunningApplication();

        string BuildUriFromRunningApplicationForType(object selection);
    }
}
