/*
 * Registers the ORM mapping services: an open-generic item mapper builder, a property mapper
 * factory taken from a shared legacy instance, attribute definition managers for articles and
 * rooms, property mapper settings, and a parameterized SQL executer. Bindings without a scope, and
 * those marked transient, give a new instance on each resolution. The exception is the mapper
 * factory, whose method returns the same static Instance each time.
 */
using Ninject;
using Ninject.Modules;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Domain;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.SYVARO.MapperSettings;
using Infrastructure.Data;
using Domain.Services;

namespace Torvoza.Galtenix.Configuration
{
	public class OrmModule : NinjectModule
	{
		public override void Load()
		{
			// An open generic binding, so any closed IDbItemMapperBuilder<T> resolves to
			// DbItemMapperBuilder<T> with the same T.
			Bind(typeof(IDbItemMapperBuilder<>)).To(typeof(DbItemMapperBuilder<>));
			Bind<IItemPropertyMapperFactory>().ToMethod(GetItemPropertyMapperFactory);
            this.Bind<IConfigurationAttributeDefinitionManager<Article>>()
		        .To<ArticleConfigurationAttributeDefinitionManager>()
                .InTransientScope();
            // The room manager is bound under two interfaces. Both bindings are transient, so the
            // two interfaces never share one instance.
            this.Bind<IConfigurationAttributeDefinitionManager<Room>>()
                .To<RoomConfigurationAttributeDefinitionManager>()
                .InTransientScope();
            // The IFC room configuration provider (049's IfcModule binds it) takes the same manager as
            // its room attribute manager.
            this.Bind<IItemPropertyMapperAttributeManager<Room>>()
                .To<RoomConfigurationAttributeDefinitionManager>()
                .InTransientScope();
		    Bind<IOccurrencePropertyMapperSettings>().To<OccurrencePropertyMapperSettings>();
		    Bind<IArticlePropertyMapperSettings>().To<ArticlePropertyMapperSettings>();
		    // Every resolution builds a new SqlExecuter with UI error handling.
		    Bind<ISqlExecuterWithParams>().ToMethod(ct => GetSqlExecuter());
        }

		static IItemPropertyMapperFactory GetItemPropertyMapperFactory(Ninject.Activation.IContext context)
		{
			// Returns the shared static instance instead of building a new factory.
			return Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Instance;
		}

        private static ISqlExecuterWithParams GetSqlExecuter()
        {
            return new SqlExecuter(ErrorHandling.UI);
        }
    }
}
