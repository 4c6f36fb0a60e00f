/*
 * Dynamic GUI definition that exposes its flag definitions as an IList.
 */
using System.Collections.Generic;

namespace Infrastructure.DynGUI
{
    public interface IDynGui
    {
        IList<IFlagDefinition> Flags { get; }
    }
}
