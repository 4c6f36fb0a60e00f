using Frontend.Infrastructure.Notification;
using Ninject;
using Ninject.Activation;

namespace Desktop.Common.Perspective
{
    /// <summary>
    /// Hands a request the mediator (scope) of the perspective it is made in.
    /// </summary>
    public static class MediatorFactory
    {
        /// <summary>
        /// The mediator of the request's perspective (what IPerspectiveNinjectHelper reads from
        /// the context), created on first use.
        /// </summary>
        public static Mediator GetOrCreateMediator(IContext context)
        {
            var perspective = context.Kernel.Get<IPerspectiveNinjectHelper>().GetPerspectiveFromContext(context);
            return MediatorList.Instance.GetOrAdd(perspective);
        }
    }
}
