// Stand-in for the Ninject dependency injection library, which can't be had here: a small working
// container. Bindings (typed, open generic, conditional), scopes (transient, singleton, custom scope
// objects), modules, greediest resolvable constructor, [Inject] properties, IInitializable,
// inherited parameters, implicit self-binding of concrete classes and multi-injection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ninject.Activation;
using Ninject.Modules;
using Ninject.Parameters;
using Ninject.Planning.Bindings;
using Ninject.Planning.Targets;
using Ninject.Syntax;

namespace Ninject
{
    public class StandardKernel : IKernel
    {
        readonly List<Binding> bindings = new List<Binding>();
        readonly List<INinjectModule> modules = new List<INinjectModule>();
        readonly object singletonScope = new object();
        readonly ConditionalWeakTable<object, Dictionary<(Binding, Type), object>> cache = new ConditionalWeakTable<object, Dictionary<(Binding, Type), object>>();
        internal bool FuncInjection;

        public StandardKernel(params INinjectModule[] modules)
        {
            // The kernel resolves itself, for classes that take IKernel.
            Bind<IKernel>().ToConstant(this);
            // With its default settings the kernel loads its installed extensions: the Factory extension's FuncModule.
            Load(new Extensions.Factory.FuncModule());
            Load(modules);
        }

        public void Load(params INinjectModule[] modules) => Load((IEnumerable<INinjectModule>)modules);

        public void Load(IEnumerable<INinjectModule> modules)
        {
            foreach (var module in modules)
            {
                // A FuncModule handed in (the plug-ins' kernels) is the extension already loaded, not a second.
                if (module is Extensions.Factory.FuncModule && FuncInjection)
                    continue;
                if (this.modules.Any(m => m.Name == module.Name))
                    throw new NotSupportedException("A module named " + module.Name + " is already loaded.");
                this.modules.Add(module);
                module.OnLoad(this);
            }
        }

        public IBindingToSyntax<T> Bind<T>() => new BindingBuilder<T>(Add(new Binding(typeof(T))));

        public IBindingToSyntax<object> Bind(params Type[] services)
        {
            // Each service gets a Binding of its own, and instances are cached per binding and
            // service, so InSingletonScope yields one instance per service. In Ninject the
            // services named in one Bind call share one binding configuration, and with it one
            // singleton instance.
            var list = services.Select(s => Add(new Binding(s))).ToList();
            return new BindingBuilder<object>(list.ToArray());
        }

        public IBindingToSyntax<T> Rebind<T>()
        {
            Unbind<T>();
            return Bind<T>();
        }

        public IBindingToSyntax<object> Rebind(params Type[] services)
        {
            foreach (var service in services)
                Unbind(service);
            return Bind(services);
        }

        public void Unbind<T>() => Unbind(typeof(T));

        public void Unbind(Type service)
        {
            lock (bindings)
                bindings.RemoveAll(b => b.Service == service);
        }

        public void AddBinding(IBinding binding) => Add((Binding)binding);

        Binding Add(Binding binding)
        {
            lock (bindings)
                bindings.Add(binding);
            return binding;
        }

        public IEnumerable<IBinding> GetBindings(Type service)
        {
            // Only bindings made for exactly this type come back; open generic bindings are left
            // out even for a closed service type. Ninject's GetBindings also yields the open
            // generic bindings that match a closed generic service.
            lock (bindings)
                return bindings.Where(b => b.Service == service).ToList();
        }

        List<Binding> BindingsFor(Type service)
        {
            lock (bindings)
                return bindings.Where(b => b.Service == service ||
                    (service.IsGenericType && b.Service == service.GetGenericTypeDefinition())).ToList();
        }

        public object Resolve(Type service, bool unique, bool throwIfMissing, IEnumerable<IParameter> parameters, out bool found) =>
            Resolve(new Request(service, null, null, null, parameters), throwIfMissing, out found);

        public IEnumerable<object> ResolveAll(Type service, IEnumerable<IParameter> parameters) =>
            ResolveAll(new Request(service, null, null, null, parameters));

        IEnumerable<Binding> Satisfied(Request request) => BindingsFor(request.Service).Where(b => b.Condition == null || b.Condition(request));

        internal object Resolve(Request request, bool throwIfMissing, out bool found)
        {
            found = true;
            // A conditional binding that matches wins over the unconditional ones, a closed generic one over an open one.
            var group = Satisfied(request).GroupBy(b => (b.Condition != null, !b.Service.IsGenericTypeDefinition)).OrderByDescending(g => g.Key.Item1).ThenByDescending(g => g.Key.Item2).FirstOrDefault()?.ToList();
            if (group != null && group.Count > 1)
                throw new ActivationException("More than one matching bindings are available for " + request.Service + ".");
            if (group != null)
                return Activate(request, group[0]);

            var elementType = CollectionElementType(request.Service);
            if (elementType != null)
                return MakeCollection(request.Service, elementType, ResolveAll(new Request(elementType, request.ParentRequest, request.ParentContext, request.Target, request.Parameters)));
            if (FuncInjection && IsFunc(request.Service))
                return MakeFunc(request);
            if (FuncInjection && IsLazy(request.Service))
                return MakeLazy(request);
            if (IsSelfBindable(request.Service))
                return Activate(request, new Binding(request.Service) { Implementation = request.Service });

            found = false;
            if (throwIfMissing)
                throw new ActivationException("No matching bindings are available, and the type is not self-bindable: " + request.Service + Chain(request));
            return null;
        }

        static string Chain(IRequest request)
        {
            var text = "";
            for (IRequest r = request.ParentRequest; r != null; r = r.ParentRequest)
                text += "\n  injected into " + r.Service;
            return text;
        }

        internal IEnumerable<object> ResolveAll(Request request) =>
            Satisfied(request).ToList().Select(b => Activate(request, b)).ToList();

        static bool IsSelfBindable(Type type) =>
            type.IsClass && !type.IsAbstract && !type.IsArray && !type.ContainsGenericParameters && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type);

        static Type CollectionElementType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            if (!type.IsGenericType)
                return null;
            var definition = type.GetGenericTypeDefinition();
            return definition == typeof(IEnumerable<>) || definition == typeof(List<>) || definition == typeof(IList<>) || definition == typeof(ICollection<>)
                ? type.GetGenericArguments()[0] : null;
        }

        static object MakeCollection(Type type, Type elementType, IEnumerable<object> items)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (var item in items)
                list.Add(item);
            if (!type.IsArray)
                return list;
            var array = Array.CreateInstance(elementType, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        static bool IsFunc(Type type) => type.IsGenericType && type.GetGenericTypeDefinition().FullName.StartsWith("System.Func`");

        static bool IsLazy(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Lazy<>);

        /// <summary>A Lazy&lt;T&gt; resolves T on its first use.</summary>
        object MakeLazy(Request request)
        {
            var type = request.Service.GetGenericArguments()[0];
            var inherited = request.Parameters.Where(p => p.ShouldInherit).ToList();
            Func<object> create = () => Resolve(new Request(type, null, null, null, inherited), true, out _);
            var factory = System.Linq.Expressions.Expression.Lambda(
                System.Linq.Expressions.Expression.Convert(System.Linq.Expressions.Expression.Invoke(System.Linq.Expressions.Expression.Constant(create)), type)).Compile();
            return Activator.CreateInstance(request.Service, factory);
        }

        /// <summary>A Func&lt;..., T&gt; resolves T on each call; its arguments fill the constructor parameters of their types.</summary>
        object MakeFunc(Request request)
        {
            var types = request.Service.GetGenericArguments();
            var args = types.Take(types.Length - 1).Select(t => System.Linq.Expressions.Expression.Parameter(t)).ToArray();
            var inherited = request.Parameters.Where(p => p.ShouldInherit).ToList();
            Func<object[], object> create = values =>
            {
                var parameters = inherited.Concat(values.Select((v, i) => (IParameter)new TypeMatchingArgument(types[i], v))).ToList();
                return Resolve(new Request(types.Last(), null, null, null, parameters), true, out _);
            };
            var body = System.Linq.Expressions.Expression.Convert(
                System.Linq.Expressions.Expression.Invoke(System.Linq.Expressions.Expression.Constant(create),
                    System.Linq.Expressions.Expression.NewArrayInit(typeof(object), args.Select(a => System.Linq.Expressions.Expression.Convert(a, typeof(object))))),
                types.Last());
            return System.Linq.Expressions.Expression.Lambda(request.Service, body, args).Compile();
        }

        object Activate(Request request, Binding binding)
        {
            for (IRequest r = request.ParentRequest; r != null; r = r.ParentRequest)
                if (r is Request parent && parent.ActiveBinding == binding && r.Service == request.Service)
                    throw new ActivationException("Cyclical dependency detected while resolving " + request.Service + ".");
            request.ActiveBinding = binding;
            var context = new Context(this, request, binding);
            var scope = binding.Scope?.Invoke(context);
            if (scope == null)
                return Create(context, binding);
            var instances = cache.GetOrCreateValue(scope);
            // An open generic binding holds one instance per closed service type.
            var key = (binding, binding.Service.IsGenericTypeDefinition ? request.Service : binding.Service);
            lock (instances)
            {
                if (!instances.TryGetValue(key, out var instance))
                {
                    instance = Create(context, binding);
                    instances[key] = instance;
                }
                return instance;
            }
        }

        internal object SingletonScope => singletonScope;

        readonly ConditionalWeakTable<object, object> activated = new ConditionalWeakTable<object, object>();

        bool MarkActivated(object instance)
        {
            lock (activated)
            {
                if (activated.TryGetValue(instance, out _))
                    return false;
                activated.Add(instance, null);
                return true;
            }
        }

        object Create(Context context, Binding binding)
        {
            object instance;
            if (binding.Method != null)
                instance = binding.Method(context);
            else
            {
                var type = binding.Implementation ?? throw new ActivationException("The binding for " + binding.Service + " has no target.");
                if (type.ContainsGenericParameters)
                    type = type.MakeGenericType(context.Request.Service.GetGenericArguments());
                instance = Construct(context, type);
            }
            // Each instance is initialized once, whichever binding hands it out first.
            if (instance is IInitializable initializable && MarkActivated(instance))
                initializable.Initialize();
            return instance;
        }

        object Construct(Context context, Type type)
        {
            var best = type.GetConstructors()
                .Select(c => new { Constructor = c, Score = Score(context, c) })
                .Where(c => c.Score >= 0)
                .OrderByDescending(c => c.Score)
                .FirstOrDefault()?.Constructor;
            if (best == null)
                throw new ActivationException("No constructor of " + type + " can be resolved." + Chain(context.Request));
            var values = best.GetParameters().Select(p => ResolveTarget(context, new Target(p.Member, p.Name, p.ParameterType, p))).ToArray();
            object instance;
            try
            {
                instance = best.Invoke(values);
            }
            catch (TargetInvocationException e)
            {
                throw new ActivationException("Activation of " + type + " failed: " + e.InnerException.Message, e.InnerException);
            }
            // Non-public [Inject] properties and properties with a private setter are filled here
            // too. Ninject's default settings (InjectNonPublic off) inject only public members.
            foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                         .Where(p => p.CanWrite && p.IsDefined(typeof(InjectAttribute), true)))
                property.SetValue(instance, ResolveTarget(context, new Target(property, property.Name, property.PropertyType, null)));
            return instance;
        }

        /// <summary>[Inject] constructors first, then the one with most parameters that can all be had.</summary>
        int Score(Context context, ConstructorInfo constructor)
        {
            var score = constructor.IsDefined(typeof(InjectAttribute), true) ? 1000 : 0;
            foreach (var parameter in constructor.GetParameters())
            {
                if (!CanResolve(context, parameter))
                    return -1;
                score++;
            }
            return score;
        }

        bool CanResolve(Context context, ParameterInfo parameter)
        {
            var type = parameter.ParameterType;
            return ArgumentFor(context, parameter.Name, type) != null || parameter.HasDefaultValue ||
                   Satisfied(new Request(type, context.Request, context, new Target(parameter.Member, parameter.Name, type, parameter), context.Parameters.Where(p => p.ShouldInherit))).Any() ||
                   CollectionElementType(type) != null || (FuncInjection && (IsFunc(type) || IsLazy(type))) || IsSelfBindable(type);
        }

        static IParameter ArgumentFor(Context context, string name, Type type) =>
            context.Parameters.OfType<ConstructorArgument>().FirstOrDefault(p => p.Name == name) ??
            context.Parameters.OfType<TypeMatchingArgument>().FirstOrDefault(p => p.Type == type) as IParameter;

        object ResolveTarget(Context context, Target target)
        {
            var argument = target.Parameter != null ? ArgumentFor(context, target.Name, target.Type) : null;
            if (argument != null)
                return argument.GetValue(context, target);
            var request = new Request(target.Type, context.Request, context, target, context.Parameters.Where(p => p.ShouldInherit));
            var value = Resolve(request, target.Parameter == null || !target.Parameter.HasDefaultValue, out var found);
            return found ? value : target.Parameter.DefaultValue;
        }

        /// <summary>
        /// The body is empty, so no scoped or singleton instance is released or disposed. Disposing
        /// a Ninject kernel clears its cache and disposes the IDisposable instances it activated.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>An argument of a Func factory, matched to the constructor parameter by type.</summary>
    class TypeMatchingArgument : Parameter
    {
        public TypeMatchingArgument(Type type, object value) : base(type.Name, value, false)
        {
            Type = type;
        }

        public Type Type { get; }
    }

    class Target : ITarget
    {
        public Target(MemberInfo member, string name, Type type, ParameterInfo parameter)
        {
            Member = member;
            Name = name;
            Type = type;
            Parameter = parameter;
        }

        public MemberInfo Member { get; }
        public string Name { get; }
        public Type Type { get; }
        public ParameterInfo Parameter { get; }
    }

    class Request : IRequest
    {
        public Request(Type service, IRequest parentRequest, IContext parentContext, ITarget target, IEnumerable<IParameter> parameters)
        {
            Service = service;
            ParentRequest = parentRequest;
            ParentContext = parentContext;
            Target = target;
            Parameters = (parameters ?? Enumerable.Empty<IParameter>()).ToList();
            Depth = parentRequest == null ? 0 : parentRequest.Depth + 1;
        }

        public Type Service { get; }
        public IRequest ParentRequest { get; }
        public IContext ParentContext { get; }
        public ITarget Target { get; }
        public ICollection<IParameter> Parameters { get; }
        public int Depth { get; }
        internal Binding ActiveBinding;
    }

    class Context : IContext
    {
        public Context(IKernel kernel, IRequest request, IBinding binding)
        {
            Kernel = kernel;
            Request = request;
            Binding = binding;
            Parameters = request.Parameters;
        }

        public IKernel Kernel { get; }
        public IRequest Request { get; }
        public IBinding Binding { get; }
        public Type[] GenericArguments => Request.Service.IsGenericType ? Request.Service.GetGenericArguments() : new Type[0];
        public ICollection<IParameter> Parameters { get; }
    }

    class Binding : IBinding
    {
        public Binding(Type service)
        {
            Service = service;
        }

        public Type Service { get; }
        public bool IsConditional => Condition != null;
        public Func<IRequest, bool> Condition;
        public Func<IContext, object> Scope;
        public Type Implementation;
        public Func<IContext, object> Method;
    }

    class ConstructorArgumentSyntax : IConstructorArgumentSyntax
    {
        public ConstructorArgumentSyntax(IContext context)
        {
            Context = context;
        }

        public IContext Context { get; }
        public T Inject<T>() => (T)((StandardKernel)Context.Kernel).Resolve(
            new Request(typeof(T), Context.Request, Context, null, Context.Parameters.Where(p => p.ShouldInherit)), true, out _);
    }

    class BindingBuilder<T> : IBindingToSyntax<T>, IBindingWhenInNamedWithOrOnSyntax<T>
    {
        readonly Binding[] bindings;

        public BindingBuilder(params Binding[] bindings)
        {
            this.bindings = bindings;
        }

        BindingBuilder<T> Set(Action<Binding> change)
        {
            foreach (var binding in bindings)
                change(binding);
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> To<TImplementation>() where TImplementation : T => To(typeof(TImplementation));
        public IBindingWhenInNamedWithOrOnSyntax<T> To(Type implementation) => Set(b => b.Implementation = implementation);
        public IBindingWhenInNamedWithOrOnSyntax<T> ToSelf() => Set(b => b.Implementation = b.Service);
        public IBindingWhenInNamedWithOrOnSyntax<T> ToMethod(Func<IContext, T> method) => Set(b => b.Method = c => method(c));
        public IBindingWhenInNamedWithOrOnSyntax<T> ToMethod<TImplementation>(Func<IContext, TImplementation> method) where TImplementation : T => Set(b => b.Method = c => method(c));

        public IBindingWhenInNamedWithOrOnSyntax<T> ToConstant<TImplementation>(TImplementation value) where TImplementation : T =>
            Set(b => { b.Method = c => value; b.Scope = c => ((StandardKernel)c.Kernel).SingletonScope; });

        public IBindingWhenInNamedWithOrOnSyntax<T> ToConstructor<TImplementation>(Func<IConstructorArgumentSyntax, TImplementation> newExpression) where TImplementation : T =>
            Set(b => b.Method = c =>
            {
                return newExpression(new ConstructorArgumentSyntax(c));
            });

        public IBindingNamedWithOrOnSyntax<T> InSingletonScope() => Set(b => b.Scope = c => ((StandardKernel)c.Kernel).SingletonScope);
        public IBindingNamedWithOrOnSyntax<T> InTransientScope() => Set(b => b.Scope = null);
        public IBindingNamedWithOrOnSyntax<T> InScope(Func<IContext, object> scope) => Set(b => b.Scope = scope);

        public IBindingInNamedWithOrOnSyntax<T> When(Func<IRequest, bool> condition) => Set(b => b.Condition = condition);

        public IBindingInNamedWithOrOnSyntax<T> WhenInjectedInto<TParent>() =>
            When(r => r.Target != null && typeof(TParent).IsAssignableFrom(r.Target.Member.ReflectedType));

        public IBindingInNamedWithOrOnSyntax<T> WhenInjectedExactlyInto<TParent>() => WhenInjectedExactlyInto(typeof(TParent));

        public IBindingInNamedWithOrOnSyntax<T> WhenInjectedExactlyInto(params Type[] parents) =>
            When(r => r.Target != null && parents.Contains(r.Target.Member.ReflectedType));

        public IBindingInNamedWithOrOnSyntax<T> WhenTargetHas<TAttribute>() where TAttribute : Attribute =>
            When(r => r.Target != null && (r.Target is Target t && t.Parameter != null
                ? t.Parameter.IsDefined(typeof(TAttribute), true)
                : r.Target.Member.IsDefined(typeof(TAttribute), true)));

        public IBindingInNamedWithOrOnSyntax<T> WhenClassHas<TAttribute>() where TAttribute : Attribute =>
            When(r => r.Target != null && r.Target.Member.ReflectedType.IsDefined(typeof(TAttribute), true));

        public IBindingInNamedWithOrOnSyntax<T> WhenAnyAncestorMatches(Predicate<IContext> predicate) =>
            When(r =>
            {
                for (var context = r.ParentContext; context != null; context = context.Request.ParentContext)
                    if (predicate(context))
                        return true;
                return false;
            });
    }
}
