/*
 * Offers Dummy, which wraps any mapping delegate as an ICanResolve so that a plain function can be
 * passed where a resolver is expected; Resolve just calls the delegate with its input.
 */
namespace Torvoza.Galtenix.Addins.Repositories
{
    using System;

    public class Resolver
    {
        public static ICanResolve<TFrom, TTo> Dummy<TFrom, TTo>(Func<TFrom, TTo> map)
        {
            return new DummyResolver<TFrom, TTo>(map);
        }

        private class DummyResolver<TFrom, TTo> : ICanResolve<TFrom, TTo>
        {
            private readonly Func<TFrom, TTo> map;

            public DummyResolver(Func<TFrom, TTo> map)
            {
                this.map = map;
            }

            public TTo Resolve(TFrom origin)
            {
                return map(origin);
            }
        }
    }
}
