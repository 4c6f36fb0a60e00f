/*
 * Enriches sequences of instance links with extra info from an IInstanceInfoLoader, either
 * returning the loader's output directly or zipping it back onto the source elements.
 */
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Matching
{
    public static class InstanceLinkExtensionMethod
    {
        public static IEnumerable<TOut> ExtendWith<TIn, TTempOut, TOut>(
            this IEnumerable<TIn> source, 
            IInstanceInfoLoader<TTempOut> loader,
            System.Func<TIn, TTempOut, TOut> zipFunc)
            where TIn : IInstanceLink
            where TTempOut : IInstanceLink
            where TOut : IInstanceLink
        {
            // The source is materialised once, so it is not enumerated twice when it is both
            // handed to the loader and zipped.
            var instanceLinks = source as IList<TIn> ?? source.ToList();

            // Zip pairs elements by position and stops at the shorter sequence, so results only
            // line up if the loader returns them in source order.
            return instanceLinks
                .Zip(loader.ExtendWithExtraInfo(instanceLinks.Cast<IInstanceLink>()), zipFunc);
        }

        public static IEnumerable<TOut> ExtendWith<TOut>(this IEnumerable<IInstanceLink> linkedInstances, IInstanceInfoLoader<TOut> loader)
            where TOut : IInstanceLink
        {
            return loader.ExtendWithExtraInfo(linkedInstances);
        }
    }
}
