/*
 * Builds "article" attribute configurations, wiring the shared base builder to an article
 * definition manager that uses an article attribute translator, the article registry key and the
 * current project's user and cache. Read callers get the base read interface, while write callers
 * get the article-specific interface, which adds no members but lets them ask for this builder by
 * its own type. The override supplies a default article configuration.
 */
using System.Diagnostics.CodeAnalysis;
using Autodesk.Revit.DB;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Revit.Classes
{
	/// <summary>
	/// Narrows the write builder to article attributes.
	/// </summary>
	public interface IArticleAttributeConfigurationBuilder : IAttributeConfigurationBuilderWrite
	{
	}

	public class ArticleAttributeConfigurationBuilder : AttributeConfigurationBuilder,
		IArticleAttributeConfigurationBuilder
	{
		public const string Type = "article";

		/// <summary>
		/// Each call creates a new builder bound to whichever project is current at that moment.
		/// </summary>
		private ArticleAttributeConfigurationBuilder()
			: base(Type,
				new ArticleConfigurationAttributeDefinitionManager(new ArticleConfigurationAttributeTranslator()),
				Registry.Key.ArticleConfiguration,
				ProjectBase.CurrentInstance.CurrentUser,
				ProjectBase.CurrentInstance.Cache)
		{
		}

		public static IAttributeConfigurationBuilderRead GetBuilderRead()
		{
			return new ArticleAttributeConfigurationBuilder();
		}

		public static IArticleAttributeConfigurationBuilder GetBuilderWrite()
		{
			return new ArticleAttributeConfigurationBuilder();
		}

		protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(
			IExternalAttributeManager manager)
		{
			return new DefaultArticleAttributeConfiguration(manager, GaltenixAttributeManager,
				ProjectBase.CurrentInstance.Cache);
		}
	}
}
