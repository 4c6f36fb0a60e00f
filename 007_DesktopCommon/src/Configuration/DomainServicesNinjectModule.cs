using System;
using System.Linq;
using Domain.Services;
using Domain.Services.Products;
using Domain.Services.Rooms;
using Ninject.Modules;

namespace Desktop.Common.Configuration
{
    /// <summary>
    /// Binds the domain services (Domain.Services) to their classes: each service interface IX to
    /// the class X of that assembly that implements it (many of those classes are internal to it),
    /// and the displayable property mapper settings to the settings classes that serve them.
    /// </summary>
    public class DomainServicesNinjectModule : NinjectModule
    {
        /// <summary>
        /// Services that the modules loaded beside this one bind themselves (a second binding
        /// would make them ambiguous): the search factory (client, one per application), the
        /// favourite services (Reports module, singletons), the file service preferences
        /// (SharedDesktopCommonNinjectModule) and the room RDS view filter manager (Rooms module).
        /// </summary>
        private static readonly Type[] BoundElsewhere =
        {
            typeof(Domain.Services.Filter.ISearchFactory),
            typeof(Domain.Services.ExcelExports.IExcelExportFavoriteService),
            typeof(Domain.Services.Reports.IPdfReportFavoriteService),
            typeof(Infrastructure.FileService.IFileServicePreferences),
            typeof(Domain.IRoomRdsViewFilterManager)
        };

        public override void Load()
        {
            foreach (var type in typeof(IClassificationService).Assembly.GetTypes().Where(IsService))
            {
                foreach (var service in type.GetInterfaces().Where(i => i.Name == "I" + type.Name && !BoundElsewhere.Contains(i)))
                {
                    Bind(service).To(type);
                }
            }

            // The displayable settings are served by the same classes as the mapper settings.
            Bind<IArticleDisplayablePropertyMapperSettings>().To<ArticlePropertyMapperSettings>();
            Bind<IOccurrenceDisplayablePropertyMapperSettings>().To<OccurrencePropertyMapperSettings>();
            Bind<IProductDisplayablePropertyMapperSettings>().To<ProductPropertyMapperSettings>();
            Bind<IRoomDisplayablePropertyMapperSettings>().To<RoomPropertyMapperSettings>();
            Bind<IRoomLevelDisplayablePropertyMapperSettings>().To<RoomLevelPropertyMapperSettings>();
            Bind<IRoomTemplateDisplayablePropertyMapperSettings>().To<RoomTemplatePropertyMapperSettings>();
        }

        /// <summary>
        /// A class the container can build as a service: concrete, not generic, not an attribute,
        /// with a public constructor that takes only other services (value objects such as filter
        /// values and log entries take strings and numbers and are made by their factories).
        /// </summary>
        private static bool IsService(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.IsNested && !type.ContainsGenericParameters
                && !typeof(Attribute).IsAssignableFrom(type)
                && type.GetConstructors().Any(c => c.GetParameters().All(p => p.HasDefaultValue || (!p.ParameterType.IsValueType && p.ParameterType != typeof(string))));
        }
    }
}
