using System.Linq;
using Infrastructure.Framework.Commands;
using Infrastructure.TypeDiscovery;
using Ninject;

namespace Infrastructure.Framework.Events
{
    /// <summary>
    /// Committing hands each event, in order, to every public Process method of the
    /// <see cref="IProcessEvents"/> classes whose parameter takes it (processor instances come from the
    /// kernel). Events nobody processes are passed over.
    /// </summary>
    public class UncommittedEventStreamCoordinator : IUncommittedEventStreamCoordinator
    {
        private readonly IKernel _kernel;
        private readonly MessageMethods _processors;

        public UncommittedEventStreamCoordinator(ITypeDiscoverer typeDiscoverer, IKernel kernel)
        {
            _kernel = kernel;
            _processors = new MessageMethods(typeDiscoverer.FindMultiple<IProcessEvents>(), "Process");
        }

        public void Commit(UncommittedEventStream eventStream)
        {
            foreach (var @event in eventStream.ToList())
            {
                foreach (var method in _processors.For(@event.GetType()))
                {
                    _processors.Invoke(method, _kernel.Get(method.DeclaringType), @event);
                }
            }
        }
    }
}
