namespace Integration.Concepts
{
    /// <summary>
    /// A wrapper that exposes the Galtenix side of a link.
    /// </summary>
    public interface ILinkedGaltenixItem<out TDbItem>
    {
        TDbItem GaltenixItem { get; }
    }
}
