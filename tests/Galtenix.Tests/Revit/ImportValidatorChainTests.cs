/*
 * Builds the validator chain for the occurrence requests of one import and feeds it requests
 * together with a prepared CommandExecutionContext. Each validator passes any request it does not
 * take on to its successor, and a request that no validator takes ends in
 * CommandPipelineException. The context holds an earlier successful CreateOccurrenceForComponent
 * result whose OccurrenceCreated event carries the new id. A LinkOccurrenceAsInModel without its
 * own occurrence id must find that id.
 */
using System.Linq;
using Infrastructure.Integration;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Import;
using Integration.Import.Validators;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // Import components and link them to occurrences: the occurrence requests of one import
    // run through the validator chain ImportItemOccurrencesFactory builds; a link request for an
    // instance whose occurrence the same import created finds that occurrence in the execution context.
    public class ImportValidatorChainTests
    {
        /// <summary>
        /// The chain is built innermost first, and the nesting fixes the order from
        /// SwapArticleFromThisOccurrenceValidator down to DeleteOccurrenceValidator.
        /// </summary>
        private static ICommandValidator Chain()
        {
            return new SwapArticleFromThisOccurrenceValidator().SetSuccessor(
                new CreateOccurrenceValidator().SetSuccessor(
                    new LinkOccurrenceValidator().SetSuccessor(
                        new ImportOccurrenceGuidsValidator().SetSuccessor(
                            new DeleteOccurrenceValidator()))));
        }

        /// <summary>
        /// Records a result as if the same import had already created occurrence occurrenceId for
        /// exactly these instance ids, with both validation flags and IsSuccessful set to true.
        /// </summary>
        private static CommandExecutionContext ContextWithCreatedOccurrence(string occurrenceId, params string[] instanceIds)
        {
            var context = new CommandExecutionContext();
            context.ReportResult(new CommandHandlerBasicResult
            {
                Request = new CreateOccurrenceForComponent { ComponentIds = instanceIds, ArticleId = 3, Quantity = 1 },
                ValidationResult = new CommandValidatorResult { IsStillNeeded = true, IsStillValid = true },
                ExecutionResult = new CommandExecutorResult { IsSuccessful = true, Events = new ICommandEvent[] { new OccurrenceCreated { OccurrenceId = occurrenceId } } }
            });
            return context;
        }

        [Fact]
        public void A_link_request_links_the_instances_to_the_occurrence_the_same_import_created()
        {
            var result = Chain().Validate(
                new LinkOccurrenceAsInModel { OccurrenceId = Maybe<PlannedOccurrenceId>.Nothing, ModelledComponentIds = new[] { "a", "b" } },
                ContextWithCreatedOccurrence("17", "a", "b"));

            Assert.True(result.IsStillValid);
            var link = Assert.IsType<LinkOccurrence>(result.Command);
            Assert.Equal("17", link.OccurrenceId.Value);
            // IsNew is set because the occurrence was found among this import's results rather
            // than given on the request.
            Assert.True(link.IsNew);
            Assert.Equal(new[] { "a", "b" }, link.InstanceIds.ToArray());
        }

        [Fact]
        public void A_link_request_without_a_created_or_given_occurrence_is_invalid_and_a_request_no_validator_takes_fails()
        {
            // The occurrence was created for other instances only: the ids must match in full and in order.
            var result = Chain().Validate(
                new LinkOccurrenceAsInModel { OccurrenceId = Maybe<PlannedOccurrenceId>.Nothing, ModelledComponentIds = new[] { "b", "a" } },
                ContextWithCreatedOccurrence("17", "a", "b"));
            Assert.False(result.IsStillValid);
            Assert.Null(result.Command);

            // No validator in the chain takes CreateSystemForModelledSystem, so Validate throws
            // instead of returning a result.
            Assert.Throws<CommandPipelineException>(() => Chain().Validate(new CreateSystemForModelledSystem { ModelledSystemId = "s" }, new CommandExecutionContext()));
        }
    }
}
