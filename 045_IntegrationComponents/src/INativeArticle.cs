namespace Integration.Components
{
    /// <summary>
    /// A native model article (an element type), read-only like every native object.
    /// </summary>
    public interface INativeArticle : INativeBase
    {
    }
}
