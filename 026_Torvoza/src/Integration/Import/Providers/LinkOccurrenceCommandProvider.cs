/*
 * Decides whether an imported component should get a LinkOccurrenceAsInModel request, and builds
 * it if so. AppliesTo runs ShouldLinkOccurrence as a gate and returns the empty Nothing when the
 * gate fails. Otherwise LinkOccurrenceCommand builds the request. When the component has no model
 * instance ids but its occurrence swaps article, the ids are taken from the repository instead.
 */
using Integration.Components;
using Integration.Import.InitialState;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using System.Linq;
using Infrastructure.Extensions;
using Languages;

namespace Integration.Import.Providers
{
    public class LinkOccurrenceCommandProvider : IRequestProviderSingle<ComponentToImport>
    {
        /// <summary>
        /// Used only on the article-swap path, to find the instances already linked to the database
        /// occurrence.
        /// </summary>
        readonly IModelledInstancesRepository instancesRepository;

        public LinkOccurrenceCommandProvider(IModelledInstancesRepository instancesRepository)
        {
            this.instancesRepository = instancesRepository;
        }

        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> AppliesTo(ComponentToImport component, ICommandGenerationContext context)
        {
            if (!ShouldLinkOccurrence(component, context))
            {
                return Nothing;
            }

            return LinkOccurrenceCommand(component, context);
        }

        /// <summary>
        /// Needs something on the model side (instance ids, or an article swap) and an occurrence
        /// on the database side (existing, or planned by the context). For example, with ids
        /// present and the occurrence in neither the database nor the creation plan, the result is
        /// false.
        /// </summary>
        bool ShouldLinkOccurrence(ComponentToImport component, ICommandGenerationContext context)
        {
            var occurrenceInModelExists = component.InstanceInModelIds.Any();
            var occurrenceWillSwapArticle = context.OccurrenceWillSwapArticle(component.OccurrenceInDbId.Value);

            var occurrenceWillBeCreatedInDb = context.OccurrenceWillBeCreatedInDb(component.InstanceInModelIds);

            var shouldLinkOccurrence = (occurrenceInModelExists || occurrenceWillSwapArticle)
                && (component.OccurrenceInDbExists || occurrenceWillBeCreatedInDb);

            return shouldLinkOccurrence;
        }

        Either<ICommandRequest, ICommandRequestFailure> LinkOccurrenceCommand(ComponentToImport component, ICommandGenerationContext context)
        {
            var instanceInModelIds = component.InstanceInModelIds;
            // The repository is asked for items linked to the database occurrence. Duplicates are
            // removed, then their instances are flattened and the ids deduplicated again, so an
            // instance shared by two items appears once.
            if (instanceInModelIds.IsNullOrEmpty() 
                && context.OccurrenceWillSwapArticle(component.OccurrenceInDbId.Value))
            {
                //get and set all instancesIds from the occurrence in db

                instanceInModelIds = instancesRepository
                    .GetLinkedTo(new[] { component.OccurrenceInDbId.Value })
                    .Select(i => i.Item)
                    .Distinct()
                    .SelectMany(i => i.Instances)
                    .Distinct()
                    .Select(i => i.Id.Value);
            }

            // OccurrenceId is left Nothing when the occurrence is not yet in the database; the
            // gate lets that case through only when the context plans to create it.
            var command = new LinkOccurrenceAsInModel
            {
                ModelledComponentIds = instanceInModelIds,
                OccurrenceId = component.OccurrenceInDbExists ? component.OccurrenceInDbId : Maybe<PlannedOccurrenceId>.Nothing,
                Description = string.Format(Language.GetLang("LANG_SYNCHRONIZE_WITH_THE_INSTANCE_IN_MODEL"),
                    (!component.OccurrenceInDbExists
                        ? Language.GetLang("LANG_NEW_OCCURRENCE_IN_GALTENIX")
                        : string.Format(Language.GetLang("LANG_EXISTING_OCCURRENCE_IN_GALTENIX"), component.OccurrenceInDbDescription)
                    )
                )
            };

            return command;
        }

        /// <summary>
        /// The empty result returned when this provider does not apply.
        /// </summary>
        Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing
        {
            get
            {
                return Maybe<Either<ICommandRequest, ICommandRequestFailure>>
                    .Nothing;
            }
        }
    }
}
