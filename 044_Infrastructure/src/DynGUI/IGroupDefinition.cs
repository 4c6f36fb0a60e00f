/*
 * Element group with a position: ColumnPosition can be set, RowPosition is read-only.
 */
namespace Infrastructure.DynGUI
{
    public interface IGroupDefinition : IElementsGroup, IDynGuiElement
    {
        int ColumnPosition { get; set; }

        int RowPosition { get; }
    }
}
