/*
 * Form element that holds a label and an ordered list of field definitions.
 */
using System.Collections.Generic;

namespace Infrastructure.DynGUI
{
    public interface IElementDefinition : IDynGuiElement
    {
        IList<IFieldDefinition> Fields { get; }

        string Label { get; }

        string No { get; }
    }
}
