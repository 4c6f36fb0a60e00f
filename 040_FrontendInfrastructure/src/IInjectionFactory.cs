namespace Frontend.Infrastructure {
    using Ninject.Parameters;

    /// <summary>
    /// The frontend's injection factory: 044's factory (Create with the captured context parameters)
    /// plus Create with explicit parameters, as the import factories call it.
    /// </summary>
    /// <typeparam name="T">The object to create</typeparam>
    public interface IInjectionFactory<out T> : global::Infrastructure.IInjectionFactory<T> {
        /// <summary>
        /// Creates an instance with the parameters captured from the requesting context. Declared
        /// here again so that a call without arguments means this one, not Create with an empty
        /// parameter list.
        /// </summary>
        new T Create();

        /// <summary>
        /// Creates an instance with the given parameters in place of the captured ones.
        /// </summary>
        T Create(params IParameter[] parameters);
    }
}
