/*
 * Gathers space sources from a document keyed by the value of a key attribute. Duplicates are
 * counted through the ref parameter, and a flag can limit results to the primary design option.
 */
using Autodesk.Revit.DB;
using Integration.Concepts;
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.Classes
{
    public delegate Dictionary<string, ElementId> GetSourcesFromLinkedModel(Document doc, IExternalAttributeDefinition keyAttribute,
        ref int duplicateRoomsCount, bool onlyPrimaryOption);

    public interface ISpaceSourcesProvider
    {
        /// <summary>
        /// Each source is a factory, so a space source is only built when its entry is invoked.
        /// </summary>
        Dictionary<string, Func<ISpaceSource>> GetSpaceSources(Document doc, IExternalAttributeDefinition keyAttribute,
            ref int duplicateRoomsCount, bool onlyPrimaryOption);
    }
}
