/*
 * Ninject module that maps the systems area's URI handlers, component list filter manager,
 * component dialog services and article persister to their concrete classes. Load runs when a
 * kernel loads the module. Ninject's default scope gives each request a new instance.
 */
using Desktop.Common.Uri;
using Ninject.Modules;
using Desktop.Systems.Uri;
using Desktop.Systems.Lists;
using Desktop.Systems.DialogServices;

namespace Desktop.Systems.Configuration
{
    public class SystemNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ISystemUriHandler>().To<SystemUriHandler>();
            Bind<IComponentUriHandler>().To<ComponentUriHandler>();
            Bind<IComponentListFilterConditionManager>().To<ComponentListFilterConditionManager>();
            // The component dialog's services (CreateSystemComponentCommand, CreateComponentCommand and
            // the dialog's view model ask for them; nothing bound them).
            Bind<ISystemComponentDialogService>().To<SystemComponentDialogService>();
            Bind<ISystemComponentDialogDataProvider>().To<SystemComponentDialogDataProvider>();
            // The article-level dialog service and the article persister share the module with the
            // component dialog bindings.
            Bind<IArticleLevelSelectionDialogService>().To<ArticleLevelSelectionDialogService>();
            Bind<IArticlePersister>().To<ArticlePersister>();
        }
    }
}
