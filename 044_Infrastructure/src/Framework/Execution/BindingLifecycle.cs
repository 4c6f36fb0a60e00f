namespace Infrastructure.Framework.Execution
{
    public enum BindingLifecycle
    {
        /// <summary>
        /// A singleton instance is shared by all requesters.  
        /// </summary>
        Singleton,

        /// <summary>
        /// Transient instance.  New instance is created for every requester.
        /// </summary>
        Transient,

        /// <summary>
        /// A new instance is created per requesting thread.  
        /// </summary>
        Thread
    }
}
