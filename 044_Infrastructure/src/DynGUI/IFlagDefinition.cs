/*
 * Named flag with an enabled state and a list of group definitions.
 */
using System.Collections.Generic;

namespace Infrastructure.DynGUI
{
    public interface IFlagDefinition : IDynGuiElement
    {
        IList<IGroupDefinition> Groups { get; }

        string Name { get; }

        bool Enabled { get; }
    }
}
