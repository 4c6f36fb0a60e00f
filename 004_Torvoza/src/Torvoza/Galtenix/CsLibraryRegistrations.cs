/*
 * Registers one factory lambda per domain type with the item property mapper factory, so the
 * factory can build the mapper for that type on demand. Because the mappers are built inside
 * lambdas, ProjectBase.CurrentInstance and its Cache, AppData and CurrentUser are read when a
 * lambda runs, not during registration. One ClassificationDepthHelper is created up front and
 * captured by several lambdas, so those mappers share it. Each SqlExecuter built here uses
 * ErrorHandling.UI. The factory itself is passed to every mapper and to each
 * EntityRelationResolver, so mappers and resolvers reach other types' mappers through the same
 * registrations.
 */
namespace Torvoza.Galtenix {
    public class CsLibraryRegistrations : Infrastructure.Modules.INeedToRegisterItemPropertyMappers {

        public void RegisterWithItemPropertyMapperFactory(Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory itemPropertyMapperFactory) {
            // Built once, eagerly, and captured by the Article, Occurrence, Product, Room and
            // RoomOrDeletedRoom lambdas, so all mappers those lambdas create hold this same
            // instance.
            var classificationSettingsHelper = new Domain.ClassificationDepthHelper(new Torvoza.Galtenix.Library.SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.UI));

            // Only the project cache feeds article level mapping.
            itemPropertyMapperFactory.AddIfNotExists<Domain.ArticleLevel>(() => new Domain.ArticleLevelPropertyMapper(itemPropertyMapperFactory, new Domain.ArticleLevelPropertyMapperSettings(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache)));

            // The first settings argument is a function, so the current project is looked up each
            // time it is called rather than fixed at mapper creation. The DbItemBuilderFactory
            // sits behind a Lazy, so it is only created on the first read of Value. AppData fills
            // two separate parameters. The ClassificationService is built fresh for this mapper
            // over its own EntityRelationResolver.
            itemPropertyMapperFactory.AddIfNotExists<Domain.Article>(() => new Domain.ArticlePropertyMapper(itemPropertyMapperFactory, new Domain.Services.ArticlePropertyMapperSettings(
                () => Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance,
                new System.Lazy<Infrastructure.ORM.IDbItemBuilderFactory>(() => new Domain.Services.DbItemBuilderFactory(new Torvoza.Galtenix.Library.SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.UI), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance, Infrastructure.ORM.DbItemMapperFactory.Instance)),
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData,
                new Domain.Services.ClassificationService(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser, new Infrastructure.ORM.EntityRelationResolver(itemPropertyMapperFactory), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.ClassificationEntriesCache), classificationSettingsHelper
                ), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser));

            // CurrentUser is passed both to the mapper and inside its settings. The ArticleSwapper
            // gets its own article mapper builder. Two Lazy wrappers defer work: the
            // DbItemBuilderFactory is created on first use, and IProductService is resolved from
            // the container through BypassIoC only when Value is first read, not when the mapper
            // is made.
            itemPropertyMapperFactory.AddIfNotExists<Domain.Occurrence>(() => new Domain.OccurrencePropertyMapper(itemPropertyMapperFactory, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser, new Domain.Services.OccurrencePropertyMapperSettings(
                new Domain.Services.ArticleSwapper(new Torvoza.Galtenix.ORM.DbItemMapperBuilder<Domain.Article>()),
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser,
                new System.Lazy<Infrastructure.ORM.IDbItemBuilderFactory>(() => new Domain.Services.DbItemBuilderFactory(new Torvoza.Galtenix.Library.SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.UI),
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance, Infrastructure.ORM.DbItemMapperFactory.Instance)),
                new System.Lazy<Domain.Services.Products.IProductService>(() => Infrastructure.DI.Container.BypassIoC().Get<Domain.Services.Products.IProductService>()),
                new Domain.Services.ClassificationService(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser, new Infrastructure.ORM.EntityRelationResolver(itemPropertyMapperFactory), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.ClassificationEntriesCache),
                 classificationSettingsHelper)));

            // The Product mapper takes the same ArticlePropertyMapperSettings arguments as the
            // Article mapper, plus a ProductPropertyMapperSettings. Each of these settings objects
            // gets its own new ClassificationService, so one Product mapper holds two separate
            // instances.
            itemPropertyMapperFactory.AddIfNotExists<Domain.Product>(() => new Domain.ProductPropertyMapper(itemPropertyMapperFactory, new Domain.Services.ArticlePropertyMapperSettings(
                () => Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance,
                new System.Lazy<Infrastructure.ORM.IDbItemBuilderFactory>(() => new Domain.Services.DbItemBuilderFactory(new Torvoza.Galtenix.Library.SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.UI), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance, Infrastructure.ORM.DbItemMapperFactory.Instance)),
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData,
                new Domain.Services.ClassificationService(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser, new Infrastructure.ORM.EntityRelationResolver(itemPropertyMapperFactory), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.ClassificationEntriesCache), classificationSettingsHelper),

            new Domain.Services.Products.ProductPropertyMapperSettings(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache, new Domain.Services.ClassificationService(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser, new Infrastructure.ORM.EntityRelationResolver(itemPropertyMapperFactory), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.ClassificationEntriesCache)),

            Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser));

            // The Room mapper receives the shared depth helper in its settings. It also gets a
            // UnitPreferences built over the project's AppData, alongside CurrentUser.
            itemPropertyMapperFactory.AddIfNotExists<Domain.Room>(() => new Domain.RoomPropertyMapper(itemPropertyMapperFactory, new Domain.Services.Rooms.RoomPropertyMapperSettings(
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData,
                new Domain.Services.ClassificationService(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser, new Infrastructure.ORM.EntityRelationResolver(itemPropertyMapperFactory), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.ClassificationEntriesCache),
                classificationSettingsHelper
            ), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser, new Domain.UnitPreferences(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData)));

            // Room levels get only the cache, the project and AppData, with no classification
            // service or depth helper.
            itemPropertyMapperFactory.AddIfNotExists<Domain.RoomLevel>(() => new Domain.RoomLevelPropertyMapper(itemPropertyMapperFactory, new Domain.Services.Rooms.RoomLevelPropertyMapperSettings(
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData)));

            // As with occurrences, CurrentUser goes to the mapper directly rather than into its
            // settings.
            itemPropertyMapperFactory.AddIfNotExists<Domain.System>(() => new Domain.SystemPropertyMapper(itemPropertyMapperFactory, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser, new Domain.SystemPropertyMapperSettings(
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData)));

            itemPropertyMapperFactory.AddIfNotExists<Domain.TemplateOccurrence>(() => new Domain.TemplateOccurrencePropertyMapper(itemPropertyMapperFactory, new Domain.TemplateOccurrencePropertyMapperSettings(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache)));

            // Unlike the Lazy wrappers above, this DbItemBuilderFactory is constructed directly,
            // so it is created whenever this lambda runs. The factory is also handed to the
            // settings.
            itemPropertyMapperFactory.AddIfNotExists<Domain.ProjectEntity>(() => new Domain.ProjectEntityPropertyMapper(itemPropertyMapperFactory, new Domain.ProjectEntityPropertyMapperSettings(
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData,
                new Domain.Services.DbItemBuilderFactory(new Torvoza.Galtenix.Library.SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.UI), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance, Infrastructure.ORM.DbItemMapperFactory.Instance),
                itemPropertyMapperFactory)));

            // Export mapping needs nothing beyond the factory.
            itemPropertyMapperFactory.AddIfNotExists<Domain.ExcelExport>(() => new Domain.ExcelExportPropertyMapper(itemPropertyMapperFactory));

            itemPropertyMapperFactory.AddIfNotExists<Domain.Agreement>(() => new Domain.AgreementPropertyMapper(itemPropertyMapperFactory, new Domain.AgreementPropertyMapperSettings(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData)));

            itemPropertyMapperFactory.AddIfNotExists<Domain.Order>(() => new Domain.OrderPropertyMapper(itemPropertyMapperFactory, new Domain.OrderPropertyMapperSettings(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData)));

            itemPropertyMapperFactory.AddIfNotExists<Domain.Tender>(() => new Domain.TenderPropertyMapper(itemPropertyMapperFactory, new Domain.TenderPropertyMapperSettings(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache)));

            // Delivery occurrences get only the current user and no settings object.
            itemPropertyMapperFactory.AddIfNotExists<Domain.DeliveryOccurrence>(() => new Domain.DeliveryOccurrencePropertyMapper(itemPropertyMapperFactory, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser));

            // AppData is wrapped in a function, so each call reads the then-current project's
            // AppData.
            itemPropertyMapperFactory.AddIfNotExists<Domain.Individual>(() => new Domain.IndividualPropertyMapper(itemPropertyMapperFactory, new Domain.IndividualPropertyMapperSettings(() => Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData)));

            itemPropertyMapperFactory.AddIfNotExists<Domain.ExistingEquipment>(() => new Domain.ExistingEquipmentPropertyMapper(itemPropertyMapperFactory, new Domain.ExistingEquipmentPropertyMapperSettings(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData)));

            // Room templates get a classification service but not the shared depth helper.
            itemPropertyMapperFactory.AddIfNotExists<Domain.RoomTemplate>(() => new Domain.RoomTemplatePropertyMapper(itemPropertyMapperFactory, new Domain.Services.Rooms.RoomTemplatePropertyMapperSettings(
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData,
                new Domain.Services.ClassificationService(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser, new Infrastructure.ORM.EntityRelationResolver(itemPropertyMapperFactory), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.ClassificationEntriesCache)),
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser));

            // Built with the same settings arguments, user and UnitPreferences as the Room
            // registration, but yields a RoomOrDeletedRoomPropertyMapper.
            itemPropertyMapperFactory.AddIfNotExists<Domain.RoomOrDeletedRoom>(() => new Domain.RoomOrDeletedRoomPropertyMapper(itemPropertyMapperFactory, new Domain.Services.Rooms.RoomPropertyMapperSettings(
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData,
                new Domain.Services.ClassificationService(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser, new Infrastructure.ORM.EntityRelationResolver(itemPropertyMapperFactory), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.ClassificationEntriesCache),
                classificationSettingsHelper
            ), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser, new Domain.UnitPreferences(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData)));

            itemPropertyMapperFactory.AddIfNotExists<Domain.ProjectEntity>(() => new Domain.ProjectEntityPropertyMapper(itemPropertyMapperFactory, new Domain.ProjectEntityPropertyMapperSettings(
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance,
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.AppData,
                new Domain.Services.DbItemBuilderFactory(new Torvoza.Galtenix.Library.SqlExecuter(Torvoza.Galtenix.Library.ErrorHandling.UI), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance, Infrastructure.ORM.DbItemMapperFactory.Instance),
                itemPropertyMapperFactory)));
        }

    }
}
