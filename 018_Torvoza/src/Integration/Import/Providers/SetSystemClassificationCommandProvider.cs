/*
 * Builds at most one request to set a system's classification during an import. ApppliesTo runs
 * ShouldSetClassification first and returns Nothing when it fails. Otherwise it turns the system's
 * model id, database id and classification into a SetSystemClassificationRequest. The check also
 * looks at requests already in the generation context, so its result depends on what other
 * providers have added there.
 */
using System;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Import.InitialState;

namespace Integration.Import.Providers
{
  public class SetSystemClassificationCommandProvider : IRequestProviderSingle<SystemToImport>
  {
    #region IRequestProviderSingle

    public Maybe<Either<ICommandRequest, ICommandRequestFailure>> ApppliesTo( SystemToImport system,
                                                                              ICommandGenerationContext context )
    {
      if ( !ShouldSetClassification( system, context ) )
        return Nothing;

      // The request is converted implicitly, first to Either and then to Maybe.
      return SetClassificationCommand( system );
    }

    #endregion

    #region implementation    

    private Either<ICommandRequest, ICommandRequestFailure> SetClassificationCommand( SystemToImport system )
    {
      return new SetSystemClassificationRequest
             {
               ModelledSystemId = system.SystemInModelId,
               PlannedSystemId = system.SystemInDbId,
               Classification = system.Classification.Value
             };
    }
    
    /// <summary>
    /// True only when a classification is present and the system can be reached: either a planned
    /// system exists, or the context holds a create request for this modelled system's id.
    /// </summary>
    private bool ShouldSetClassification( SystemToImport system,
                                          ICommandGenerationContext context )
    {
      Func<SystemToImport, ICommandGenerationContext, bool> IsSystemCreated =
        ( sys, ctx ) =>
          ctx.Contains<CreateSystemForModelledSystem>
             ( createSystem =>
                 sys.Content.Modelled.Id.Value == createSystem.ModelledSystemId
             );
             
      Func<SystemToImport, bool> HasPlanned =
        sys =>
          sys.Content.HasPlanned();

      return system.Classification.HasValue
             && ( HasPlanned( system ) || IsSystemCreated( system, context ) );
    }    
    
    #endregion
    
    #region syntax

    private static Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing
    {
      get
      {
        return Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
      }
    }

    #endregion
  }
}
