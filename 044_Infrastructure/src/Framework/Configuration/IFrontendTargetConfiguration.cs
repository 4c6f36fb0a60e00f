namespace Infrastructure.Framework.Configuration
{
    /// <summary>
    /// The configuration of the frontend the program runs in (the desktop one in Frontend.WPF).
    /// </summary>
    public interface IFrontendTargetConfiguration
    {
    }
}
