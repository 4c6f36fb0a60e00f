// Stand-in for the Ninject dependency injection library (with Ninject.Extensions.Factory and
// Ninject.Extensions.Conventions), which can't be had here: the public surface the code calls.
// The container itself is in Kernel.cs.
using System;
using System.Collections.Generic;
using System.Reflection;
using Ninject.Activation;
using Ninject.Modules;
using Ninject.Parameters;
using Ninject.Planning.Bindings;
using Ninject.Planning.Targets;
using Ninject.Syntax;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        void Load(params INinjectModule[] modules);
        void Load(IEnumerable<INinjectModule> modules);
        IBindingToSyntax<T> Bind<T>();
        IBindingToSyntax<object> Bind(params Type[] services);
        IBindingToSyntax<T> Rebind<T>();
        IBindingToSyntax<object> Rebind(params Type[] services);
        void Unbind<T>();
        void Unbind(Type service);
        void AddBinding(IBinding binding);
        IEnumerable<IBinding> GetBindings(Type service);
        object Resolve(Type service, bool unique, bool throwIfMissing, IEnumerable<IParameter> parameters, out bool found);
        IEnumerable<object> ResolveAll(Type service, IEnumerable<IParameter> parameters);
    }

    public interface IInitializable
    {
        void Initialize();
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field)]
    public class InjectAttribute : Attribute
    {
    }

    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message) { }
        public ActivationException(string message, Exception inner) : base(message, inner) { }
    }

    public static class ResolutionExtensions
    {
        public static T Get<T>(this IKernel kernel, params IParameter[] parameters) =>
            (T)kernel.Get(typeof(T), parameters);

        public static object Get(this IKernel kernel, Type service, params IParameter[] parameters) =>
            kernel.Resolve(service, true, true, parameters, out _);

        public static T TryGet<T>(this IKernel kernel, params IParameter[] parameters) =>
            (T)(kernel.Resolve(typeof(T), true, false, parameters, out _) ?? default(T));

        public static IEnumerable<T> GetAll<T>(this IKernel kernel, params IParameter[] parameters)
        {
            foreach (var instance in kernel.ResolveAll(typeof(T), parameters))
                yield return (T)instance;
        }
    }
}

namespace Ninject.Modules
{
    public interface INinjectModule
    {
        string Name { get; }
        void OnLoad(IKernel kernel);
    }

    public abstract class NinjectModule : INinjectModule
    {
        public IKernel Kernel { get; private set; }
        public virtual string Name => GetType().FullName;

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            Load();
        }

        public abstract void Load();

        protected IBindingToSyntax<T> Bind<T>() => Kernel.Bind<T>();
        protected IBindingToSyntax<object> Bind(params Type[] services) => Kernel.Bind(services);
        protected IBindingToSyntax<object> Bind<T1, T2>() => Kernel.Bind(typeof(T1), typeof(T2));
        protected IBindingToSyntax<T> Rebind<T>() => Kernel.Rebind<T>();
        protected IBindingToSyntax<object> Rebind(params Type[] services) => Kernel.Rebind(services);
        protected void Unbind<T>() => Kernel.Unbind<T>();
        protected void Unbind(Type service) => Kernel.Unbind(service);
    }
}

namespace Ninject.Activation
{
    public interface IRequest
    {
        Type Service { get; }
        IRequest ParentRequest { get; }
        IContext ParentContext { get; }
        ITarget Target { get; }
        ICollection<IParameter> Parameters { get; }
        int Depth { get; }
    }

    public interface IContext
    {
        IKernel Kernel { get; }
        IRequest Request { get; }
        IBinding Binding { get; }
        ICollection<IParameter> Parameters { get; }
        Type[] GenericArguments { get; }
    }

    public static class ContextExtensions
    {
        /// <summary>Whether a class of this type (an open generic type matches any of its constructions) receives this
        /// request or one of the requests above it: the classes being built down to the one asking.</summary>
        public static bool HasAncestorOfType(this IContext context, Type type)
        {
            for (var request = context.Request; request != null; request = request.ParentRequest)
            {
                var receiver = request.Target?.Member.ReflectedType;
                if (receiver != null && (receiver == type || type.IsGenericTypeDefinition && receiver.IsGenericType && receiver.GetGenericTypeDefinition() == type))
                    return true;
            }
            return false;
        }

        public static bool HasAncestorOfType<T>(this IContext context) => context.HasAncestorOfType(typeof(T));
    }
}

namespace Ninject.Planning.Targets
{
    public interface ITarget
    {
        MemberInfo Member { get; }
        string Name { get; }
        Type Type { get; }
    }
}

namespace Ninject.Planning.Bindings
{
    public interface IBinding
    {
        Type Service { get; }
        bool IsConditional { get; }
    }
}

namespace Ninject.Parameters
{
    public interface IParameter
    {
        string Name { get; }
        bool ShouldInherit { get; }
        object GetValue(IContext context, ITarget target);
    }

    public class Parameter : IParameter
    {
        readonly Func<IContext, ITarget, object> valueCallback;

        public Parameter(string name, object value, bool shouldInherit) : this(name, (c, t) => value, shouldInherit) { }

        public Parameter(string name, Func<IContext, object> valueCallback, bool shouldInherit) : this(name, (c, t) => valueCallback(c), shouldInherit) { }

        public Parameter(string name, Func<IContext, ITarget, object> valueCallback, bool shouldInherit)
        {
            Name = name;
            this.valueCallback = valueCallback;
            ShouldInherit = shouldInherit;
        }

        public string Name { get; }
        public bool ShouldInherit { get; }
        public object GetValue(IContext context, ITarget target) => valueCallback(context, target);
    }

    /// <summary>Fills the constructor argument of the same name.</summary>
    public class ConstructorArgument : Parameter
    {
        public ConstructorArgument(string name, object value) : base(name, value, false) { }
        public ConstructorArgument(string name, object value, bool shouldInherit) : base(name, value, shouldInherit) { }
        public ConstructorArgument(string name, Func<IContext, object> valueCallback) : base(name, valueCallback, false) { }
    }
}

namespace Ninject.Syntax
{
    public interface IConstructorArgumentSyntax
    {
        IContext Context { get; }
        T Inject<T>();
    }

    public interface IBindingToSyntax<T>
    {
        IBindingWhenInNamedWithOrOnSyntax<T> To<TImplementation>() where TImplementation : T;
        IBindingWhenInNamedWithOrOnSyntax<T> To(Type implementation);
        IBindingWhenInNamedWithOrOnSyntax<T> ToSelf();
        IBindingWhenInNamedWithOrOnSyntax<T> ToMethod(Func<IContext, T> method);
        IBindingWhenInNamedWithOrOnSyntax<T> ToMethod<TImplementation>(Func<IContext, TImplementation> method) where TImplementation : T;
        IBindingWhenInNamedWithOrOnSyntax<T> ToConstant<TImplementation>(TImplementation value) where TImplementation : T;
        IBindingWhenInNamedWithOrOnSyntax<T> ToConstructor<TImplementation>(Func<IConstructorArgumentSyntax, TImplementation> newExpression) where TImplementation : T;
    }

    /// <summary>
    /// Empty in this stub, so a binding chain must end once its scope is chosen. In Ninject this
    /// syntax goes on with members such as Named, WithConstructorArgument and OnActivation.
    /// </summary>
    public interface IBindingNamedWithOrOnSyntax<T>
    {
    }

    public interface IBindingInSyntax<T>
    {
        IBindingNamedWithOrOnSyntax<T> InSingletonScope();
        IBindingNamedWithOrOnSyntax<T> InTransientScope();
        IBindingNamedWithOrOnSyntax<T> InScope(Func<IContext, object> scope);
    }

    public interface IBindingInNamedWithOrOnSyntax<T> : IBindingInSyntax<T>, IBindingNamedWithOrOnSyntax<T>
    {
    }

    public interface IBindingWhenSyntax<T>
    {
        IBindingInNamedWithOrOnSyntax<T> When(Func<IRequest, bool> condition);
        IBindingInNamedWithOrOnSyntax<T> WhenInjectedInto<TParent>();
        IBindingInNamedWithOrOnSyntax<T> WhenInjectedExactlyInto<TParent>();
        IBindingInNamedWithOrOnSyntax<T> WhenInjectedExactlyInto(params Type[] parents);
        IBindingInNamedWithOrOnSyntax<T> WhenTargetHas<TAttribute>() where TAttribute : Attribute;
        IBindingInNamedWithOrOnSyntax<T> WhenClassHas<TAttribute>() where TAttribute : Attribute;
        IBindingInNamedWithOrOnSyntax<T> WhenAnyAncestorMatches(Predicate<IContext> predicate);
    }

    public interface IBindingWhenInNamedWithOrOnSyntax<T> : IBindingWhenSyntax<T>, IBindingInNamedWithOrOnSyntax<T>
    {
    }
}

namespace Ninject.Infrastructure.Language
{
    public static class ExtensionsForType
    {
        /// <summary>The type's base classes, nearest first, not the type itself.</summary>
        public static IEnumerable<Type> GetAllBaseTypes(this Type type)
        {
            for (var current = type.BaseType; current != null; current = current.BaseType)
                yield return current;
        }
    }

    public static class ExtensionsForIEnumerable
    {
        public static IEnumerable<T> ToEnumerable<T>(this IEnumerable<T> series)
        {
            foreach (var item in series)
                yield return item;
        }
    }
}
