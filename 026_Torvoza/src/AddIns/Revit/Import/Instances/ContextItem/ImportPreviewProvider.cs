using System.Collections.Generic;
using Integration.Components;
using Integration.Import.InitialState;
using Integration.Import.Providers;
using Infrastructure.Integration.Commands;
using Infrastructure.Integration.Commands;

namespace AddIns.Revit.Import.Instances.ContextItem {
	/// <summary>
	/// Turns linked instance and occurrence pairs into a command preview without executing
	/// anything.
	/// </summary>
	public class ImportPreviewProvider {
		private readonly RequestsProvider<ComponentToImport> requestsProvider;
		private readonly MapToComponentToImport mapToComponents;

		public ImportPreviewProvider(
			RequestsProvider<ComponentToImport> requestsProvider, MapToComponentToImport mapToComponents
		) {
			this.requestsProvider = requestsProvider;
			this.mapToComponents = mapToComponents;
		}


		/// <summary>
		///   Get Commands for an Instance Import to Occurrences.
		/// </summary>
		/// <param name="currentState">
		///   Instances grouped by their selected Category and Scope Model Matching
		///   Params. ComponentToImport.link indicates if Instance is linked to Occurrence or not.
		/// </param>
		public ICommandExecutionPreview GetPreview(IEnumerable<LinkedInstanceOccurrence> currentState) {
			// Grouping into components happens first, so each request provider sees a whole
			// component instead of single instances.
			var instancesModelledOrPlanned = mapToComponents(currentState);

			var context = new CommandGenerationContext();

			// All providers write into one context, which is returned as the preview holding both
			// commands and request failures.
			foreach(var component in instancesModelledOrPlanned)
				requestsProvider.RegisterRequests(component, context);

			return context;
		}
	}
}
