namespace Galtenix.Client.Shell
{
    /// <summary>
    /// The client's main window.
    /// </summary>
    public interface IShellView
    {
    }
}
