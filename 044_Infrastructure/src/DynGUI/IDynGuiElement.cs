namespace Infrastructure.DynGUI
{
    /// <summary>
    /// An element of a dynamic form (group, element, field or flag), as view filters see it.
    /// </summary>
    public interface IDynGuiElement
    {
    }
}
