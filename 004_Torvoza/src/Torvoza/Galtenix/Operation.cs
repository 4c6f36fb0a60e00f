namespace Torvoza.Galtenix
{
    /// <summary>
    /// The explicit values 0, 1 and 2 are fixed and do not depend on member order.
    /// </summary>
    public enum Operation
    {
        /// <summary>
        /// Delete operation.
        /// </summary>
        DELETE = 0,
        /// <summary>
        /// Insert operation.
        /// </summary>
        INSERT = 1,
        /// <summary>
        /// Unchanged operation.
        /// </summary>
        EQUAL = 2,
    }
}
