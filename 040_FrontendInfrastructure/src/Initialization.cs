namespace Frontend.Infrastructure.Initialization
{
    /// <summary>
    /// An object that must be initialized after it is built.
    /// </summary>
    public interface IInitializable
    {
        void Initialize();
    }

    /// <summary>
    /// A view model that its user initializes once, before it is shown.
    /// </summary>
    public interface INeedExternalInitialization
    {
        bool IsInitialized { get; }

        void Initialize();
    }
}
