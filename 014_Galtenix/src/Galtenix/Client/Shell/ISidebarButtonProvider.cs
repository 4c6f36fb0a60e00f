/*
 * Exposes a set of sidebar button view models to the shell.
 */
using System.Collections.Generic;

namespace Galtenix.Client.Shell
{
    interface ISidebarButtonProvider
    {
        IEnumerable<SidebarButtonViewModel> Buttons { get; }
    }
}
