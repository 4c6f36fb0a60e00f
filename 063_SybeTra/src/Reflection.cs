/*
 * Lets proxy classes reach same-named real types in a fixed set of assemblies by reflection,
 * reading and writing their fields and properties and calling their constructors and methods. A
 * proxy's full name minus the SybeTra. prefix names the real type, which GetMatchingType looks up
 * in LoadedAssemblies. LoadAssemblies must therefore run first, or that lookup throws
 * TypeNotFoundException. Instance calls act on the proxy's Origin, arguments are unwrapped on the
 * way in, and results come back unwrapped unless passed to WrapIntoProxy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SybeTra
{
    /// <summary>
    /// Implemented by proxy classes whose full name is the target type's full name prefixed with an
    /// allowed namespace, for example SybeTra.X for X.
    /// </summary>
    public interface ICSharpClassProxy
    {
        /// <summary>
        /// The real object this proxy stands for; instance method calls are invoked on it, and the
        /// field and property accessors throw ArgumentException while it is null.
        /// </summary>
        object Origin { get; }
    }

    public static class Reflection
    {
        /// <summary>
        /// Stripped from a proxy's full name in GetMatchingType and prepended to a real type's full
        /// name in WrapIntoProxy; each prefix is matched with a trailing dot.
        /// </summary>
        private static readonly IReadOnlyCollection<string> AllowedNamespacePrefixes = new[] {"SybeTra"};

        /// <summary>
        /// File names compared with module names of assemblies already in the AppDomain, or
        /// otherwise loaded from this path; they also become the keys of LoadedAssemblies.
        /// </summary>
        private static readonly IReadOnlyCollection<string> AssemblyNames = new[]
        {
            "Language.dll",
            "CsLibrary.dll",
            "AddIns.dll",
            "AddIns.Frontend.WPF.dll",
            "Desktop.Common.dll",
            "Domain.dll",
            "Domain.Services.dll",
            "Frontend.Controls.WPF.dll",
            "Frontend.Infrastructure.dll",
            "Frontend.Resources.WPF.dll",
            "Frontend.WPF.dll",
            "Infrastructure.dll",
            "Integration.Concepts.dll",
            "Integration.IFC.dll",
            "Integration.Office.dll"
        };

        /// <summary>
        /// Filled by LoadAssemblies and keyed by file name; GetMatchingType searches its values for
        /// real types.
        /// </summary>
        public static readonly Dictionary<string, Assembly> LoadedAssemblies = new Dictionary<string, Assembly>();

        /// <summary>
        /// Names already present as keys are skipped, so repeated calls only retry names not yet
        /// loaded. If LoadFrom throws, earlier names stay registered and later ones are not
        /// attempted.
        /// </summary>
        public static void LoadAssemblies()
        {
            // Snapshot taken once per call; the comparison is case-sensitive, so a module name
            // differing only in case is not reused and goes to LoadFrom.
            var modules = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetModules()).ToList();
            foreach (var assemblyName in AssemblyNames)
            {
                if (!LoadedAssemblies.ContainsKey(assemblyName))
                {
                    var assembly =
                        modules.FirstOrDefault(m => m.Name.Equals(assemblyName, StringComparison.InvariantCulture))
                            ?.Assembly;
                    assembly = assembly ?? Assembly.LoadFrom(assemblyName);
                    LoadedAssemblies.Add(assemblyName, assembly);
                }
            }
        }

        /// <summary>
        /// The real type comes from the static type T, not from proxyObject's runtime type, and a
        /// public or non-public constructor is chosen by the unwrapped arguments. The new instance
        /// is returned unwrapped.
        /// </summary>
        public static object CallConstructor<T>(this T proxyObject, params object[] parameters)
        {
            return Activator.CreateInstance(GetMatchingType(typeof(T)),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null,
                UnwrappedParameters(parameters), null);
        }

        /// <summary>
        /// The method name defaults to the caller's member name, so a proxy method Save that calls
        /// this.CallMethod() invokes Save on Origin; these three overloads cover zero to two
        /// arguments.
        /// </summary>
        public static object CallMethod<TProxy>(this TProxy target,
            [CallerMemberName] string methodName = "") where TProxy : ICSharpClassProxy
        {
            return CallMethodExplicit(target, methodName, new object[0]);
        }

        public static object CallMethod<TProxy, T1>(this TProxy target, T1 firstParameter,
            [CallerMemberName] string methodName = "") where TProxy : ICSharpClassProxy
        {
            return CallMethodExplicit(target, methodName, new object[] {firstParameter});
        }

        public static object CallMethod<TProxy, T1, T2>(this TProxy target, T1 firstParameter, T2 secondParameter,
            [CallerMemberName] string methodName = "") where TProxy : ICSharpClassProxy
        {
            return CallMethodExplicit(target, methodName, new object[] {firstParameter, secondParameter});
        }

        /// <summary>
        /// Public and non-public instance methods bind, and proxy arguments are unwrapped before
        /// they reach the target.
        /// </summary>
        private static object CallMethodExplicit<TProxy>(TProxy target, string methodName, object[] parameterValues)
            where TProxy : ICSharpClassProxy
        {
            // The default binder picks the overload from the runtime types of the unwrapped
            // arguments, so a null argument that fits several overloads makes reflection throw for
            // ambiguity.
            return GetMatchingType(typeof(TProxy)).InvokeMember(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                BindingFlags.InvokeMethod, null,
                target.Origin, UnwrappedParameters(parameterValues));
        }

        public static object GetFieldOrPropertyValue<T>(this T proxyObject,
            [CallerMemberName] string fieldOrPropertyName = "") where T : ICSharpClassProxy
        {
            if (proxyObject.Origin == null)
            {
                throw new ArgumentException($"{nameof(proxyObject)}.Origin has to be initialized.", nameof(proxyObject));
            }

            var type = GetMatchingType(typeof(T));

            // Fields are tried before properties, so a field wins over a property with
            // the same name.
            var field = type.GetField(fieldOrPropertyName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
            if (field != null)
            {
                return field.GetValue(proxyObject.Origin);
            }

            var property = type.GetProperty(fieldOrPropertyName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty);
            if (property != null)
            {
                return property.GetValue(proxyObject.Origin);
            }

            throw new MemberNotFoundException(type.Name, fieldOrPropertyName);
        }

        /// <summary>
        /// Same Origin check and field-before-property order as the getter; value reaches SetValue
        /// as given, without the unwrapping that method arguments get.
        /// </summary>
        public static void SetFieldOrPropertyValue<T>(this T proxyObject, object value,
            [CallerMemberName] string fieldOrPropertyName = "") where T : ICSharpClassProxy
        {
            if (proxyObject.Origin == null)
            {
                throw new ArgumentException($"{nameof(proxyObject)}.Origin has to be initialized.", nameof(proxyObject));
            }

            var type = GetMatchingType(typeof(T));

            var field = type.GetField(fieldOrPropertyName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
            if (field != null)
            {
                field.SetValue(proxyObject.Origin, value);
                return;
            }

            var property = type.GetProperty(fieldOrPropertyName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty);
            if (property != null)
            {
                property.SetValue(proxyObject.Origin, value);
                return;
            }

            throw new MemberNotFoundException(type.Name, fieldOrPropertyName);
        }

        /// <summary>
        /// As with the instance accessors, public and non-public static members are both found here.
        /// </summary>
        public static object GetStaticFieldOrProperty(Type proxyType, string propertyName)
        {
            // No instance is involved: proxyType only selects the real type, and null is passed as
            // the target.
            var type = GetMatchingType(proxyType);

            var field = type.GetField(propertyName,
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                return field.GetValue(null);
            }

            var property = type.GetProperty(propertyName,
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (property != null)
            {
                return property.GetValue(null);
            }

            throw new MemberNotFoundException(type.Name, propertyName);
        }

        public static void SetStaticFieldOrProperty(Type proxyType, string propertyName, object value)
        {
            var type = GetMatchingType(proxyType);

            var field = type.GetField(propertyName,
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(null, value);
                return;
            }

            var property = type.GetProperty(propertyName,
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (property != null)
            {
                property.SetValue(null, value);
                return;
            }

            throw new MemberNotFoundException(type.Name, propertyName);
        }

        /// <summary>
        /// These overloads mirror CallMethod for static methods, naming the target method after the
        /// caller and passing up to three arguments.
        /// </summary>
        public static object CallStaticMethod<T1, T2, T3>(Type proxyType, T1 firstParameter, T2 secondParameter,
            T3 thirdParameter, [CallerMemberName] string methodName = "")
        {
            return CallStaticMethodExplicit(proxyType, methodName,
                new object[] {firstParameter, secondParameter, thirdParameter});
        }

        public static object CallStaticMethod<T1, T2>(Type proxyType, T1 firstParameter, out T2 secondParameter,
            [CallerMemberName] string methodName = "")
        {
            // The second slot starts as null and receives the out value that the invoked method
            // writes back.
            var parameters = new object[] { firstParameter, null };
            // The modifier marks index 1 as by-reference so the binder can match a method whose
            // second parameter is out.
            var result = CallStaticMethodExplicit(proxyType, methodName, parameters, new[]
                {new ParameterModifier(2) {[0] = false, [1] = true}});
            // Reading back works because UnwrappedParameters changes and returns this same array,
            // into which InvokeMember writes by-ref results. For TryGetLang("Title", out s),
            // parameters goes from {"Title", null} to {"Title", found text}.
            secondParameter = (T2) parameters[1];
            return result;
        }

        public static object CallStaticMethod<T1, T2>(Type proxyType, T1 firstParameter, T2 secondParameter,
            [CallerMemberName] string methodName = "")
        {
            return CallStaticMethodExplicit(proxyType, methodName,
                new object[] {firstParameter, secondParameter});
        }

        public static object CallStaticMethod<T1>(Type proxyType, T1 firstParameter,
            [CallerMemberName] string methodName = "")
        {
            return CallStaticMethodExplicit(proxyType, methodName, new object[] {firstParameter});
        }

        /// <summary>
        /// Only public static methods bind, unlike the instance path which also looks at non-public
        /// ones.
        /// </summary>
        private static object CallStaticMethodExplicit(Type proxyType, string methodName, object[] parameterValues,
            ParameterModifier[] modifiers = null)
        {
            return GetMatchingType(proxyType).InvokeMember(methodName,
                BindingFlags.Static | BindingFlags.Public |
                BindingFlags.InvokeMethod, null,
                null, UnwrappedParameters(parameterValues), modifiers, null, null);
        }

        /// <summary>
        /// Reverse of GetMatchingType: each allowed prefix is prepended to the real type's full
        /// name and a type of that name is sought in the executing assembly. A real enum
        /// Domain.Color maps to SybeTra.Domain.Color by underlying value; with no match the object
        /// comes back unchanged. Each call scans all types again.
        /// </summary>
        public static object WrapIntoProxy(object actualObject)
        {
            var actualType = actualObject?.GetType();
            if (actualObject == null)
            {
                return null;
            }

            if (actualObject is Enum)
            {
                var enumType = Assembly.GetExecutingAssembly().GetTypes().Where(type => type.IsEnum).FirstOrDefault(type =>
                    AllowedNamespacePrefixes.Any(prefix =>
                        EqualityComparer<string>.Default.Equals(type.FullName,
                            $"{prefix}.{actualType.FullName}")));
                return enumType == null ? actualObject : Enum.ToObject(enumType, actualObject);
            }

            var proxyType = Assembly.GetExecutingAssembly().GetTypes().Where(type => type.GetInterfaces().Contains(typeof(ICSharpClassProxy))).FirstOrDefault(type =>
                AllowedNamespacePrefixes.Any(prefix =>
                    EqualityComparer<string>.Default.Equals(type.FullName, $"{prefix}.{actualType.FullName}")));
            // A found proxy type needs a public constructor taking the real object as its only
            // argument; without one, Activator.CreateInstance throws MissingMethodException.
            return proxyType == null ? actualObject : Activator.CreateInstance(proxyType,
                BindingFlags.Instance | BindingFlags.Public |
                BindingFlags.CreateInstance, null,
                new[] { actualObject }, null);
        }

        public static object Unwrap<T>(this T proxyObject)
        {
            return UnwrapActualFrom(proxyObject);
        }

        /// <summary>
        /// Proxies yield their Origin, enums become the real enum with the same numeric value, and
        /// anything else, including null, passes through.
        /// </summary>
        public static object UnwrapActualFrom(object proxyObject)
        {
            switch (proxyObject)
            {
                case ICSharpClassProxy wrapper:
                    return wrapper.Origin;
                case Enum _:
                    // Every enum goes through GetMatchingType, so an enum whose stripped name no
                    // loaded assembly defines makes this throw TypeNotFoundException.
                    return Enum.ToObject(GetMatchingType(proxyObject.GetType()), proxyObject);
                default:
                    return proxyObject;
            }
        }

        /// <summary>
        /// Only top-level entries are unwrapped, in place, so the caller's array changes and
        /// proxies nested inside an element such as an object[] stay wrapped.
        /// </summary>
        private static object[] UnwrappedParameters(object[] parameters)
        {
            for (var i = 0; i < parameters.Length; i++)
            {
                parameters[i] = UnwrapActualFrom(parameters[i]);
            }

            return parameters;
        }

        /// <summary>
        /// SybeTra.Domain.Wall becomes Domain.Wall, while a name without an allowed prefix is
        /// looked up unchanged. Types without a full name, such as generic type parameters, throw
        /// NoNullAllowedException.
        /// </summary>
        private static Type GetMatchingType(Type proxyType)
        {
            var className = proxyType.FullName ?? throw new NoNullAllowedException();
            foreach (var prefix in AllowedNamespacePrefixes)
            {
                // The trailing dot stops a namespace like SybeTraX from matching.
                if (className.StartsWith(prefix + "."))
                {
                    className = className.Remove(0, prefix.Length + 1);
                }
            }

            // GetType with false returns null instead of throwing, so the search moves on; the
            // first assembly in dictionary enumeration order that defines the name wins.
            var proxiableType = LoadedAssemblies.Values.Select(assembly => assembly.GetType(className, false))
                .FirstOrDefault(type => type != null);
            if (proxiableType == null)
            {
                throw new TypeNotFoundException(className);
            }

            return proxiableType;
        }
    }

    public class TypeNotFoundException : ApplicationException
    {
        public TypeNotFoundException(string typeName) : base(
            $"Type not found: {typeName}. Please check that proxy class has correct full name.")
        {
        }
    }

    /// <summary>
    /// Thrown by the four field and property accessors when the real type has neither member under
    /// the given name.
    /// </summary>
    public class MemberNotFoundException : ApplicationException
    {
        public MemberNotFoundException(string typeName, string memberName) : base(
            $"Class \"{typeName}\" doesn't contain a field or property \"{memberName}\".")
        {
        }
    }

    public class MethodNotFoundException : ApplicationException
    {
        public MethodNotFoundException(string typeName, string methodName) : base(
            $"Class \"{typeName}\" doesn't contain a method \"{methodName}()\". Please check if parameters are specified correctly and there is no ambiguity between method overloads.")
        {
        }
    }
}
