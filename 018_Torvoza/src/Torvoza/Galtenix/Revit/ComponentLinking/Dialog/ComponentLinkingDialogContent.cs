/*
 * Holds what a component-linking dialog shows: a database article, the model instances as id/label
 * pairs, and an optional occurrence whose presence alone makes IsLinked true.
 */
using Domain;
using Domain.Services;
using Infrastructure.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Dialog
{
    public class ComponentLinkingDialogContent
    {
        private struct ModelInstance
        {
            public string UniqueId { get; set; }

            public string Label { get; set; }
        }

        private IList<ModelInstance> modelInstances;

        public Article DbArticle { get; set; }

        public IEnumerable<Tuple<string, string>> InModelInstances
        {
            // Returns an empty sequence until the setter has run, and each read builds fresh
            // tuples with Item1 as unique id and Item2 as label.
            get => (modelInstances ?? Enumerable.Empty<ModelInstance>()).Select(x => Tuple.Create(x.UniqueId, x.Label));
            // ToList copies the pairs at once, so later changes to the source are not seen; a null
            // value throws.
            set => modelInstances = value.Select(x => new ModelInstance {
                UniqueId = x.Item1,
                Label = x.Item2
            }).ToList();
        }

        public bool IsLinked => DbOccurrence.HasValue;

        public Maybe<Occurrence> DbOccurrence { get; set; }
    }
}
