using Desktop.Common.Uri;
using Ninject.Modules;
using Desktop.Systems.Uri;
using Desktop.Systems.Lists;

namespace Desktop.Systems.Configuration
{
    public class SystemNinjectModule : NinjectModule
    {
        /// <summary>
        /// Binds the system and component link handlers, with a new instance per resolve as the
        /// Ninject default.
        /// </summary>
        public override void Load()
        {
            Bind<ISystemUriHandler>().To<SystemUriHandler>();
            Bind<IComponentUriHandler>().To<ComponentUriHandler>();
            Bind<IComponentListFilterConditionManager>().To<ComponentListFilterConditionManager>();
        }
    }
}
