/*
 * Pairs a database occurrence with the model instances to unlink from it; ModelInstances never
 * returns null, and a null value is stored as an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Torvoza.Galtenix.Revit.Classes;


namespace Torvoza.Galtenix.Revit.ComponentLinking.Dialog
{
    public class LinkedOccurrenceContainer
    {
        public Occurrence DbOccurrence { get; set; }

        private IList<RevitInstance> modelInstances;
        public IEnumerable<RevitInstance> ModelInstances
        {
            get { return modelInstances ?? Enumerable.Empty<RevitInstance>(); }
            set { modelInstances = (value ?? Enumerable.Empty<RevitInstance>()).ToList(); }
        }
    }
}
