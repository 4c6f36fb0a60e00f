using Frontend.Infrastructure;
using Frontend.WPF.Utils;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using Torvoza.Galtenix.Classes;
using Domain;
using Domain.Services;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Preferences;
using Desktop.Common;
using Torvoza.Galtenix.SYVARO;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Configuration
{
    public class OrmNinjectModule : NinjectModule
    {
        public override void Load()
        {
            // bind generically typed db item builder
            Bind(typeof(IDbItemBuilder<>)).ToMethod(CreateBuilder);

            // bind generically typed db item builder (default, since can't use UI)
            Bind(typeof(DbItemBuilder<>)).ToMethod(CreateBuilder);

            // item property mapper factory
            Bind<IItemPropertyMapperFactory>().ToMethod(GetItemPropertyMapperFactory);

            // bind attribute from mapper when article config manager is needed
            Bind<IConfigurationAttributeDefinitionManager<Domain.Article>>()
                .To<Integration.Ifc.Articles.ArticleConfigurationAttributeDefinitionManager>()
                .InTransientScope();

            // bind attribute from mapper when room config manager is needed
            Bind<IConfigurationAttributeDefinitionManager<Domain.Room>>()
                .To<Integration.Ifc.Room.RoomConfigurationAttributeDefinitionManager>()
                .InTransientScope();

            // bind sql executer
            Bind<ISqlExecuterWithParams>()
                .ToMethod(ct => GetSqlExecuter());

            // bind item mapper factory
            Bind<IDbItemMapperFactory>().To<DbItemMapperFactory>().InSingletonScope();

            // bind generically typed dbitem mapper
            Bind(typeof(DbItemMapper<>)).ToMethod(CreateItemMapper);

            // bind generically typed dbitem mapper interface
            Bind(typeof(IDbItemMapper<>)).ToMethod(CreateItemMapper);

            // item persister
            Bind(typeof(IDbItemPersister<>)).To(typeof(DbItemPersisterBase<>));

            // The persister factories the desktop commands and domain services take (011 CreateComponentInSystemCommand,
            // 009's exports, 013 Systems.DeleteComponentService behind 007 DeleteOccurrenceCommand); nothing bound them.
            Bind<IDbItemPersisterFactory>().To<DbItemPersisterFactory>();
            Bind<IMultiDbItemPersisterFactory>().To<MultiDbItemPersisterFactory>();

            // 013 CreateOccurrenceService's lookup of the item an occurrence is made for by id (010's create-occurrence commands).
            Bind<ResolveItemIdToObject>().ToMethod(c => new ResolveItemIdToObject(id => c.Kernel.Get<IDbItemBuilder<Domain.Article>>().GetItem(id)));

            // The persister the importer service (ImporterService<>) takes: the import persister.
            Bind(typeof(IImportPersister<>)).To(typeof(ImportPersister<>));
        }

        private static IDbItemMapper CreateItemMapper(IContext context)
        {
            // GenericArguments[0] is the T of the requested DbItemMapper<T> or IDbItemMapper<T>.
            return context.Kernel.Get<IDbItemMapperFactory>().Get(context.GenericArguments[0]);
        }

        private static DbItemBuilder CreateBuilder(IContext context)
        {
            return context.Kernel.Get<IDbItemBuilderFactory>().Get(context.GenericArguments[0]);
        }

        private static IItemPropertyMapperFactory GetItemPropertyMapperFactory(IContext context)
        {
            // Always the shared static instance, regardless of the requesting context.
            return LegacyItemPropertyMapperFactory.Instance;
        }

        private static ISqlExecuterWithParams GetSqlExecuter()
        {
            // A new executer per resolution, reporting errors through the UI.
            return new SqlExecuter(ErrorHandling.UI);
        }
    }
    public class SecurityNinjectModule : NinjectModule
    {
        public override void Load()
        {
            // Each user interface resolves to the current project's user at resolution time, so
            // switching projects changes what later resolutions get.
            Bind<Domain.IUser>().ToMethod(c => ProjectBase.CurrentInstance.CurrentUser);
            Bind<IUserPermission>().ToMethod(c => ProjectBase.CurrentInstance.CurrentUser);
            Bind<IUserResponsibilities>().ToMethod(c => ProjectBase.CurrentInstance.CurrentUser);
            Bind<IUserInfo>().ToMethod(c => ProjectBase.CurrentInstance.CurrentUser);
            Bind<IUserIdentity>().ToMethod(c => ProjectBase.CurrentInstance.CurrentUser);
            // The logged-in user's name, read at each call (FilterDefinitionService, UserLogin).
            Bind<GetCurrentUserName>().ToMethod(c => () => ProjectBase.CurrentInstance.CurrentUser.UserName);
        }
    }
    public class SharedAddinsNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ISqlExecuter>().To<SqlExecuter>();
        }
    }
    public class SharedCsLibraryModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IUserClassificationEntriesCache>().ToMethod(GetClassificationEntriesCache);

            // Bound by no module, one class each; the plug-ins (and the client) load this module: 015/026 attribute
            // configuration dialogs and sync view models, 026 ArticleSync/SystemSync/OpenEquipment, OpenOccurrenceCommand,
            // RevitExternalRoomAttributeManager.Create (the room values of the Revit room sync).
            Bind<ViewModel.IAttributeConfigurationEditViewModelFactory>().To<ViewModel.AttributeConfigurationEditViewModelFactory>();
            Bind<Addins.Syncing.ICategoryConfigurationGroupFactory>().To<Addins.Syncing.CategoryConfigurationGroupFactory>();
            Bind<Addins.Syncing.ICategorySelectionRegistryPersister>().To<Addins.Syncing.CategorySelectionRegistryPersister>();
            Bind<Addins.Syncing.ICategoryRegistryKeyGenerator>().To<Addins.Syncing.CategoryRegistryKeyGenerator>();
            Bind<Services.Domain.IOccurrenceRoomService>().To<Services.Domain.OccurrenceRoomService>();
            Bind<IUnitPreferences>().To<UnitPreferences>();
        }

        private static IUserClassificationEntriesCache GetClassificationEntriesCache(IContext ct)
        {
            return ProjectBase.CurrentInstance.ClassificationEntriesCache;
        }
    }
    public class UtilsNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IUiThreadMarshaller>().To<UiThreadMarshaller>();
            Bind<IUserPreferenceService>().ToMethod(_ => GetUserPreferenceService());
            Bind<IDbPreferenceService>().ToMethod(_ => GetDbPreferenceService());
        }

        private static IUserPreferenceService GetUserPreferenceService()
        {
            // User and database preferences both resolve to the same AppData object of the current
            // project.
            return ProjectBase.CurrentInstance.AppData;
        }

        private static IDbPreferenceService GetDbPreferenceService()
        {
            return ProjectBase.CurrentInstance.AppData;
        }
    }
}
