/*
 * Registers Ninject bindings for system and item import, so that loaders, link providers, matchers
 * and scope providers last for one selection-change scope. Ninject caches one instance per binding
 * for as long as Scenarios.SelectionChangeScope stays the same object. The planned occurrences
 * loader is served through three service types by one factory method. That method keeps its own
 * static cache, keyed by scope and current project, so the three services resolve to a shared
 * loader instead of one per binding.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Revit.Import.Instances.ContextItem;
using AddIns.Revit.Import.Instances.ContextSystem;
using Integration.Components;
using Integration.Components.Loading;
using Integration.Components.Loading.Planned;
using Integration.Components.Matching;
using Integration.Import.InitialState;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Components;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Domain;

using System;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using Ninject.Parameters;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Classes;
using Occurrence = Domain.Occurrence;
using ILinkedSystemsProvider = AddIns.Revit.Import.Instances.ContextSystem.ILinkedSystemsProvider;

using LegacyItemPropertyMapperFactory = Frontend.Infrastructure.LegacyItemPropertyMapperFactory;

namespace AddIns.Revit.Import.Instances
{
  public class ImportSystemsBindingModule : NinjectModule
  {
    /// <summary>
    /// Static cache shared across all kernels; the plain factory path returns it only while the
    /// selection scope and project it was built for are still current.
    /// </summary>
    private static PlannedOccurrencesLoader occurrenceLoader;

    /// <summary>
    /// The scope and project that the cached loader was built for are compared by reference, so a
    /// new scope or project object counts as a change even if it is equal.
    /// </summary>
    private static object occurrenceLoaderScope;

    private static object occurrenceLoaderProject;

    private static readonly Func<IContext, object> SelectionScope = x => Scenarios.SelectionChangeScope;

    public override void Load()
    {
      Bind<PlannedOccurrencesLoader>()
        .ToMethod(GetPlannedOccurrenceLoader)
        .InScope(SelectionScope);
      // Rebind drops any earlier bindings for the open generic loader interface, so closed
      // IPlannedOccurrencesLoader requests reach the factory below.
      Rebind(typeof(IPlannedOccurrencesLoader<>))
        .ToMethod(GetPlannedOccurrenceLoader)
        .InScope(SelectionScope);
      Bind<ICanLoadOccurrencesByFilter>()
        .ToMethod(GetPlannedOccurrenceLoader)
        .InScope(SelectionScope);

      Rebind<AddIns.Revit.Import.Instances.ContextSystem.ILinkedSystemsProvider>()
        .To(typeof(AddIns.Revit.Import.Instances.ContextSystem.LinkedSystemsProvider))
        .InScope(SelectionScope);
      Bind<InstanceLinksProviderOneWayFromModel>().ToSelf()
        .InScope(SelectionScope);
      Rebind<ILoadAndMatchInstancesWithRelatedItems>()
        .To(typeof(MatchedInstancesLoader))
        .InScope(SelectionScope);

      Bind<InstancesAndOccurrencesScopeInSystemProvider>().ToSelf()
        .InScope(SelectionScope);
      Bind<InstancesAndOccurrencesScopeInItemProvider>().ToSelf()
        .InScope(SelectionScope);
    }

    private static PlannedOccurrencesLoader GetPlannedOccurrenceLoader(IContext context)
    {
      var currtProjExplicitly = ProjectBase.CurrentInstance;

      var additionalAttrProvider = context.Parameters.FirstOrDefault(p => p.Name == "additionalOccurrenceAttributes");
      // When a request passes this parameter, a new loader is always built and stored as the
      // cache. Later plain requests in the same scope and project then get that loader, with its
      // additional attributes.
      if (additionalAttrProvider != null)
      {
        occurrenceLoaderScope = Scenarios.SelectionChangeScope;
        occurrenceLoaderProject = currtProjExplicitly;
        return  
          occurrenceLoader = new PlannedOccurrencesLoader(
            SystemComponentsScenario.OccurrenceConfig, 
            context.Kernel.Get<IModelNameFilter>(context.Parameters.ToArray()), 
            new SqlExecuter(ErrorHandling.UI), 
            LegacyItemPropertyMapperFactory.Instance.Get<Occurrence>(), 
            currtProjExplicitly)
          {
            // The parameter value is resolved against the request target and cast to attribute
            // definitions; a value of another type throws InvalidCastException.
            AdditionalAttributes = (IEnumerable<AttributeDefinition>)additionalAttrProvider.GetValue(context, context.Request.Target)
          };
      }
      // Without the parameter, the first loader built in the current scope and project is reused for
      // every later request there, whatever parameters those requests pass.
      if (!ReferenceEquals(occurrenceLoaderScope, Scenarios.SelectionChangeScope) ||
          !ReferenceEquals(occurrenceLoaderProject, currtProjExplicitly))
      {
        // Clearing the cache here forces the next statement to build a loader for the new scope or
        // project.
        occurrenceLoader = null;
        occurrenceLoaderScope = Scenarios.SelectionChangeScope;
        occurrenceLoaderProject = currtProjExplicitly;
      }
      // The name filter is resolved with the current request's parameters, but a cached loader
      // keeps the filter from the request that built it.
      return occurrenceLoader ?? (occurrenceLoader =
        new PlannedOccurrencesLoader(
          SystemComponentsScenario.OccurrenceConfig,
          context.Kernel.Get<IModelNameFilter>(context.Parameters.ToArray()),
          new SqlExecuter(ErrorHandling.UI),
          LegacyItemPropertyMapperFactory.Instance.Get<Occurrence>(),
          currtProjExplicitly));
    }
  }
}
