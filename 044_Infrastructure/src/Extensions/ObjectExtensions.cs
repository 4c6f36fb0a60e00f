namespace Infrastructure.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>The object as a T, or null when it is no T.</summary>
        public static T AsType<T>(this object value) where T : class => value as T;
    }
}
