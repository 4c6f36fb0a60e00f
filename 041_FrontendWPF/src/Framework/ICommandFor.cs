/*
 * Defines how an infrastructure command is wrapped for WPF binding, as both a WPF ICommand and an
 * ICommandProcess.
 */
using System.Windows.Input;
using Infrastructure.Framework.Commands;

namespace Frontend.WPF.Framework
{
	public interface ICommandForProxies
	{
        /// <summary>
        /// The new() constraint lets the manager create the command itself.
        /// </summary>
        ICommandFor<T> GetFor<T>() where T : global::Infrastructure.Framework.Commands.ICommand, new();
        ICommandFor<T> GetFor<T>(T instance) where T : global::Infrastructure.Framework.Commands.ICommand;
    }


    public interface ICommandFor<T> : System.Windows.Input.ICommand, ICommandProcess where T : global::Infrastructure.Framework.Commands.ICommand
    {
        T Instance { get; set; }
    }
}
