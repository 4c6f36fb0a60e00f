/*
 * Contract for the service that creates missing shared parameters for imported instances, either
 * for linked occurrences or once per category.
 */
using Integration.Components;
using Integration.Concepts;
using Integration.Import;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ComponentLinking;

using System.Collections.Generic;

namespace AddIns.Revit.Import.Instances.ContextItem
{
    public interface ICreateSharedParametersService
    {
        void CreateSharedParametersFor(List<LinkedInstanceOccurrence> linkedInstances);

        /// <summary>
        /// Must be called before CreateSharedParametersFor, which uses both of these dependencies.
        /// </summary>
        void InjectDependencies(IInstancesManager<IRevitInstance> instanceManager,
            ICanCreateMissingSharedParameters iCanCreateMissingSharedParameters);

        void CreateSharedParametersIfNecessary(IEnumerable<IRevitInstance> revitInstances, IAttributeConfiguration configuration);
    }
}
