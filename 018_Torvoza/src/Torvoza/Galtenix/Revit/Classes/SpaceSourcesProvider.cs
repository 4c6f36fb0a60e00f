/*
 * Wraps a delegate that finds rooms or spaces, together with a mapping function, into a provider
 * of lazily built space sources. The delegate's results keep their keys. Each value becomes a
 * function that resolves the element only when it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class SpaceSourcesProvider<TSource> : ISpaceSourcesProvider where TSource : SpatialElement
    {
        private readonly GetSourcesFromLinkedModel getSources;
        private readonly Func<TSource, ISpaceSource> mapSources;

        public SpaceSourcesProvider(GetSourcesFromLinkedModel getSources, Func<TSource, ISpaceSource> mapSources)
        {
            this.getSources = getSources;
            this.mapSources = mapSources;
        }

        public Dictionary<string, Func<ISpaceSource>> GetSpaceSources(Document doc, IExternalAttributeDefinition keyAttribute, ref int duplicateRoomsCount, bool onlyPrimaryOption)
        {
            return getSources(doc, keyAttribute, ref duplicateRoomsCount, onlyPrimaryOption)
                .ToDictionary(kvp => kvp.Key,
                    kvp => (Func<ISpaceSource>) (() =>
                    {
                        // Returns null when the id no longer resolves to a TSource in doc, so
                        // callers must check the result.
                        var roomOrSpace = doc.GetElement(kvp.Value) as TSource;
                        if (roomOrSpace == null)
                            return null;
                        return mapSources(roomOrSpace);
                    }));

        }
    }
}
