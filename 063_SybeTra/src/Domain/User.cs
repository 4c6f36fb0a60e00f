namespace SybeTra.Domain
{
    /// <summary>Proxy of the application's Domain.User; its members are reached through Origin.</summary>
    public class User : ICSharpClassProxy
    {
        public User(object origin)
        {
            Origin = origin;
        }

        public object Origin { get; }
    }
}
