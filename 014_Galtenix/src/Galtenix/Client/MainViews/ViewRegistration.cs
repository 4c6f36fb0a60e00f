/*
 * Turns the registered view configurations into modules and adds them to the module manager. The
 * constructor validates every custom configuration, lists the discovered IModule types and keeps
 * only the configurations available to the current user. RegisterPerspectives must then be called
 * to build and add one module for each kept configuration. A configuration's module type is the
 * first discovered type whose base class's first generic argument is an interface the
 * configuration implements.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Infrastructure.Extensions;
using Infrastructure.TypeDiscovery;

using Desktop.Common.MainViews;
using Desktop.Common.Notification;

using Galtenix.Client.MainViews.Configuration;
using Galtenix.Client.MainViews.ViewTypes;
using Frontend.Infrastructure;

namespace Galtenix.Client.MainViews
{
    internal class ViewRegistration
    {
        private readonly IModuleManager moduleManager;

        private readonly List<Type> types;
        private readonly List<IViewConfiguration> mainViewConfigurations;

        public ViewRegistration(IModuleManager moduleManager,
            IInstancesOf<IViewConfiguration> configurations,
            ITypeDiscoverer discover)
        {
            // Validation covers all configurations, including ones the user cannot see, before any
            // are filtered out.
            ValidateConfigurations(configurations);
            this.moduleManager = moduleManager;
            types = discover.FindMultiple<IModule>().ToList();
            mainViewConfigurations = new List<IViewConfiguration>();
            // Availability is read only once, so a later permission change neither adds nor
            // removes modules.
            mainViewConfigurations.AddRange(configurations.Where(p => p.AvailableToCurrentUser));
        }

        /// <summary>
        /// Modules are added in the order the configurations were kept, and a second call would add
        /// every module again.
        /// </summary>
        public void RegisterPerspectives()
        {
            foreach (var perspectiveConfiguration in mainViewConfigurations)
            {
                IModule view = GetViewFromConfiguration(perspectiveConfiguration);
                moduleManager.AddModule(view);
            }
        }

        private static void ValidateConfigurations(IInstancesOf<IViewConfiguration> configurations)
        {
            var customMainViewValidator = new CustomMainViewValidator();
            configurations.Where(config => config is ICustomViewConfiguration)
                .ForEach(c => customMainViewValidator.Validate((ICustomViewConfiguration) c));
        }

        private IModule GetViewFromConfiguration(IViewConfiguration perspectiveConfiguration)
        {
            var interfaces = perspectiveConfiguration.GetType().GetInterfaces();
            // For example, MidafenConfiguration implements ICustomViewConfiguration, and
            // CustomModule derives from Module<ICustomViewConfiguration>, so CustomModule is
            // chosen. First throws InvalidOperationException when no type matches, and when
            // several match, discovery order decides.
            var moduleType =
                types.Where(type => type.BaseType.GenericTypeArguments.Any())
                    .First(type => interfaces.Contains(type.BaseType.GenericTypeArguments.First()));

            IModule view;
            // PerspectiveModule alone needs a second constructor argument, an IViewsHandler taken
            // from the DI container; CreateInstance picks the constructor that fits the given
            // arguments.
            if (moduleType == typeof(PerspectiveModule))
            {
                view = (IModule) Activator.CreateInstance(moduleType, perspectiveConfiguration,
                    Frontend.Infrastructure.DI.Container.Instance.Get<IViewsHandler>());
            }
            else
            {
                view = (IModule) Activator.CreateInstance(moduleType, perspectiveConfiguration);
            }

            return view;
        }
    }
}
