/*
 * Combo box field definition whose DisplayMemberPath names the shown item property.
 */
namespace Infrastructure.DynGUI
{
    public interface IComboBoxFieldDefinition : IFieldDefinition, IDynGuiElement
    {
        string DisplayMemberPath { get; }
    }
}
