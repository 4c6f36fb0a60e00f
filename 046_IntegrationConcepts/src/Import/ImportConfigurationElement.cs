/*
 * Pairs one import attribute with the source column whose cell value the importer reads, converts
 * and writes into it.
 */
using Integration.Concepts.Import.Data;

namespace Integration.Concepts.Import
{
	public sealed class ImportConfigurationElement
	{
		public ImportConfigurationElement(IImportAttribute importAttribute, ColumnDefinition definition)
		{
			ImportAttribute = importAttribute;
			Definition = definition;
		}
		public IImportAttribute ImportAttribute { get; }
		public ColumnDefinition Definition { get; }
	}
}
