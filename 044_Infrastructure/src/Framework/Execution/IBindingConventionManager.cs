/*
 * Registers and initializes binding conventions; only Add<T> enforces IBindingConvention at
 * compile time.
 */
using System;

namespace Infrastructure.Framework.Execution
{
    public interface IBindingConventionManager
    {
        void Add(Type type);

        void Add<T>() where T : IBindingConvention;

        void Initialize();

        void DiscoverAndInitialize();
    }
}
