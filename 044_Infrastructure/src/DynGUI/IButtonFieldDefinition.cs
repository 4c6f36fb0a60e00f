/*
 * Button field definition: the ICommand bound to it, its label, a display member path and its
 * ButtonType variant.
 */
using System.Windows.Input;

namespace Infrastructure.DynGUI
{
    public interface IButtonFieldDefinition : IFieldDefinition, IDynGuiElement
    {
        ICommand Command { get; }

        string DisplayMemberPath { get; }

        ButtonType ButtonType { get; }

        string ButtonLabel { get; }
    }
}
