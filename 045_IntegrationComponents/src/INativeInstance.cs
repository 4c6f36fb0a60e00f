namespace Integration.Components
{
    /// <summary>
    /// A native model instance (a component of a native system), read-only like every native object.
    /// </summary>
    public interface INativeInstance : INativeBase
    {
    }
}
