/*
 * Stands for an article the import will create rather than an existing one. It has only a name and
 * no Article, and its label marks it as new.
 */
using System;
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
	public class ImportNewArticle : IImportArticle
	{
		public string Name { get; private set; }

		public string Label => $"[{Language.GetLang("LANG_NEW").ToUpper()}]: {Name}";

		public Article Article => null;

		public ImportNewArticle(string name)
		{
			Name = name;
		}
	}
}
