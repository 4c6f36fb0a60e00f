/*
 * Provides space sources from a document, keyed by strings. Each source is built only when its
 * Func is invoked, while the delegate returns element ids by key instead. Both report a duplicate
 * rooms count through the ref argument and take a primary-option-only flag.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes
{
    public delegate Dictionary<string, ElementId> GetSourcesFromLinkedModel(Document doc, IExternalAttributeDefinition keyAttribute, ref int duplicateRoomsCount, bool onlyPrimaryOption);

    public interface ISpaceSourcesProvider
    {
        Dictionary<string, Func<ISpaceSource>> GetSpaceSources(Document doc, IExternalAttributeDefinition keyAttribute, ref int duplicateRoomsCount, bool onlyPrimaryOption);
    }
}
