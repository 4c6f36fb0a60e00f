namespace Galtenix.Client
{
    /// <summary>
    /// Asks the client to save and close the open IFC model connection (on quit and on a
    /// setting change); GlobalEventListener handles it.
    /// </summary>
    internal sealed class CloseIfcConnectionEvent
    {
    }

    /// <summary>
    /// Asks the client to switch to the help/about view.
    /// </summary>
    internal sealed class RequestHelpAbout
    {
    }

    /// <summary>
    /// Asks the client to switch to the firms perspective.
    /// </summary>
    internal sealed class RequestFirmsPerspective
    {
    }

    /// <summary>
    /// Asks the client to switch to the graphical function planner.
    /// </summary>
    internal sealed class RequestGraphicalFunctionPlanner
    {
    }
}
