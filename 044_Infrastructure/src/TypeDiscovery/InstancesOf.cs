/*
 * Enumerates the types the discoverer finds for T and resolves each one from the container on
 * every enumeration, so a second pass asks the container again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Infrastructure.Framework.Execution;

namespace Infrastructure.TypeDiscovery
{
    public class InstancesOf<T> : IInstancesOf<T> where T : class
    {
        private readonly IEnumerable<Type> types;
        private readonly IContainerGet container;

        public InstancesOf(ITypeDiscoverer typeDiscoverer, IContainerGet container)
        {
            this.types = typeDiscoverer.FindMultiple<T>();
            this.container = container;
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (Type type in types)
            {
                // The as-cast yields null instead of throwing when the resolved object is not a T.
                yield return this.container.Get(type) as T;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (Type type in types)
            {
                yield return this.container.Get(type);
            }
        }
    }
}
