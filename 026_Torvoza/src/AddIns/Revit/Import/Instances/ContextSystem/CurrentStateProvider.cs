/*
 * Builds the current import state for a set of modelled system groups. The groups' system unique
 * ids, their planned base components and the categories selected in the document's preferences
 * define a scope. Instances are loaded and matched within that scope, then a hierarchy builder
 * made once in the constructor merges the groups with those matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Loading.Modelled;
using Integration.Components.Matching;
using Integration.Import;
using Integration.Import.InitialState;
using Integration.Import.Services;
using Torvoza.Galtenix.Revit.Classes;
using AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseCategories;
using Infrastructure.Extensions;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
  // The enclosing AddIns holds 027's planned occurrence type of the same name.
  using IAmPlannedOccurrence = Integration.Import.IAmPlannedOccurrence;

  /// <summary>
  /// One input group: the modelled systems that share a base component, plus an optional planned
  /// base component, modelled base component and classification entry.
  /// </summary>
  public class ModelledSystemGroupWithBaseComponentWithClassification
  {
    public Maybe<IAmPlannedOccurrence> PlannedBaseComponent { get; set; }
    public Maybe<IAmInModelComponent> ModelledBaseComponent { get; set; }
    public Maybe<Domain.ClassificationEntry> ClassificationEntry { get; set; }
    public List<IAmInModelSystem> ModelledSystems { get; set; }
  }

  public class CurrentStateProvider
  {
    private readonly InstancesAndOccurrencesScopeInSystemProvider scopeFactory;
    private readonly ILoadAndMatchInstancesWithRelatedItems matcher;
    private readonly IRevitCommandData data;
    private readonly MatchedHierarchyBuilder hierarchyBuilder;

    public CurrentStateProvider(
      InstancesAndOccurrencesScopeInSystemProvider scopeFactory, 
      ILoadAndMatchInstancesWithRelatedItems matcher,
      OccurrencesManager occurrenceManager, 
      PlannedSystemsManager plannedSystemManager, 
      ILinkedSystemsProvider systemLinksProvider, 
      IRevitCommandData data,
      IModelledInstancesLoader<IModelledInstanceContainer> modelledInstancesLoader)
    {
      this.scopeFactory = scopeFactory;
      this.matcher = matcher;
      this.data = data;
      hierarchyBuilder = new MatchedHierarchyBuilder(occurrenceManager, plannedSystemManager, systemLinksProvider, modelledInstancesLoader);
    }

    /// <summary>
    /// Each result pairs an optional base component to import with its systems, each system paired
    /// with its components.
    /// </summary>
    public 
      IEnumerable<Tuple<Maybe<ComponentToImport>,List<Tuple<SystemToImport,List<ComponentToImport>>>>>
        GetCurrentState(IEnumerable<ModelledSystemGroupWithBaseComponentWithClassification> baseEqmnt)
    {
      // The input is enumerated three times below, so it is turned into a list first.
      baseEqmnt = baseEqmnt.AsList();
      var reader = new SystemCategoriesReader(data.Document, new PreferenceProvider());
      var categories = reader.SelectedCategories.ToList();
      // Groups without a planned base component add nothing to the second argument; a group whose
      // ModelledSystems is null makes SelectMany throw.
      var scope = scopeFactory.DefineScopeBy(
        baseEqmnt.SelectMany(x => (IEnumerable<IAmInModelSystem>)x.ModelledSystems).Select(s => s.UniqueId),
        baseEqmnt.Where(x => x.PlannedBaseComponent.HasValue).Select(x => x.PlannedBaseComponent.Value),
        categories);
      // If the loader's result is lazy, ToList keeps the load from running again while the merge
      // reads it.
      var instanceMatches = matcher.LoadAndMatchInScope(scope).ToList();
      var currentState =
        hierarchyBuilder.MergeToFlatInstanceMatch(baseEqmnt, instanceMatches);
      return currentState;
    }
  }
}
