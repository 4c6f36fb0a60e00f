namespace Domain.DynGui
{
    /// <summary>
    /// Marks the custom attribute handlers that load an item type's dynamic form values; the
    /// Excel export keeps the super columns only for types that have one.
    /// </summary>
    public interface IDynamicGuiAttributesItemLoader
    {
    }
}
