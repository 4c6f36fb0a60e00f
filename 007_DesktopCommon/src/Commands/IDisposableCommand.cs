using System;

namespace Desktop.Common.Commands
{
    /// <summary>
    /// A desktop command that holds subscriptions; whoever creates it disposes it.
    /// </summary>
    public interface IDisposableCommand : IDesktopCommand, IDisposable
    {
    }
}
