namespace Infrastructure
{
    /// <summary>
    /// Factory for Injection bindings
    /// </summary>
    /// <typeparam name="T">The object to create</typeparam>
    public interface IInjectionFactory<out T>
    {
        /// <summary>
        /// Creates an instance of the provided class
        /// </summary>
        /// <returns>The instance</returns>
        T Create();
    }
}
