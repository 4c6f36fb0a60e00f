/*
 * Decides whether a pending SetSystemComponentAsInModel request can run, filling in missing system
 * and occurrence ids from earlier create commands in the same execution context. When both ids can
 * be resolved, it yields a SetSystemComponent command. Otherwise it marks the request invalid but
 * still needed.
 */
using System;
using System.Linq;
using Infrastructure.Integration.Commands;

namespace Integration.Import.Validators
{
	public class SetSystemComponentToNewSystemValidator : CommandValidator<SetSystemComponentAsInModel>
	{
		/// <summary>
		/// The lookups are public delegate fields, so they can be replaced; each searches the
		/// context for a create command for the same modelled system or component.
		/// </summary>
		public Func<SetSystemComponentAsInModel, ICommandExecutionContext, bool> SystemIsCreated = (request, context) =>
			context.Find<CreateSystemForModelledSystem, SystemCreated>((req, e) => req.ModelledSystemId == request.ModelledSystemId).Any();
		public Func<SetSystemComponentAsInModel, ICommandExecutionContext, int> GetCreatedSystemId = (request, context) =>
			(int)context.Find<CreateSystemForModelledSystem, SystemCreated>((req, e) => req.ModelledSystemId == request.ModelledSystemId)
				.Select(e => e.SystemId)
				.Single();
		public Func<SetSystemComponentAsInModel, ICommandExecutionContext, bool> OccurrenceIsCreated = (request, context) =>
			context.Find<CreateOccurrenceForComponent, OccurrenceCreated>((req, e) => req.ComponentIds.Contains(request.ModelledSystemComponentId)).Any();
		public Func<SetSystemComponentAsInModel, ICommandExecutionContext, int> GetCreatedOccurrenceId = (request, context) =>
			(int)context.Find<CreateOccurrenceForComponent, OccurrenceCreated>((req, e) => req.ComponentIds.Contains(request.ModelledSystemComponentId))
				.Select(e => e.OccurrenceId)
				.Single();

		protected override ICommandValidationResult Validate(SetSystemComponentAsInModel request, ICommandExecutionContext context)
		{
			// && binds tighter than ||, so validation fails when the system id is missing with no
			// created system, or the occurrence id is missing with no created occurrence.
			if (!request.SystemId.HasValue && !SystemIsCreated(request, context)
				|| !request.SystemComponentOccurrenceId.HasValue && !OccurrenceIsCreated(request, context))
			{
				return new CommandValidatorResult
				{
					IsStillNeeded = true,
					IsStillValid = false,
					ErrorDescription = string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_EITHER_SYSTEM_OR_COMPONENT_WAS_NOT_CREATED_IN_GALTENIX"),
						request.ModelledSystemId, request.ModelledSystemComponentId)
				};
			}

			var result = new CommandValidatorResult
			{
				IsStillNeeded = true,
				IsStillValid = true
			};
			result.Command = new SetSystemComponent
			{
				SystemId = !request.SystemId.HasValue ? GetCreatedSystemId(request, context) : request.SystemId.Value,
				SystemComponentOccurrenceId = !request.SystemComponentOccurrenceId.HasValue ? GetCreatedOccurrenceId(request, context) : request.SystemComponentOccurrenceId.Value
			};

			return result;
		}
	}
}
