/*
 * Groups the model systems that share one base. That base is an in-model component or, when there
 * is none, a chosen classification or planned base component; choosing one of these two clears the
 * other. AddSystem links each system back to the group. It also raises the component's flags so
 * that the component can be imported whenever an added system can, and is wanted by default
 * whenever an added system is.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure.Syntax;
using Integration.Import;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport {
    // The enclosing AddIns holds 027's planned occurrence types of the same names.
    using IAmPlannedOccurrence = Integration.Import.IAmPlannedOccurrence;
    using PlannedOccurrence = Integration.Import.PlannedOccurrence;

  public class InModelSystemsAggregate {
    private readonly IList<InModelSystemDM> systems = new List<InModelSystemDM>();


    public InModelSystemsAggregate(InModelComponentDM baseCmpMaybe) {
      BaseCmpMaybe = baseCmpMaybe;
    }

    /// <summary>
    /// Used when no component exists. The systems then become importable only after
    /// SetClassification or SetBaseComponent.
    /// </summary>
    public InModelSystemsAggregate() {
      BaseCmpMaybe = Maybe<InModelComponentDM>.Nothing;
      ClassificationMaybe = Maybe<ClassificationEntry>.Nothing;
    }


    public Maybe<InModelComponentDM> BaseCmpMaybe { get; }
    public Maybe<IAmPlannedOccurrence> BaseCmpPlannedMaybe { get; private set; }
    public Maybe<ClassificationEntry> ClassificationMaybe { get; private set; }
    public IEnumerable<InModelSystemDM> Systems { get { return systems; } }
  
    public InModelSystemsAggregate AddSystem(InModelSystemDM system) {
      // BelongsTo has to run before CanBeImported below, because that getter reads the parent
      // group.
      systems.Add(system.BelongsTo(this));

      if (system.CanBeImported) {
        BaseCmpMaybe
          .If(x => !x.CanBeImported)
          .DoMaybe(x => x.SetCanBeImported(true));
      }

      if (system.ToBeImportedByDefault) {
        BaseCmpMaybe
          .If(x => !x.ToBeImportedByDefault)
          .DoMaybe(x => x.SetToBeImportedByDefault(true));
      }
      return this;
    }

    public InModelSystemsAggregate SetClassification(ClassificationEntry classification) {
      ClassificationMaybe = classification;
      BaseCmpPlannedMaybe = Maybe<IAmPlannedOccurrence>.Nothing;
      return this;
    }

    public InModelSystemsAggregate SetBaseComponent(Occurrence occurrence) {
      // Copies the chosen occurrence into a planned occurrence, converting its id to text. A null
      // room becomes the not-in-room statement instead of a planned room.
      BaseCmpPlannedMaybe = new PlannedOccurrence {
        Id = System.Convert.ToString(occurrence.Id),
        Description = occurrence.ClassificationNumber,
        Quantity = occurrence.Quantity,
        InRoom = occurrence.Room == null ? new Either<IAmPlannedRoom, NotInPlannedRoom>(NotInPlannedRoom.Statement) : new PlannedRoom {
          Id = System.Convert.ToString(occurrence.Room.Id),
          Description = occurrence.Room.Description
        }
      }.AThingOrNothing<IAmPlannedOccurrence>();
      ClassificationMaybe = Maybe<ClassificationEntry>.Nothing;
      return this;
    }
  }
}
