using System.Security.Principal;
using System.Threading;

namespace Infrastructure.Framework.Execution
{
    /// <summary>
    /// Who runs the current work, and in which system.
    /// </summary>
    public interface IExecutionContext
    {
        IPrincipal Principal { get; }
        string System { get; }
    }

    public interface IExecutionContextManager
    {
        IExecutionContext Current { get; }
    }

    public class ExecutionContext : IExecutionContext
    {
        public ExecutionContext(IPrincipal principal, string system)
        {
            Principal = principal;
            System = system;
        }

        public IPrincipal Principal { get; }
        public string System { get; }
    }

    /// <summary>
    /// The current context is the thread's principal in this program.
    /// </summary>
    public class ExecutionContextManager : IExecutionContextManager
    {
        public IExecutionContext Current =>
            new ExecutionContext(Thread.CurrentPrincipal, GaltenixInfo.ApplicationName());
    }
}
