/*
 * Wraps Revit MEP systems and family instances as the import's in-model systems and components.
 * Each constructor reads the element's id, unique id, label and discipline once and stores them,
 * and a system also keeps an optional base equipment component. The B, S and C prefixes in
 * ToString tell base components, systems and components apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Torvoza.Galtenix.Revit.Classes;
using Integration.Components.Concepts;
using Infrastructure.Extensions;
using Infrastructure.Syntax;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
  /// <summary>
  /// Stands for a system's base equipment; because it takes a FamilyInstance, the cast in the base
  /// constructor always succeeds, so its discipline comes from the instance's MEPModel.
  /// </summary>
  public class BaseComponentInModel : ComponentInModel
  {
    public BaseComponentInModel(FamilyInstance instance) : base(instance)
    {
    }

    public override string ToString()
    {
      return string.Format("B: {0} ({1})", Description, Id);
    }
  }

  public class SystemInModel : IAmInModelSystem
  {
    private IList<IAmInModelComponent> components;

    public SystemInModel(MEPSystem system)
    {
      Id = system.Id.IntegerValue;
      Revit = system;
      UniqueId = system.UniqueId;
      Description = new RevitSystem(system).Label;
      BaseComponent = Maybe.AThingOrNull(system.BaseEquipment)
        .Take(x => (IAmInModelComponent)new BaseComponentInModel(x));
      // A system type of Unknown is filtered out, so callers see an absent discipline rather than
      // the Unknown member.
      Discipline = Maybe.AThing(system.GetSystemType())
        .If(x => x != Integration.Components.Concepts.Discipline.Unknown);
    }

    public int Id { get; private set; }
    public string UniqueId { get; private set; }
    public string Description { get; private set; }
    public MEPSystem Revit { get; private set; }
    public IAmMaybe<Discipline> Discipline { get; private set; }
    public IAmMaybe<IAmInModelComponent> BaseComponent { get; private set; }
    /// <summary>
    /// Before the first set, the getter gives an empty sequence; the setter copies the value into a
    /// list, so later changes to the caller's source are not seen, and null is stored as an empty
    /// list.
    /// </summary>
    public IEnumerable<IAmInModelComponent> Components
    {
      get
      {
        return components ?? Enumerable.Empty<IAmInModelComponent>();
      }
      set
      {
        components = (value ?? Enumerable.Empty<IAmInModelComponent>()).ToList();
      }
    }

    public override string ToString()
    {
      return string.Format("S: {0} ({1})", Description, Id);
    }
  }

  public class ComponentInModel : IAmInModelComponent
  {
    public ComponentInModel(Element instance)
    {
      Id = instance.Id.IntegerValue;
      UniqueId = instance.UniqueId;
      Revit = instance;
      Description = new RevitInstance(instance).Label;
      Predicate<MEPModel> electricalIndicator = 
        mepModel => mepModel is ElectricalEquipment ||
                    mepModel is LightingDevice ||
                    mepModel is LightingFixture;
      Predicate<MEPModel> mechanicalIndicator =
        mepModel => mepModel is MechanicalEquipment ||
                    mepModel is MechanicalFitting;
      Predicate<MEPModel> unknownIndicator =
        mepModel => false;
      var disciplineIndicators = new Dictionary<Discipline, Predicate<MEPModel>>
      {
        { Integration.Components.Concepts.Discipline.Electrical, electricalIndicator }, 
        { Integration.Components.Concepts.Discipline.Mechanical, mechanicalIndicator }, 
        { Integration.Components.Concepts.Discipline.Unknown, unknownIndicator }
      };
      // A component that is not a FamilyInstance, or has no MEPModel, gets no discipline.
      // Otherwise a key whose predicate accepts the model is taken: a LightingFixture model
      // matches only Electrical, a MechanicalFitting matches only Mechanical, and any other model
      // type matches nothing, so DefaultIfEmpty yields Nothing. The Unknown predicate never
      // matches, so Unknown is never the result.
      Discipline = Maybe.AThingOrNull((instance as FamilyInstance)?.MEPModel)
        .TakeMaybe(mepModel =>
          disciplineIndicators.Keys
            .Where(discipline => disciplineIndicators[discipline](mepModel))
            .Select(discipline => Maybe.AThing(discipline))
            .DefaultIfEmpty(Maybe<Discipline>.Nothing)
            .First());
    }
    
    public int Id { get; protected set; }

    public string UniqueId { get; protected set; }
    
    public string Description { get; protected set; }

    public Element Revit { get; protected set; }

    public IAmMaybe<Discipline> Discipline { get; protected set; }

    public override string ToString()
    {
      return string.Format("C: {0} ({1})", Description, Id);
    }
  }
}
