/*
 * Group of element definitions whose frame flag and label can both be set.
 */
using System.Collections.Generic;

namespace Infrastructure.DynGUI
{
    public interface IElementsGroup : IDynGuiElement
    {
        IEnumerable<IElementDefinition> GroupElements { get; }

        bool IsFramed { get; set; }

        string Label { get; set; }
    }
}
