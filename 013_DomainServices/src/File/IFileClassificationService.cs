/*
 * Gives access to file classifications and to the files filed under them, split by what the file
 * belongs to: article, occurrence, product, project or system. Each per-kind query has an overload
 * that also takes the attribute definitions to load. There are count attributes per kind, and a
 * weak event for content changes.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Infrastructure.Notification;

namespace Domain.Services.File
{
	public interface IFileClassificationService
	{
		WeakEvent FileClassificationServiceContentChanged { get; set; }

		void ConfigureEventHandling();

		IList<FileClassification> GetAll();

		/// <summary>
		/// Unlike the per-kind queries, this one spans all file kinds for the classification, and
		/// its only overload needs the attribute list.
		/// </summary>
		IList<Domain.File> GetAllFilesFor(FileClassification ce, IList<AttributeDefinition> attributesDefinitionsToLoad);

		IList<Domain.File> GetArticleFilesFor(FileClassification ce);

		IList<Domain.File> GetArticleFilesFor(FileClassification ce, IList<AttributeDefinition> attributesDefinitionsToLoad);

		IList<Domain.File> GetOccurrenceFilesFor(FileClassification ce);

		IList<Domain.File> GetOccurrenceFilesFor(FileClassification ce, IList<AttributeDefinition> attributesDefinitionsToLoad);

		IList<Domain.File> GetProductFilesFor(FileClassification ce);

		IList<Domain.File> GetProductFilesFor(FileClassification ce, IList<AttributeDefinition> attributesDefinitionsToLoad);

		IList<Domain.File> GetProjectFilesFor(FileClassification ce);

		IList<Domain.File> GetProjectFilesFor(FileClassification ce, IList<AttributeDefinition> attributesDefinitionsToLoad);

		IList<Domain.File> GetSystemFilesFor(FileClassification ce);

		IList<Domain.File> GetSystemFilesFor(FileClassification ce, IList<AttributeDefinition> attributesDefinitionsToLoad);

		/// <summary>
		/// This returns the select attribute for counting article files; the occurrence, product
		/// and system ones below match it.
		/// </summary>
		DbSelectAttributeDefinition GetArticleFileCountAttribute();

		DbSelectAttributeDefinition GetOccurrenceFileCountAttribute();

		DbSelectAttributeDefinition GetProductFileCountAttribute();

		DbSelectAttributeDefinition GetSystemFileCountAttribute();
	}
}
