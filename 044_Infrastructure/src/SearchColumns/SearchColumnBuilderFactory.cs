/*
 * Resolves a search attribute builder for an item type. It asks the type discoverer for the single
 * implementation of the closed ISearchAttributeBuilder<T> and gets that type from the container.
 * When nothing is found, or the object obtained is not an ISearchAttributeBuilder, it takes the
 * fallback builder from the container and retargets it to the requested type.
 */
using System;
using Infrastructure.Framework.Execution;
using Infrastructure.TypeDiscovery;

namespace Infrastructure.SearchColumns
{
    public class SearchColumnBuilderFactory : ISearchColumnBuilderFactory
    {
        private readonly IContainerGet container;
        private readonly ITypeDiscoverer typeDiscoverer;


        public SearchColumnBuilderFactory(IContainerGet container, ITypeDiscoverer typeDiscoverer)
        {
            this.container = container;
            this.typeDiscoverer = typeDiscoverer;
        }

        public ISearchAttributeBuilder Get(Type type)
        {
            ISearchAttributeBuilder builder = null;

            // For an item type Order this builds ISearchAttributeBuilder<Order>, the interface
            // whose implementation is looked up.
            var searchColumnBuilderType = typeof(ISearchAttributeBuilder<>).MakeGenericType(type);

            var discoveredTransformationType = typeDiscoverer.FindSingle(searchColumnBuilderType);
            if (discoveredTransformationType != null)
                builder = container.Get(discoveredTransformationType, true) as ISearchAttributeBuilder;
            
            return builder ?? CreateDefaultSearchColumnBuilder(type);
        }

        private ISearchAttributeBuilder CreateDefaultSearchColumnBuilder(Type forType)
        {
            var builder = container.Get<SearchAttributeBuilderDefault>();
            builder.SetForType(forType);
            return builder;
        }

    }
}
