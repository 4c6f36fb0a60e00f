/*
 * Adapts a Ninject kernel to the application's IContainer. Every Bind overload goes through Start,
 * which records the service type and opens a kernel binding. Most overloads then go through Scope,
 * which maps BindingLifecycle onto a Ninject scope. Resolution calls pass straight to the kernel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using global::Ninject;
using global::Ninject.Activation;
using global::Ninject.Syntax;
using Infrastructure.Framework.Execution;

namespace Infrastructure.Framework.Ninject
{
    /// <summary>
    /// The application's IContainer over a Ninject kernel (the program's ICanCreateContainer
    /// builds the kernel from its modules and wraps it here). Several containers over one kernel
    /// share its bindings and singletons.
    /// </summary>
    public class Container : IContainer, IContainerNinject
    {
        /// <summary>
        /// Holds the services bound through this instance. Bindings from modules, or from other
        /// containers over the same kernel, are not listed here, but HasBindingFor still finds them
        /// through the kernel.
        /// </summary>
        private readonly HashSet<Type> boundServices = new HashSet<Type>();

        public Container(IKernel kernel)
        {
            Kernel = kernel;
            DefaultLifecycle = BindingLifecycle.Transient;
        }

        public IKernel Kernel { get; }

        /// <summary>
        /// Read at each Bind call, so changing it affects only later bindings.
        /// </summary>
        public BindingLifecycle DefaultLifecycle { get; set; }

        public bool HasBindingFor(Type type) => boundServices.Contains(type) || Kernel.GetBindings(type).Any();

        public bool HasBindingFor<T>() => HasBindingFor(typeof(T));

        public IEnumerable<Type> GetBoundServices() => boundServices.ToList();

        public T Get<T>() => Kernel.Get<T>();

        /// <summary>
        /// With optional set, TryGet gives the default value instead of throwing when nothing can
        /// be resolved.
        /// </summary>
        public T Get<T>(bool optional) => optional ? Kernel.TryGet<T>() : Kernel.Get<T>();

        public object Get(Type type) => Get(type, false);

        public object Get(Type type, bool optional) =>
            Kernel.Resolve(type, true, !optional, Enumerable.Empty<global::Ninject.Parameters.IParameter>(), out _);

        public IEnumerable<T> GetAll<T>() => Kernel.GetAll<T>();

        public IEnumerable<object> GetAll(Type type) => Kernel.ResolveAll(type, Enumerable.Empty<global::Ninject.Parameters.IParameter>());

        public void Bind(Type service, Func<Type> resolveCallback) => Bind(service, resolveCallback, DefaultLifecycle);

        public void Bind<T>(Func<Type> resolveCallback) => Bind(typeof(T), resolveCallback, DefaultLifecycle);

        public void Bind(Type service, Func<Type> resolveCallback, BindingLifecycle lifecycle) =>
            Scope(Start(service).ToMethod(c => c.Kernel.Get(resolveCallback())), lifecycle);

        public void Bind<T>(Func<Type> resolveCallback, BindingLifecycle lifecycle) => Bind(typeof(T), resolveCallback, lifecycle);

        public void Bind<T>(Func<T> resolveCallback) => Bind(resolveCallback, DefaultLifecycle);

        public void Bind<T>(Func<T> resolveCallback, BindingLifecycle lifecycle) =>
            Scope(Start(typeof(T)).ToMethod(c => resolveCallback()), lifecycle);

        public void Bind(Type service, Func<Type, object> resolveCallback) => Bind(service, resolveCallback, DefaultLifecycle);

        /// <summary>
        /// The callback gets the requested type; for an open generic service (ICommandFor&lt;&gt;) it
        /// gets the type argument of the request (the command type).
        /// </summary>
        public void Bind(Type service, Func<Type, object> resolveCallback, BindingLifecycle lifecycle) =>
            Scope(Start(service).ToMethod(c => resolveCallback(ArgumentFor(service, c))), lifecycle);

        public void Bind<T>(Type type) => Bind(typeof(T), type, DefaultLifecycle);

        public void Bind(Type service, Type type) => Bind(service, type, DefaultLifecycle);

        public void Bind<T>(Type type, BindingLifecycle lifecycle) => Bind(typeof(T), type, lifecycle);

        /// <summary>
        /// A class marked [Singleton] is a singleton whatever lifecycle is asked for.
        /// </summary>
        public void Bind(Type service, Type type, BindingLifecycle lifecycle) =>
            Scope(Start(service).To(type), type.IsDefined(typeof(SingletonAttribute), true) ? BindingLifecycle.Singleton : lifecycle);

        public void Bind<T>(T instance) => Bind(typeof(T), instance);

        /// <summary>
        /// A constant binding always gives the one instance, so no lifecycle is applied.
        /// </summary>
        public void Bind(Type service, object instance) => Start(service).ToConstant(instance);

        /// <summary>
        /// The service is recorded in boundServices only once. Ninject's Bind, however, adds
        /// another binding on each call instead of replacing the old one, so binding a service
        /// twice leaves it with two bindings.
        /// </summary>
        private IBindingToSyntax<object> Start(Type service)
        {
            boundServices.Add(service);
            return Kernel.Bind(service);
        }

        /// <summary>
        /// For a closed service, the request's service type itself is passed.
        /// </summary>
        private static Type ArgumentFor(Type service, IContext context) =>
            service.IsGenericTypeDefinition ? context.GenericArguments.First() : context.Request.Service;

        private static void Scope(IBindingInSyntax<object> binding, BindingLifecycle lifecycle)
        {
            switch (lifecycle)
            {
                case BindingLifecycle.Singleton:
                    binding.InSingletonScope();
                    break;
                case BindingLifecycle.Thread:
                    // Gives one instance per thread, kept for as long as that thread object lives.
                    binding.InScope(c => Thread.CurrentThread);
                    break;
                // Transient, and any other value, creates a new instance per resolution.
                default:
                    binding.InTransientScope();
                    break;
            }
        }
    }

    /// <summary>
    /// Makes the application's container over a kernel.
    /// </summary>
    public static class ContainerFactory
    {
        public static IContainer Create(IKernel kernel) => new Container(kernel);
    }
}
