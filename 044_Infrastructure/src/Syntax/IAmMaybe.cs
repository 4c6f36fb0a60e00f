namespace Infrastructure.Syntax
{
    /// <summary>
    /// A value that may be missing: read Value only when HasValue is true.
    /// </summary>
    public interface IAmMaybe<out T>
    {
        bool HasValue { get; }

        T Value { get; }
    }
}
