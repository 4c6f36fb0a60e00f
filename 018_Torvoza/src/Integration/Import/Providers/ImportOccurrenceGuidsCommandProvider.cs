/*
 * Produces a request that stores the model instance guids against a database occurrence. That
 * occurrence is either one that already exists or one the generation context reports as pending
 * creation. The request carries the existing occurrence id when there is one and Nothing
 * otherwise, which marks the pending new occurrence. The description text is chosen by the same
 * existence test.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Import.InitialState;
using System.Linq;
using static Torvoza.Galtenix.Language.Language;

namespace Integration.Import.Providers
{
    public class ImportOccurrenceGuidsCommandProvider : IRequestProviderSingle<ComponentToImport>
    {
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> ApppliesTo(ComponentToImport component, ICommandGenerationContext context)
        {
            if (!ShouldImportOccurrenceGuids(component, context))
                return Nothing;

            return ImportOccurrenceGuidsCommand(component);
        }

        private static bool ShouldImportOccurrenceGuids(ComponentToImport component, ICommandGenerationContext context)
        {
            // Imports occurrence guids only if:
            // there is at least one guid to store in the model,
            // and either there is an existing occurrence in db,
            // or the context says an occurrence will be created in db
            return component.InstanceInModelIds.Any()
                && (component.OccurrenceInDbExists || context.OccurrenceWillBeCreatedInDb(component.InstanceInModelIds));
        }

        private Either<ICommandRequest, ICommandRequestFailure> ImportOccurrenceGuidsCommand(ComponentToImport component)
        {
            return new ImportOccurrenceGuidsAsInModel
            {
                InstanceIds = component.InstanceInModelIds.ToList(),
                OccurrenceId = component.OccurrenceInDbExists
                                    ? component.OccurrenceInDbId
                                    : Maybe<Integration.Components.Concepts.PlannedOccurrenceId>.Nothing,
                Description = string.Format(GetLang("LANG_STORE_IFC_GUIDS"),
                                                       component.OccurrenceInDbExists
                                                            ? string.Format(GetLang("LANG_ON_THE_EXISTING_OCCURRENCE"), component.OccurrenceInDbDescription)
                                                            : GetLang("LANG_ON_THE_NEW_OCCURRENCE"))
            };
        }
        /// <summary>
        /// Empty result meaning the provider does not apply. Unlike the other providers here, this
        /// property is public.
        /// </summary>
        public Maybe<Either<ICommandRequest, ICommandRequestFailure>> Nothing
            => Maybe<Either<ICommandRequest, ICommandRequestFailure>>.Nothing;
    }
}
