using Domain.Services;
using Domain.Services.Products;
using Domain.Services.Rooms;
using Infrastructure.ORM;
using Ninject.Modules;

namespace Desktop.Common.Configuration
{
    /// <summary>
    /// Binds the displayable property mapper settings of the domain services (Domain.Services) to
    /// the settings classes that serve them; each other service interface IX goes to its class X
    /// by the container's default convention (044 DefaultConventions).
    /// </summary>
    public class DomainServicesNinjectModule : NinjectModule
    {
        public override void Load()
        {
            // The displayable settings are served by the same classes as the mapper settings.
            Bind<IArticleDisplayablePropertyMapperSettings>().To<ArticlePropertyMapperSettings>();
            Bind<IOccurrenceDisplayablePropertyMapperSettings>().To<OccurrencePropertyMapperSettings>();
            Bind<IProductDisplayablePropertyMapperSettings>().To<ProductPropertyMapperSettings>();
            Bind<IRoomDisplayablePropertyMapperSettings>().To<RoomPropertyMapperSettings>();
            Bind<IRoomLevelDisplayablePropertyMapperSettings>().To<RoomLevelPropertyMapperSettings>();
            Bind<IRoomTemplateDisplayablePropertyMapperSettings>().To<RoomTemplatePropertyMapperSettings>();
            // The item builder factory serves the builders under its other name too.
            Bind<IDbItemMapperBuilderFactory>().To<DbItemBuilderFactory>();
        }
    }
}
