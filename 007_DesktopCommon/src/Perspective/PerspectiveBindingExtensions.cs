using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using Ninject.Activation;
using Ninject.Parameters;
using Ninject.Planning.Bindings;
using Ninject.Syntax;

namespace Desktop.Common.Perspective
{
    /// <summary>
    /// Binding syntax for services that differ per perspective. The perspective of a request is the
    /// one IPerspectiveNinjectHelper reads from its context (a "module" parameter, a requesting type
    /// mapped to a perspective, else the current module).
    /// </summary>
    public static class PerspectiveBindingExtensions
    {
        private static readonly ConcurrentDictionary<Type, bool> ServicesAllowedOutsidePerspective = new ConcurrentDictionary<Type, bool>();

        /// <summary>
        /// The binding is used only when the request is made in the given perspective.
        /// </summary>
        public static IBindingInNamedWithOrOnSyntax<T> WhenInPerspective<T>(this IBindingWhenSyntax<T> syntax, ModuleType perspective)
        {
            return syntax.When(request => GetPerspective(request) == perspective);
        }

        /// <summary>
        /// One instance per perspective; the instances are dropped when the perspective data is
        /// cleared (CacheClearEvent for all).
        /// </summary>
        public static IBindingNamedWithOrOnSyntax<T> InSingletonPerPerspectiveScope<T>(this IBindingInSyntax<T> syntax)
        {
            return syntax.InScope(context => PerspectiveMap.Instance.GetObject(context.Kernel.Get<IPerspectiveNinjectHelper>().GetPerspectiveFromContext(context)));
        }

        /// <summary>
        /// The service may be resolved when no perspective can be determined (no current module and
        /// no dialog open); it then gets the Undefined perspective instead of an error.
        /// </summary>
        public static IBindingNamedWithOrOnSyntax<T> AllowOutsidePerspective<T>(this IBindingNamedWithOrOnSyntax<T> syntax)
        {
            ServicesAllowedOutsidePerspective[typeof(T)] = true;
            return syntax;
        }

        public static bool IsAllowedOutsidePerspective(this IContext context)
        {
            for (var current = context; current != null; current = current.Request.ParentContext)
            {
                var service = current.Binding?.Service ?? current.Request.Service;
                if (ServicesAllowedOutsidePerspective.ContainsKey(service))
                {
                    return true;
                }
            }

            return false;
        }

        private static ModuleType GetPerspective(IRequest request)
        {
            var parentContext = request.ParentContext;
            if (parentContext == null)
            {
                // A request made on the kernel itself carries no context to read the current module
                // from: only an explicit "module" parameter names its perspective.
                var parameter = request.Parameters.FirstOrDefault(p => p.Name.Equals("module"));
                return parameter != null ? (ModuleType)parameter.GetValue(null, null) : default(ModuleType);
            }

            var helper = parentContext.Kernel.Get<IPerspectiveNinjectHelper>();
            return helper.GetPerspectiveFromContext(new RequestContext(parentContext.Kernel, request));
        }

        /// <summary>
        /// The context of a request whose binding is not chosen yet.
        /// </summary>
        private sealed class RequestContext : IContext
        {
            public RequestContext(IKernel kernel, IRequest request)
            {
                Kernel = kernel;
                Request = request;
                Parameters = request.Parameters;
            }

            public IKernel Kernel { get; }
            public IRequest Request { get; }
            public IBinding Binding => null;
            public ICollection<IParameter> Parameters { get; }
            public System.Type[] GenericArguments => Request.Service.IsGenericType ? Request.Service.GetGenericArguments() : null;
        }
    }
}
