/*
 * Registration side of a dependency container. It binds a service, given as a Type or a generic
 * argument, to a callback, a concrete type or a fixed instance, with or without an explicit
 * BindingLifecycle. It also reports which services are bound.
 */
using System;
using System.Collections.Generic;

namespace Infrastructure.Framework.Execution
{
    public interface IContainerBinding
    {
        BindingLifecycle DefaultLifecycle { get; set; }

        bool HasBindingFor(Type type);

        bool HasBindingFor<T>();

        IEnumerable<Type> GetBoundServices();

        /// <summary>
        /// There are three callback shapes: Func&lt;Type&gt; yields a Type, Func&lt;T&gt; yields an
        /// instance of T, and Func&lt;Type, object&gt; maps a Type to an object.
        /// </summary>
        void Bind(Type service, Func<Type> resolveCallback);

        void Bind<T>(Func<Type> resolveCallback);

        void Bind(Type service, Func<Type> resolveCallback, BindingLifecycle lifecycle);

        void Bind<T>(Func<Type> resolveCallback, BindingLifecycle lifecycle);

        void Bind<T>(Func<T> resolveCallback);

        void Bind(Type service, Func<Type, object> resolveCallback);

        void Bind<T>(Func<T> resolveCallback, BindingLifecycle lifecycle);

        void Bind(Type service, Func<Type, object> resolveCallback, BindingLifecycle lifecycle);

        void Bind<T>(Type type);

        void Bind(Type service, Type type);

        void Bind<T>(Type type, BindingLifecycle lifecycle);

        void Bind(Type service, Type type, BindingLifecycle lifecycle);

        void Bind<T>(T instance);

        void Bind(Type service, object instance);
    }
}
