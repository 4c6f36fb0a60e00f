// Stand-in for Ninject.Extensions.Factory and Ninject.Extensions.Conventions, which can't be had
// here: Func<...> injection (FuncModule) and convention binding of the classes of an assembly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ninject.Extensions.Conventions.Syntax;
using Ninject.Modules;

namespace Ninject.Extensions.Factory
{
    /// <summary>Lets the kernel inject Func&lt;T&gt; (and Func&lt;A.., T&gt;) that resolve T on each call, and Lazy&lt;T&gt; that resolves it on first use.</summary>
    public class FuncModule : NinjectModule
    {
        /// <summary>
        /// Here loading the module only sets a flag on the kernel. The cast fails for any kernel
        /// other than this stub's StandardKernel. The library's FuncModule instead adds its own
        /// bindings to whatever kernel loads it.
        /// </summary>
        public override void Load() => ((StandardKernel)Kernel).FuncInjection = true;
    }
}

namespace Ninject.Extensions.Conventions.Syntax
{
    public interface IFromSyntax
    {
        ISelectSyntax FromThisAssembly();
    }

    public interface ISelectSyntax
    {
        IJoinFilterWhereExcludeIncludeBindSyntax SelectAllClasses();
    }

    public interface IJoinFilterWhereExcludeIncludeBindSyntax
    {
        IJoinFilterWhereExcludeIncludeBindSyntax InheritedFromAny(params Type[] types);
        void BindAllInterfaces();
    }
}

namespace Ninject.Extensions.Conventions
{
    public static class ExtensionsForIKernel
    {
        public static void Bind(this IKernel kernel, Action<IFromSyntax> configure) => configure(new Convention(kernel));

        class Convention : IFromSyntax, ISelectSyntax, IJoinFilterWhereExcludeIncludeBindSyntax
        {
            readonly IKernel kernel;
            Assembly assembly;
            IEnumerable<Type> types;

            public Convention(IKernel kernel)
            {
                this.kernel = kernel;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ISelectSyntax FromThisAssembly()
            {
                assembly = Assembly.GetCallingAssembly();
                return this;
            }

            public IJoinFilterWhereExcludeIncludeBindSyntax SelectAllClasses()
            {
                types = assembly.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters);
                return this;
            }

            public IJoinFilterWhereExcludeIncludeBindSyntax InheritedFromAny(params Type[] baseTypes)
            {
                types = types.Where(t => baseTypes.Any(b => b != t && b.IsAssignableFrom(t)));
                return this;
            }

            public void BindAllInterfaces()
            {
                foreach (var type in types.ToList())
                    foreach (var service in type.GetInterfaces())
                        kernel.Bind(service).To(type);
            }
        }
    }
}
