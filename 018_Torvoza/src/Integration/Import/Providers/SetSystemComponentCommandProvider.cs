/*
 * Builds at most one request that makes a modelled system's base equipment its system component,
 * or a failure when the stored system already has another component. ApppliesTo first runs
 * ShouldSetSystemComponent, which reads both the SystemToImport and the context of requests
 * generated so far (occurrence and system creation). When the check passes, ApppliesTo picks
 * between the mismatch failure and a SetSystemComponentAsInModel request. The request's
 * description is assembled from language resources and says whether the occurrence and the system
 * are existing or new.
 */
using System;
using System.Linq;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Import.InitialState;
using Torvoza.Galtenix.Language;

namespace Integration.Import.Providers
{
  public class SetSystemComponentCommandProvider : IRequestProviderSingle<SystemToImport>
  {
    #region IRequestProviderSingle

    public Maybe<Either<ICommandRequest, ICommandRequestFailure>> ApppliesTo( SystemToImport system,
                                                                               ICommandGenerationContext context )
    {
      if ( !ShouldSetSystemComponent( system, context ) )
        return Nothing;

      // A differing component passes ShouldSetSystemComponent on purpose, so it is reported here
      // as a failure instead of being overwritten.
      return system.SystemComponentOnSystemInDbIsSetDifferently
               ? ErrorSystemComponentMismatch( system )
               : SetSystemComponentCommand( system );
    }

    #endregion

    #region implementation

    /// <summary>
    /// All four must hold: the component exists in the model; an occurrence for it is stored or is
    /// being created; a planned system is stored or is being created; and the stored system has no
    /// component, or has a different one. If it already has the same component, nothing is
    /// produced.
    /// </summary>
    public bool ShouldSetSystemComponent( SystemToImport system,
                                           ICommandGenerationContext context )
    {
      // Matches a create request whose ComponentIds equal the modelled instance ids in the same
      // order, since SequenceEqual is order-sensitive. With no base equipment the result is false.
      Func<SystemToImport, ICommandGenerationContext, bool> IsOccurrenceCreated =
        ( sys, ctx ) =>
          sys.BaseEquipment
             .Take( baseEquipment =>
                      ctx.Contains<CreateOccurrenceForComponent>
                         ( createOccurrence =>
                             baseEquipment.Instances
                                          .GetModelledInstances()
                                          .Select( x => x.Id.Value )
                                          .SequenceEqual( createOccurrence.ComponentIds )
                         ) )
             .Else( () => false );

      Func<SystemToImport, ICommandGenerationContext, bool> IsSystemCreated =
        ( sys, ctx ) =>
          ctx.Contains<CreateSystemForModelledSystem>
             ( createSystem =>
                 sys.Content.Modelled.Id.Value == createSystem.ModelledSystemId
             );

      Func<SystemToImport, bool> HasPlanned =
        sys =>
          sys.Content.HasPlanned();

      return system.SystemComponentInModelExists
             && ( system.SystemComponentInDbExists || IsOccurrenceCreated( system, context ) )
             && ( HasPlanned( system ) || IsSystemCreated( system, context ) )
             && ( !system.SystemComponentOnSystemInDbIsSet || system.SystemComponentOnSystemInDbIsSetDifferently );
    }
    
    /// <summary>
    /// Single throws unless the base equipment has exactly one modelled instance. SystemId and
    /// SystemComponentOccurrenceId are filled only when the stored records exist; otherwise they
    /// are Nothing. Convert.ToInt32 throws if a stored id is out of the int range.
    /// </summary>
    private static Either<ICommandRequest, ICommandRequestFailure> SetSystemComponentCommand( SystemToImport system )
    {
      return new SetSystemComponentAsInModel
             {
               ModelledSystemId = system.Content.Modelled.Id.Value,
               ModelledSystemComponentId =
                 system.BaseEquipment
                       .Value
                       .Instances
                       .GetModelledInstances()
                       .Select( inst => inst.Id.Value )
                       .Single(),
               SystemId = system.Content.HasPlanned()
                            ? Maybe.AThing( Convert.ToInt32( system.Content.Planned.Id.Value ) )
                            : Maybe<int>.Nothing,
               SystemComponentOccurrenceId = system.BaseEquipment.Value.OccurrenceInDbExists
                                               ? Maybe.AThing( Convert.ToInt32( system.BaseEquipment.Value.OccurrenceInDbId.Value.Value ) )
                                               : Maybe<int>.Nothing,
               Description = string.Format( Language.GetLang( "LANG_DEFINE_AS_SYSTEM_COMPONENT_IN_GALTENIX" ),
                                            system.SystemComponentInDbExists
                                              ? string.Format( Language.GetLang( "LANG_THE_EXISTING_OCCURRENCE" ),
                                                               system.SystemComponentInDbDescription )
                                              : Language.GetLang( "LANG_THE_NEW_OCCURRENCE" ),
                                            system.SystemInDbExists
                                              ? string.Format( Language.GetLang( "LANG_THE_EXISTING_SYSTEM" ),
                                                               system.SystemInDbDescription )
                                              : Language.GetLang( "LANG_THE_NEW_SYSTEM" ) )
             };
    }
    
    /// <summary>
    /// Names the system being imported and the component already on the stored system.
    /// </summary>
    private static Either<ICommandRequest, ICommandRequestFailure> ErrorSystemComponentMismatch( SystemToImport system )
    {
      return new CommandRequestFailure
             {
               DomainObjectDescription = system.Description,
               ErrorDescription = string.Format( Language.GetLang( "LANG_THE_SYSTEM_ALREADY_HAS_A_SYSTEM_COMPONENT" ), system.SystemComponentOnSystemInDbDescription )
             };
    }

    #endregion

    #region syntax

    public Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing
    {
      get
      {
        return Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
      }
    }

    #endregion
  }
}
