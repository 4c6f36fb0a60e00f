/*
 * Decides whether an occurrence that exists in the database but has no instances left in the model
 * should be deleted during import. ShouldDeleteOccurrence chains its checks with short-circuit &&,
 * so the occurrence id is known to have a value before later checks read it. The occurrence
 * manager is queried for the model-name check only after the cheaper checks pass. When deletion
 * applies, ErrorOrDeleteOccurrenceCommand loads the occurrence again and turns template,
 * sub-occurrence or read-only cases into failures instead of a DeleteOccurrenceRequest.
 */
using Domain;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components.Loading;
using Integration.Import.InitialState;
using Torvoza.Galtenix.Language;
using System.Linq;
using static Torvoza.Galtenix.Language.Language;

namespace Integration.Import.Providers
{
    public class DeleteOccurrenceCommandProvider : IRequestProviderSingle<ComponentToImport>
    {
        /// <summary>
        /// Read only for the check on whether the occurrence is read-only for this user.
        /// </summary>
        private readonly IUser user;
        private readonly IOccurrencesManager occurrenceManager;
        /// <summary>
        /// Supplies an optional filter that pairs a model name with the database attribute storing
        /// it on occurrences.
        /// </summary>
        private readonly ICanCreateModelNameFilter modelFilterProvider;

        public DeleteOccurrenceCommandProvider(IOccurrencesManager occurrenceManager, ICanCreateModelNameFilter modelFilterProvider, IUser user)
        {
            this.occurrenceManager = occurrenceManager;
            this.modelFilterProvider = modelFilterProvider;
            this.user = user;
        }

        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> ApppliesTo(ComponentToImport component, ICommandGenerationContext context)
        {
            if (!ShouldDeleteOccurrence(component, context))
                return Nothing;

            return ErrorOrDeleteOccurrenceCommand(component);
        }

        private bool ShouldDeleteOccurrence(ComponentToImport component, ICommandGenerationContext context)
            => component.OccurrenceInDbId.HasValue 
                    && !component.InstanceInModelIds.Any() 
                    && !WillCreateModeledInstances(context) 
                    && !WillDeletePlannedOccurrence(component, context)
                    && !DoesNotBelongToCurrentModel(component);
        /// <summary>
        /// Returns true only when a filter is available and the attribute value stored on the
        /// occurrence differs from the filter's model name. With no filter it falls back to false,
        /// so the occurrence counts as belonging to the current model.
        /// </summary>
        private bool DoesNotBelongToCurrentModel(ComponentToImport component)
        {
            var occurrence = occurrenceManager.GetByID(component.OccurrenceInDbId.Value);
            return modelFilterProvider.CreateModelNameFilter().Take(x =>
            {
                string name = x.ModelName;
                string dbName = (string)occurrence.GetValue(x.DbAttributeDefinition);

                return dbName != name;
            }).Else(() => false);
        }

        private static bool WillCreateModeledInstances(ICommandGenerationContext context)
        {
            return false;
        }

        /// <summary>
        /// Prevents a duplicate delete request when the context already holds a
        /// DeleteOccurrenceRequest for the same planned occurrence id.
        /// </summary>
        private static bool WillDeletePlannedOccurrence(ComponentToImport component, ICommandGenerationContext context)
           => context.Contains<DeleteOccurrenceRequest>(x => x.PlannedId == component.OccurrenceInDbId.Value);

        private Either<ICommandRequest, ICommandRequestFailure> ErrorOrDeleteOccurrenceCommand(ComponentToImport component)
        {
            var occurrence = occurrenceManager.GetByID(component.OccurrenceInDbId.Value);
            // Template and sub-occurrences are rejected before the read-only check, so they report
            // the template message even when they are also read-only.
            if (occurrence.IsTemplateOccurrence || occurrence.IsSubOccurrence)
            {
                return new CommandRequestFailure
                {
                    ErrorDescription = GetLang("LANG_CANNOT_DELETE_OCCURRENCE_THAT_IS_DEFINED_ON_A_TEMPLATE"),
                    DomainObjectDescription = component.OccurrenceInDbDescription
                };
            }

            if (occurrence.IsReadOnly(user))
            {
                return new CommandRequestFailure
                {
                    ErrorDescription = GetLang("LANG_CANNOT_DELETE_OCCURRENCE_OF_A_SUB_ITEM"),
                    DomainObjectDescription = component.OccurrenceInDbDescription
                };
            }

            return new DeleteOccurrenceRequest
            {
                PlannedId = component.OccurrenceInDbId.Value,
                PlannedOccurrenceDescription = component.OccurrenceInDbDescription,
                Description = string.Format(GetLang("LANG_DELETE_AN_OCCURRENCE_FROM_DATABASE"), component.OccurrenceInDbDescription),
            };
        }

        static Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing
            => Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
    }
}
