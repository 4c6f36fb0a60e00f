/*
 * Decorator that forwards Commands and CommandRequestFailures to the wrapped preview. It adds a
 * BeforeImport action that defaults to a no-op, so callers can invoke it without a null check.
 */
using System.Collections.Generic;
using Integration.Components;
using Integration.Import;
using Integration.Import.InitialState;
using Infrastructure.Integration.Commands;
using Infrastructure.Integration.Commands;

namespace AddIns.Revit.Import.Instances.ContextItem {
	/// <summary>
	///   Decorator.
	/// </summary>
	internal class Preview : IImportPreview, ICommandExecutionPreview {
		private readonly ICommandExecutionPreview preview;
		public System.Action BeforeImport { get; set; } = () => { };

		public Preview(ICommandExecutionPreview preview) {
			this.preview = preview;
		}


		public IEnumerable<ICommandRequest> Commands {
			get { return preview.Commands; }
		}

		public IEnumerable<ICommandRequestFailure> CommandRequestFailures {
			get { return this.preview.CommandRequestFailures; }
		}
	}
}
