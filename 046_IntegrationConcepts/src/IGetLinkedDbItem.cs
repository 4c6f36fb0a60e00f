namespace Integration.Concepts
{
    /// <summary>
    /// Resolves the Galtenix item that is linked to a given external item.
    /// </summary>
    public interface IGetLinkedDbItem<in TExternalItem, out TDbItem>
    {
        TDbItem GetLinkedItem(TExternalItem externalItem);
    }
}
