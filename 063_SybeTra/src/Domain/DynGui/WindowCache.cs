namespace SybeTra.Domain.DynGui
{
    /// <summary>Proxy of the application's Domain.DynGui.WindowCache; its members are reached through Origin.</summary>
    public class WindowCache : ICSharpClassProxy
    {
        public WindowCache(object origin)
        {
            Origin = origin;
        }

        public object Origin { get; }
    }
}
