/*
 * Holds the id, code, name and code-and-name label of a classification entry, all read once in the
 * constructor, so later changes to the entry do not show here. A null entry throws.
 */
using Domain;
using Infrastructure.ORM.Attribute;
using Frontend.Infrastructure;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;

namespace Integration.IFCImport.Systems.Model
{
	public class ImportSystemClassification : IImportSystemClassification
	{
		public int Id { get; private set; }

		public string Code { get; private set; }

		public string Name { get; private set; }

		public string Label { get; private set; }

		public ImportSystemClassification(ClassificationEntry classification)
		{
			Id = classification.Id; 
			Code = classification.Code; 
			Name = classification.Name;
			Label = classification.CodeAndName;
		}
	}
}
