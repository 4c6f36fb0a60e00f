namespace Integration.Concepts
{
    /// <summary>
    /// One pairing between a database item and its outside item(s), with the state of the pairing.
    /// </summary>
    public interface ILinkedItem<out TExternalItem, out TDbItem> : ILinkedGaltenixItem<TDbItem>, ILinkedToExternalItem<TExternalItem>
    {
        string StateLabel { get; }
    }
}
