/*
 * Supplies attribute configurations for IFC articles by specialising the shared
 * AttributeConfigurationBuilder. The constructor passes the base the "ifc-article" type, the
 * article configuration registry key prefixed with "ifc-", the permission check and the item
 * cache, and the override builds the prebuilt default configuration.
 */
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Domain;
using Domain.Services;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Ifc.Articles;

namespace Galtenix.Client.Bim
{
	public class ArticleAttributeConfigurationBuilder : AttributeConfigurationBuilder
	{
		private const string ConfigType = "ifc-article";
		private readonly IItemCache itemCache;
		private readonly IItemPropertyMapper<Article> propertyMapper;

		public ArticleAttributeConfigurationBuilder(ArticleConfigurationAttributeDefinitionManager galtenixAttributeManager, IUserPermission userPermission, IItemCache itemCache, IItemPropertyMapperFactory mapperFactory) 
            : base(ConfigType, galtenixAttributeManager, Registry.Key.ArticleConfiguration.WithPrefix("ifc-"), userPermission, itemCache)
		{
			this.itemCache = itemCache;
			// The article mapper is resolved once here and reused for every prebuilt
			// configuration.
			propertyMapper = mapperFactory.Get<Article>();
		}

		protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
		{
			return new DefaultArticleAttributeConfiguration(GaltenixAttributeManager, ConfigType, itemCache, propertyMapper, manager);
		}
	}
}
