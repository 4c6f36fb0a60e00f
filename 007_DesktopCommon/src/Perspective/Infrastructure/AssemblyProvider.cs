/*
 * Exposes Assembly.GetEntryAssembly through IAssemblyProvider; the result can be null in unmanaged
 * hosts.
 */
using System.Reflection;

namespace Desktop.Common.Perspective.Infrastructure
{
    public class AssemblyProvider : IAssemblyProvider
    {
        public Assembly GetEntryAssembly()
        {
            return Assembly.GetEntryAssembly();
        }
    }
}
