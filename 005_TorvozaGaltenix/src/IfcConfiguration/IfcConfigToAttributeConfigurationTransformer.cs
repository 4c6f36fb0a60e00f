/*
 * Builds the room, article and system attribute configurations from one IFC library configuration.
 * Which ones are built depends on the user's permission levels, and the results are exposed
 * through properties. The constructor creates the attribute definition managers.
 * TryBuildAttributeConfigurations then passes them, along with mappers from the injected factory,
 * into the IFC integration factories.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using IHaveArticleConfiguration = Integration.Concepts.ExternalDataSources.Articles.IHaveArticleConfiguration;
using Integration.IFC.Configuration;

namespace Torvoza.Galtenix.IfcConfiguration
{
    public class IfcConfigToAttributeConfigurationTransformer
    {
        private readonly Domain.IUserPermission userPermission;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly Torvoza.Galtenix.ORM.ArticleConfigurationAttributeDefinitionManager articleItemPropertyMapperAttributeManager;
        private readonly Torvoza.Galtenix.ORM.RoomConfigurationAttributeDefinitionManager roomItemPropertyMapperAttributeManager;

        public IfcConfigToAttributeConfigurationTransformer(Domain.IUserPermission userPermission, IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            this.userPermission = userPermission;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            // The manager is created only under the same permission comparison that
            // TryBuildAttributeConfigurations uses later, so a null manager is never handed to the
            // room or article factory. Change both checks together.
            if (userPermission.EquipmentRights <= Domain.PermissionLevel.Read)
                this.articleItemPropertyMapperAttributeManager = new Torvoza.Galtenix.ORM.ArticleConfigurationAttributeDefinitionManager();
            if (userPermission.RoomRights <= Domain.PermissionLevel.Read)
                this.roomItemPropertyMapperAttributeManager = new Torvoza.Galtenix.ORM.RoomConfigurationAttributeDefinitionManager();
        }

        public Vo.Library.IfcConfiguration OriginalConfiguration { get; private set; }
        public IAttributeConfiguration RoomConfiguration { get; private set; }
        public IHaveArticleConfiguration ArticleConfiguration { get; private set; }
        public IAttributeConfiguration SystemConfiguration { get; private set; }

        public void TryBuildAttributeConfigurations(Vo.Library.IfcConfiguration configuration)
        {
            // Mapping runs first for every call, so a null configuration or null attribute list
            // throws before any property is assigned. Only the room branch uses the mapped result;
            // the article factory reads the raw configuration.
            var sourceConfiguration = new IfcSourceConfigurationFactory().MapFrom(configuration);
            if (userPermission.EquipmentRights <= Domain.PermissionLevel.Read)
            {
                // The cast throws InvalidCastException if the factory returns a mapper of another
                // type for Article. The same applies to the Room cast below.
                var articleConfigurationFactory = new IfcArticleConfigurationContainerFactory(articleItemPropertyMapperAttributeManager, (ItemPropertyMapper<Domain.Article>)itemPropertyMapperFactory.Get(typeof(Domain.Article)));
                var articleConfiguration = articleConfigurationFactory.GetFrom(configuration);
                ArticleConfiguration = articleConfiguration;
            }
            if (userPermission.RoomRights <= Domain.PermissionLevel.Read)
            {
                var roomConfigurationFactory = new Integration.IFC.Room.Configuration.IfcRoomConfigurationContainer(sourceConfiguration, roomItemPropertyMapperAttributeManager, (ItemPropertyMapper<Domain.Room>)itemPropertyMapperFactory.Get(typeof(Domain.Room)));
                RoomConfiguration = roomConfigurationFactory.Configuration;
            }
            // A skipped branch leaves that property at its earlier value, so results from a
            // previous call under the same instance can remain.
            if (userPermission.SystemRights <= Domain.PermissionLevel.Read)
            {
                SystemConfiguration = new IfcSystemDefaultConfigurationFactory().Create();
            }
            // Assigned last, so it only reflects a configuration whose permitted branches all
            // completed without throwing.
            OriginalConfiguration = configuration;
        }
    }
}
