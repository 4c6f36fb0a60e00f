/*
 * Wraps a stored article for the import, exposing its name and a label that combines
 * classification number, name and number, such as "C1: Pump (42)", for display in lists.
 */
using Domain;
using Infrastructure.ORM.Attribute;
using Frontend.Infrastructure;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using Languages;
using Torvoza.Galtenix.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Integration.IFCImport.Systems.Model
{
	public class ImportArticle : IImportArticle
	{
		private readonly Article article;

		public string Name => article.Name;

		public string Label => $"{article.ClassificationNumber}: {article.Name} ({article.Number})";

		public Article Article => article;

		public ImportArticle(Article article)
		{
			this.article = article;
		}
	}
}
