/*
 * Builds a TItem for cached domain items by binding TItemType in the shared Ninject kernel to one
 * item at a time, then resolving TItem through the container. The binding is kernel-wide state, so
 * while it is active any resolution of TItemType through that kernel gets that item. The binding
 * is removed once the work finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Ninject;
using Infrastructure.ORM;

namespace Desktop.Common.Configuration
{
    class ItemResolver<TItem, TItemType> : IItemResolver<TItem, TItemType> where TItemType : DbParametricItem, new()
    {
        private readonly IItemCache cache;
        private readonly IContainerGet container;
        private readonly IContainerNinject ninject;

        public ItemResolver(IItemCache cache, IContainerGet container, IContainerNinject ninject)
        {
            this.cache = cache;
            this.container = container;
            this.ninject = ninject;
        }

        public IEnumerable<TItem> Get()
        {
            // Runs lazily: each rebind and resolve happens only as the caller advances. The Unbind
            // below runs once enumeration moves past the last item.
            foreach (var item in cache.Items<TItemType>())
            {
                ninject.Kernel.Rebind<TItemType>().ToConstant(item);
                yield return container.Get<TItem>();
            }

            ninject.Kernel.Unbind<TItemType>();
        }

        public TItem Get(TItemType item)
        {
            // The finally block removes the binding even when resolving TItem throws.
            ninject.Kernel.Rebind<TItemType>().ToConstant(item);
            try
            {
                return container.Get<TItem>(); 
            }
            finally
            {
                ninject.Kernel.Unbind<TItemType>();
            }
        }

        public IEnumerable<TItem> Get(Func<TItemType, bool> func)
        {
            // Works like the unfiltered Get, but only items for which func returns true are bound
            // and resolved.
            foreach (var item in cache.Items<TItemType>().Where(func))
            {
                ninject.Kernel.Rebind<TItemType>().ToConstant(item);
                yield return container.Get<TItem>();
            }

            ninject.Kernel.Unbind<TItemType>();
        }
    }
}
