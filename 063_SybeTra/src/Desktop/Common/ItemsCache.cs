namespace SybeTra.Desktop.Common
{
    /// <summary>Proxy of the application's Desktop.Common.ItemsCache; its members are reached through Origin.</summary>
    public class ItemsCache : ICSharpClassProxy
    {
        public ItemsCache(object origin)
        {
            Origin = origin;
        }

        public object Origin { get; }
    }
}
