/*
 * Adapts a domain system for the import, exposing its identity fields, an optional classification
 * and whether the current user may edit it.
 */
using Domain;
using Torvoza.Galtenix.Classes;
using System;

namespace Integration.IFCImport.Systems.Model
{
	public class ImportSystem : IImportSystem
	{
		private readonly Domain.System system;

		public Domain.System System => system;

		public IImportSystemClassification Classification { get; private set; }

		public int Id => system.Id;

		public string Number => system.Number;

		public string Name => system.Name;

		public string Label => system.NumberAndName;

		/// <summary>
		/// Evaluated on every read against the current project user, so it reflects that user at
		/// the time of the call.
		/// </summary>
		public bool Editable => !system.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser);

		public ImportSystem(Domain.System system, IImportSystemClassification classification)
		{
			this.system = system;
			Classification = classification;
		}

		public ImportSystem(Domain.System system, ClassificationEntry classificationEntry)
		{
			this.system = system;
			Classification = ((classificationEntry == null) ? null : new ImportSystemClassification(classificationEntry));
		}

		/// <summary>
		/// Changes only the wrapped system. The change reaches the database when the system is
		/// saved.
		/// </summary>
		public void SetGuid(string guid)
		{
			system.Guid = guid;
		}
	}
}
