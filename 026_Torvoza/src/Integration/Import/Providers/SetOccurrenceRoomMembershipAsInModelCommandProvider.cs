/*
 * Decides, for one component being imported, whether the planned occurrence its instances are
 * linked to must be put into the planned room that the modelled instances sit in. Convert reduces
 * the component's links to a CurrentState holding the single distinct planned occurrence, if any,
 * and the modelled instances, which must share one modelled room/space pair. CompareRoomAndSpace
 * turns that pair into the planned room linked to it, a failure when room and space link to
 * different planned rooms, or a no-need marker. The private AppliesTo compares that room with the
 * occurrence's room and yields a SetOccurrenceRoomMembershipAsInModel request, a failure or
 * Nothing, and the public AppliesTo maps Convert's failures and no-need results onto the same
 * Maybe shape.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Import.InitialState;
using Languages;

namespace Integration.Import.Providers
{
  /// <summary>
  /// Outcomes travel as Either and Maybe values built from private marker types; only Convert and
  /// GetInstancesInRoomOrInSpace throw, for link data that maps to several occurrence/room pairs or
  /// for an empty instance list.
  /// </summary>
  public class SetOccurrenceRoomMembershipAsInModelCommandProvider : IRequestProviderSingle<ComponentToImport>
  {
    /// <summary>
    /// When false, an occurrence that already sits in another planned room produces a failure
    /// instead of a move request; the constructor defaults it to false.
    /// </summary>
    private readonly bool isMovingToAnotherRoomEnabled;
    public SetOccurrenceRoomMembershipAsInModelCommandProvider(bool isMovingToAnotherRoomEnabled = false)
    {
      this.isMovingToAnotherRoomEnabled = isMovingToAnotherRoomEnabled;
    }

    /// <summary>
    /// Nothing means no request, an error Either carries a failure for inconsistent links, and a
    /// CurrentState is handed to the private overload for the real decision.
    /// </summary>
    public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(ComponentToImport component, ICommandGenerationContext context)
    {
      return Convert(component.Instances).Match(
        commonRoomOrSpace => AppliesTo(commonRoomOrSpace, context),
        noCommonRoomOrSpace => noCommonRoomOrSpace.Match(
          failure => (Maybe<Either<ICommandRequest, ICommandRequestFailure>>)Either.Error<ICommandRequest, ICommandRequestFailure>(failure),
          noNeed => Nothing
          )
        );
    }                  


    /// <summary>
    /// Example: the instances' room links to planned room P5 and the occurrence is in P7, so the
    /// ids differ and the result is a move request to P5 if moving is enabled, else a failure; if
    /// the occurrence is already in P5 the result is Nothing.
    /// </summary>
    private Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(CurrentState component, ICommandGenerationContext context)
    {
      var commonRoomMaybe = CompareRoomAndSpace(component.Modelled);
      // The combiner runs only when both the common planned room and the occurrence's planned room
      // exist; a missing one falls to the Match below as its error side.
      return commonRoomMaybe.SelectMany(
            commonRoom => component.Planned
            .SelectEither(intent => intent.InRoom),
            (commonRoom, occurrenceRoom) =>
                {
                  // Rooms are compared by Id only, so two room objects with equal ids count as the
                  // same room.
                  if (commonRoom.Id != occurrenceRoom.Id)
                  {
                    return (Maybe<Either<ICommandRequest, ICommandRequestFailure>>)(isMovingToAnotherRoomEnabled 
                      ? new Either<ICommandRequest, ICommandRequestFailure>(new SetOccurrenceRoomMembershipAsInModel()
                        {
                          ModelledComponentIds = component.Modelled.Content.Select(x => x.Id.ToString()),
                          OccurrenceId = component.Planned.Value.Id,
                          RoomId = commonRoomMaybe.Value.Id,
                          Description = string.Format(Language.GetLang("LANG_SET_TO_BE_IN_GALTENIX"), 
                            Language.GetLang("LANG_THE_NEW_OCCURRENCE"), commonRoomMaybe.Value.Description)
                        }) 
                      : new Either<ICommandRequest, ICommandRequestFailure>(new CommandRequestFailure()
                        {
                          ErrorDescription = Language.GetLang("LANG_INSTANCES_IN_A_DIFFERENT_ROOM_THAN_OCCURRENCE"),
                          DomainObjectDescription = component.Modelled.Content.Select(x => x.Description).Aggregate((sum, next) => sum + ", " + next)
                        }));
                  }
                  // The occurrence already sits in the room the model implies, so no request is
                  // produced.
                  return Nothing;
                })
        .Match(
          result => result,
          plannedAndModelledRoomMismatch => plannedAndModelledRoomMismatch.Match(
            failureOrNoNeed => failureOrNoNeed.Match(
              failure => (Maybe<Either<ICommandRequest, ICommandRequestFailure>>)new Either<ICommandRequest, ICommandRequestFailure>(failure),
              noNeed => Nothing),
            noRoomInDb => noRoomInDb.Match(
              noOccurrence =>
              {
                // The error came from the occurrence side: with no occurrence at all, a request is
                // made only if the context says one will be created for these modelled ids, and
                // OccurrenceId stays Nothing; an occurrence with no planned room always gets a
                // request to set it into the common room.
                if (!context.OccurrenceWillBeCreatedInDb(component.Modelled.Content.Select(x => x.Id.ToString())))
                  return Nothing;
                // commonRoomMaybe.Value is read only in branches where CompareRoomAndSpace
                // produced a room, because the mismatch here comes from the occurrence side.
                return (Maybe<Either<ICommandRequest, ICommandRequestFailure>>)
                    new Either<ICommandRequest, ICommandRequestFailure>(new SetOccurrenceRoomMembershipAsInModel()
                      {
                        ModelledComponentIds = component.Modelled.Content.Select(x => x.Id.ToString()),
                        OccurrenceId = Maybe<PlannedOccurrenceId>.Nothing,
                        RoomId = commonRoomMaybe.Value.Id,
                        Description = string.Format(Language.GetLang("LANG_SET_TO_BE_IN_GALTENIX"), Language.GetLang("LANG_THE_NEW_OCCURRENCE"), 
                          commonRoomMaybe.Value.Description)
                      });
              },
              notInRoom => (Maybe<Either<ICommandRequest, ICommandRequestFailure>>)
                    new Either<ICommandRequest, ICommandRequestFailure>(new SetOccurrenceRoomMembershipAsInModel()
                      {
                        ModelledComponentIds = component.Modelled.Content.Select(x => x.Id.ToString()),
                        OccurrenceId = component.Planned.Value.Id,
                        RoomId = commonRoomMaybe.Value.Id,
                        Description = string.Format(Language.GetLang("LANG_SET_TO_BE_IN_GALTENIX"), 
                            string.Format(Language.GetLang("LANG_THE_EXISTING_OCCURRENCE"), component.Planned.Value.Description), 
                            string.Format(Language.GetLang("LANG_THE_EXISTING_ROOM"), commonRoomMaybe.Value.Description))
                      })
              )
            )
          );
    }        

    /// <summary>
    /// Example: room R1 links to P5 and space S2 links to P5, giving P5; if S2 links to P6 instead,
    /// a failure names both rooms, the space and both links; if only one of them is linked, that
    /// link wins; if neither is linked, or the instances are in neither, no import is needed.
    /// </summary>
    private Either<IAmPlannedRoom, Either<ICommandRequestFailure, NoNeedToImport>> CompareRoomAndSpace
      <TRoomContent>(IAmInModelledRoomOrSpace<TRoomContent> instance) where TRoomContent : IEnumerable<IAmModelledInstance>
    {
      // Request wraps a found planned room as the success side of the result.
      Func<IAmPlannedRoom, Either<IAmPlannedRoom, Either<ICommandRequestFailure, NoNeedToImport>>> Request = roomToBeSet => new Either<IAmPlannedRoom, Either<ICommandRequestFailure, NoNeedToImport>>(roomToBeSet);
      // The failure's object description joins all instance descriptions with ", "; Aggregate has
      // no seed, so it relies on the content holding at least one instance, which
      // GetInstancesInRoomOrInSpace ensures.
      Func<string, Either<ICommandRequestFailure, NoNeedToImport>> RequestFailure = (errMsg) => new Either<ICommandRequestFailure, NoNeedToImport>(new CommandRequestFailure()
      {
        DomainObjectDescription = instance.Content.Select(inst => inst.Description).Aggregate((res, next) => res + ", " + next),
        ErrorDescription = errMsg
      });      
      Func<Either<ICommandRequestFailure,NoNeedToImport>> RequestNotNeeded = () => new Either<ICommandRequestFailure, NoNeedToImport>(NoNeedToImport.Statement);

      // This branch covers instances that are in both a modelled room and a modelled space; the
      // later Match handles the case where one of them is missing.
      return instance.InRoom.SelectMany( 
        inRoom => instance.InSpace,
        (inRoom,inSpace) => 
          inRoom.LinkedPlannedRoom.SelectMany(
              inRoomLink => inSpace.LinkedPlannedRoom,
          (inRoomLink,inSpaceLink) =>
              inRoomLink.Id == inSpaceLink.Id 
                ? Request(inRoomLink)
                : RequestFailure(string.Format(Language.GetLang("LANG_THE_ROOM_IS_LINKED_TO_THE_ROOM_BUT_SPACE"), inRoom.Description, 
                      inRoomLink.Description, inSpace.Description, inSpaceLink.Description))
          )
            .Match(
              bothRoomAndSpaceAreLinked => bothRoomAndSpaceAreLinked,
              bothInRoomAndSpace => bothInRoomAndSpace.Match(
                roomIsNotLinked => inSpace.LinkedPlannedRoom.Match(
                    spaceLink => Request(spaceLink),
                    spaceIsNotLinked => RequestNotNeeded())
                    ,
                spaceIsNotLinked => inRoom.LinkedPlannedRoom.Match(
                    roomLink => Request(roomLink),
                    roomIsNotLinked => RequestNotNeeded())
              )
        ))
        .Match(
          bothInRoomAndSpaceResult => bothInRoomAndSpaceResult,
          notInRoomOrNotInSpace => notInRoomOrNotInSpace.Match(
            notInRoom => instance.InSpace
              .SelectEither(x => x.LinkedPlannedRoom)
              .Match(
                spaceLink => Request(spaceLink),
                eitherNotInSpaceOrSpaceIsNotLinked => (Either<IAmPlannedRoom, Either<ICommandRequestFailure, NoNeedToImport>>)eitherNotInSpaceOrSpaceIsNotLinked.Match(
                  notInSpace => RequestNotNeeded(),
                  spaceIsNotLinked => RequestNotNeeded())),
            notInSpace => instance.InRoom
              .SelectEither(x => x.LinkedPlannedRoom)
              .Match(
                roomLink => Request(roomLink),
                eitherNotInRoomOrRoomNotLinked => (Either<IAmPlannedRoom, Either<ICommandRequestFailure, NoNeedToImport>>)eitherNotInRoomOrRoomNotLinked.Match(
                  notInRoom => RequestNotNeeded(),
                  roomIsNotLinked => RequestNotNeeded()))
          )
        );
    }
    /// <summary>
    /// Returns the CurrentState, a failure when the modelled instances span several room/space
    /// pairs, or no-need when no link carries a modelled instance.
    /// </summary>
    private static Either<CurrentState,Either<ICommandRequestFailure,NoNeedToImport>> Convert
      (IEnumerable<LinkedInstanceOccurrence> links)
    {
      // Links without an occurrence are dropped and the rest are reduced to distinct
      // occurrence-id/room-id pairs, so two links to occurrence O1 in P5 count once, while O1 in
      // P5 and O1 in P6 count twice.
      var distinctOccurrences = links
        .Select(x => new { Occurrence = (IPlannedOccurrence)x.Planned.Occurrence, PlannedRoom = (IPlannedRoom)x.Planned.Room.Planned })
        .Where(x => !x.Occurrence.IsEmpty())
        .DistinctByOrEmpty(x => new { OccurrenceId = x.Occurrence.Id, RoomId = x.PlannedRoom.Id })
        .ToList();          
      Maybe<IAmPlannedOccurrence> occurrence;
      // Exactly one pair becomes the planned occurrence, with NotInPlannedRoom when its planned
      // room is empty.
      if (distinctOccurrences.Count == 1)
      {
        occurrence = distinctOccurrences
          .Select(o => Maybe.AThing<IAmPlannedOccurrence>(new PlannedOccurrence()
          {
            Id = o.Occurrence.Id,
            Description = o.Occurrence.Description,
            Quantity = o.Occurrence.Quantity,
            InRoom = o.PlannedRoom.IsEmpty()
              ? new Either<IAmPlannedRoom, NotInPlannedRoom>(NotInPlannedRoom.Statement)
              : new PlannedRoom()
              {
                Id = o.PlannedRoom.Id,
                Description = o.PlannedRoom.Description
              }
          }))
          .First();                  
      } else 
      {       
        // Two or more pairs mean the instances point at different occurrences or rooms, which is
        // raised as an exception listing each pair rather than returned as a failure.
        if (distinctOccurrences.Any())
          throw new ApplicationException(string.Format(Language.GetLang("LANG_THE_GROUP_OF_INSTANCES_ALWAYS_MATCH_TO_THE_SAME_OCCURRENCE"),
            distinctOccurrences.Select(o => string.Format(Language.GetLang("LANG_IN_ROOM"), 
              o.Occurrence.Id, o.Occurrence.Description, o.PlannedRoom.Description)).Aggregate((sum, next) => sum + ", " + next)));
        // Zero pairs leave the occurrence as Nothing, later stored as NoPlannedOccurrence.
        occurrence = Maybe<IAmPlannedOccurrence>.Nothing;
      }

      // Each link with a modelled instance is rebuilt with its modelled room and space, and for
      // each of those the planned room linked to it or a not-linked marker.
      var modelled = links                    
                    .Where(x => !x.Modelled.Instance.IsEmpty())
                    .Select(x => new ModelledInstance() 
                    {
                      Id = x.Modelled.Instance.Id,
                      Description = x.Modelled.Instance.Description,
                      InRoom = x.Modelled.Room.Modelled.IsEmpty()
                        ? new Either<IAmModelledRoomMaybeLinked, NotInModelledRoom>(NotInModelledRoom.Statement)
                        : new ModelledRoom()
                        {
                          Id = x.Modelled.Room.Modelled.Id,
                          Description = x.Modelled.Room.Modelled.Description,
                          LinkedPlannedRoom = x.Modelled.Room.Planned.IsEmpty()
                            ? new Either<IAmPlannedRoom, RoomNotLinked>(RoomNotLinked.Statement)
                            : new PlannedRoom()
                            {
                              Id = x.Modelled.Room.Planned.Id,
                              Description = x.Modelled.Room.Planned.Description                              
                            }
                        },
                      InSpace = x.Modelled.Space.Modelled.IsEmpty()
                        ? new Either<IAmModelledSpaceMaybeLinked, NotInModelledSpace>(NotInModelledSpace.Statement)
                        : new ModelledSpace()
                          {
                            Id = x.Modelled.Space.Modelled.Id,
                            Description = x.Modelled.Space.Modelled.Description,
                            LinkedPlannedRoom = x.Modelled.Space.Planned.IsEmpty()
                              ? new Either<IAmPlannedRoom, SpaceNotLinked>(SpaceNotLinked.Statement)
                              : new PlannedRoom()
                              {
                                Id = x.Modelled.Space.Planned.Id,
                                Description = (string)x.Modelled.Space.Planned.Id
                              }
                          }
                    }).ToList();
      // No modelled instance means nothing to compare, so the import step is skipped rather than
      // failed.
      if (!modelled.Any())
        return new Either<CurrentState, Either<ICommandRequestFailure,NoNeedToImport>>
          (NoNeedToImport.Statement);
      // The grouping check runs only after the empty case is excluded, because
      // GetInstancesInRoomOrInSpace throws on an empty list.
      return GetInstancesInRoomOrInSpace(modelled)
        .Match(
          validInput => new Either<CurrentState, Either<ICommandRequestFailure, NoNeedToImport>>(
              new CurrentState()
              {
                Modelled = validInput,
                Planned = occurrence.HasValue 
                  ? new Either<IAmPlannedOccurrence, NoPlannedOccurrence>(occurrence.Value) 
                  : new Either<IAmPlannedOccurrence, NoPlannedOccurrence>(NoPlannedOccurrence.Statement)
              }),
          error => new Either<CurrentState, Either<ICommandRequestFailure, NoNeedToImport>>
          (new Either<ICommandRequestFailure, NoNeedToImport>(error))
          );
    }

    /// <summary>
    /// Succeeds only when all instances share the same InRoom and InSpace values, returning that
    /// pair with the instances as content; otherwise returns a failure naming every instance and
    /// the rooms and spaces involved.
    /// </summary>
    private static Either<IAmInModelledRoomOrSpace<IEnumerable<IAmModelledInstance>>, ICommandRequestFailure> GetInstancesInRoomOrInSpace
      (IEnumerable<IAmModelledInstance> instances)
    {
      instances = instances.EnumeratedAndVerified("instances");
      if (!instances.Any())
        throw new ArgumentException("This method should always be called with at least one instance", "instances");
      // The anonymous key compares InRoom and InSpace by their own equality, so instances group
      // together only when both values are equal.
      var grouped = instances.GroupBy(x => new { InRoom = x.InRoom, InSpace = x.InSpace }).ToList();
      // One group means one common room/space pair, which is what CompareRoomAndSpace expects.
      if (grouped.Count == 1)
      {
        return grouped
          .Select(g => new InModelledRoomOrSpace<IEnumerable<IAmModelledInstance>>()
          {
            Content = g.ToList(),
            InRoom = g.Key.InRoom,
            InSpace = g.Key.InSpace
          })
          .First();
        
      }

      // Several groups means the instances are spread over different rooms or spaces, reported as
      // a failure instead of an exception.
      if (grouped.Any()) 
      {
        var error = new CommandRequestFailure();
        // Every instance of every group goes into the description, joined with ", ".
        error.DomainObjectDescription = grouped
            .SelectMany(g => g)
            .Select(x => x.Description)
            .Aggregate((res, next) => res + ", " + next);

        // Rooms are listed only if some group is in a modelled room; then each distinct room
        // value, a not-in-room one included, is turned into a string, and spaces follow the same
        // rule.
        var rooms = grouped.Select(x => x.Key.InRoom).Any(x => x != NotInModelledRoom.Statement)
              ? grouped.Select(x => x.Key.InRoom)
                .Distinct()
                .Select(x => x.ToString())
              : Enumerable.Empty<string>();

        var spaces = grouped.Select(x => x.Key.InSpace).Any(x => x != NotInModelledSpace.Statement)
            ? grouped
              .Select(x => x.Key.InSpace)
              .Distinct()
              .Select(x => x.ToString())
            : Enumerable.Empty<string>();

        // The room strings come before the space strings in the joined message.
        error.ErrorDescription = string.Format(Language.GetLang("LANG_INSTANCES_ARE_IN_DIFFERENT_ROOMS_SAPCES"),
          rooms.Concat(spaces).Aggregate((res, next) => res + ", " + next));
        return error;
      }
        throw new ApplicationException("There should always be at least one common room/space.");
    }

    /// <summary>
    /// Marker with one shared instance, used as the error side of CurrentState.Planned when the
    /// links name no occurrence.
    /// </summary>
    public sealed class NoPlannedOccurrence
    {
      private NoPlannedOccurrence()
      {
      }

      public static readonly NoPlannedOccurrence Statement = new NoPlannedOccurrence();
    }

    /// <summary>
    /// Carries Convert's result into the private AppliesTo: the instances with their common
    /// room/space pair, and the single planned occurrence or the NoPlannedOccurrence marker.
    /// </summary>
    public class CurrentState
    {
      public IAmInModelledRoomOrSpace<IEnumerable<IAmModelledInstance>> Modelled {get; set;}
      public Either<IAmPlannedOccurrence, NoPlannedOccurrence> Planned { get; set; }      
    }

    /// <summary>
    /// Either side of InRoom and InSpace is a marker, so an instance may be in a room, a space,
    /// both or neither.
    /// </summary>
    public interface IAmInModelledRoomOrSpace
    {
      Either<IAmModelledRoomMaybeLinked, NotInModelledRoom> InRoom { get; }
      Either<IAmModelledSpaceMaybeLinked, NotInModelledSpace> InSpace { get; }
    }

    /// <summary>
    /// Adds the grouped content; the out modifier lets a list-typed content be used where
    /// IEnumerable content is expected.
    /// </summary>
    public interface IAmInModelledRoomOrSpace<out TContent> : IAmInModelledRoomOrSpace
    {
      TContent Content { get; }
    }

    /// <summary>
    /// Settable implementation used by GetInstancesInRoomOrInSpace to return the common pair
    /// together with its instances.
    /// </summary>
    public class InModelledRoomOrSpace<TContent> : InModelledRoomOrSpace, IAmInModelledRoomOrSpace<TContent>
    {
      public TContent Content { get; set; }
    }

    public class InModelledRoomOrSpace : IAmInModelledRoomOrSpace
    {
      public Either<IAmModelledRoomMaybeLinked, NotInModelledRoom> InRoom { get; set; }
      public Either<IAmModelledSpaceMaybeLinked, NotInModelledSpace> InSpace { get; set; }
    }   

    /// <summary>
    /// Marker for cases where no request and no failure are due; the public AppliesTo turns it into
    /// Nothing.
    /// </summary>
    private sealed class NoNeedToImport{
      private NoNeedToImport(){}
      public static readonly NoNeedToImport Statement = new NoNeedToImport();
    }
    /// <summary>
    /// Shorthand for an empty result, so the many branches above need no repeated generic type.
    /// </summary>
    private static Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing
    {
      get
      {
        return Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
      }
    }
  }
}
