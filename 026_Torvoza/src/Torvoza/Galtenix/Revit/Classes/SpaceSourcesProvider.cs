/*
 * Adapts a GetSourcesFromLinkedModel delegate into a provider that returns, per key, a factory
 * creating the space source on demand. Element lookup and mapping are deferred until each factory
 * is called.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.ORM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class SpaceSourcesProvider<TSource> : ISpaceSourcesProvider where TSource: SpatialElement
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
            // duplicateRoomsCount is handed through by ref for the delegate to update;
            // ToDictionary throws ArgumentException if the delegate yields the same key twice.
            return getSources(doc, keyAttribute, ref duplicateRoomsCount, onlyPrimaryOption).ToDictionary(
                kvp => kvp.Key,
                kvp => (Func<ISpaceSource>)(() =>
                {
                    // Each call fetches the element anew; it returns null when the element is gone
                    // or is not a TSource, and mapSources is skipped then.
                    var source = doc.GetElement(kvp.Value) as TSource;
                    if (source == null)
                        return null;

                    return mapSources(source);
                }));
        }
    }
}
