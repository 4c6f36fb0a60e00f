/*
 * Registers desktop services whose instance depends on which perspective is asking for it. The
 * messenger, perspective module, command factory and ModuleType bindings resolve through factory
 * methods. These ask IPerspectiveNinjectHelper for the requesting perspective and IModuleManager
 * for the live module, so they only give useful results once a module or dialog exists. Several
 * services have an unconditional binding plus a conditional one for the System perspective or for
 * attributed classes, and Ninject prefers the conditional one when its condition matches.
 */
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Configuration;
using Desktop.Common.Firms.Import;
using Desktop.Common.Firms.ViewModels;
using Desktop.Common.FilterConditions;
using Desktop.Common.MainViews;
using Desktop.Common.MainViews.Dialogs;
using Desktop.Common.Navigation;
using Desktop.Common.Navigation.FilterConditionViewModels;
using Desktop.Common.Notification;
using Desktop.Common.Occurrences;
using Desktop.Common.Occurrences.Import;
using Desktop.Common.Perspective;
using Desktop.Common.Products;
using Desktop.Common.Property.Model;
using Desktop.Common.Specification.ViewModels;
using Desktop.Systems.Products;
using Domain;
using Domain.Services.FilterConditions.Providers;
using Galtenix.Client.GlobalEvents;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using System;
using System.Diagnostics;
using Desktop.Common.Classification;
using Desktop.Common.Systems;
using GlobalEventListener = Galtenix.Client.GlobalEvents.GlobalEventListener;

namespace Galtenix.Client.Configuration
{
    public class DesktopCommonNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IMessenger>().ToMethod(context => MessengerList.Instance.GetOrAddForCurrentPerspective(context));
            // The Func bindings defer the lookup to each delegate call, so the holder gets the
            // messenger or perspective for the state at call time, not at injection time.
            Bind<Func<IMessenger>>().ToMethod(context => () => MessengerList.Instance.GetOrAddForCurrentPerspective(context));
            Bind<IPerspectiveModule>().ToMethod(GetCurrentPerspective);
            Bind<Func<IPerspectiveModule>>().ToMethod(context => () => GetCurrentPerspective(context));

            // Replaces the plain IPerspectiveModule binding whenever the injected class carries
            // NeedsDialogParametersAttribute, because Ninject prefers a matching conditional
            // binding.
            Bind<IPerspectiveModule>().ToMethod(context => Frontend.Infrastructure.DI.Container.Instance.Get<DialogPerspectiveModule>()).WhenClassHas<NeedsDialogParametersAttribute>();

            Bind<IFilterConditionViewModelFactory>().To<FilterConditionViewModelFactory>().InSingletonPerPerspectiveScope();

            Bind<IPerspectiveFilterConditionManager>().To<PerspectiveFilterConditionManager>().InSingletonPerPerspectiveScope();

            // These two have no scope, so they are transient and each resolution builds a new
            // manager.
            Bind<IOccurrenceListFilterConditionManager>().To<OccurrenceListFilterConditionManager>();
            Bind<IProductListFilterConditionManager>().To<ProductListFilterConditionManager>();

            Bind<IProductListFilterConditionManager>().To<SystemPerspectiveProductListFilterConditionManager>().WhenInPerspective(ModuleType.System);

            Bind<IClassificationTreeWidgetBoldManager>().To<SystemClassificationTreeWidgetBoldManager>().WhenInPerspective(ModuleType.System);

            // Perspectives without a provider of their own get one with no conditions; the
            // service is not generic, so the provider is closed here (its entity type is not read).
            Bind<IPerspectiveFilterGroupProvider>().To<EmptyFilterGroupProvider<object>>();
            // Lets any class take ModuleType as a constructor argument; the value comes from the
            // helper's walk over the request context rather than from a fixed setting.
            Bind<ModuleType>().ToMethod(context => context.Kernel.Get<IPerspectiveNinjectHelper>().GetPerspectiveFromContext(context));
            Bind<ICommandFactory>().ToMethod(CreateCommandFactory);
            
            Bind<IRoomGroupRdsViewFilterManager>().To<RoomGroupRdsViewFilterManager>().InSingletonScope();
            Bind<IViewsHandler>().To<ViewsHandler>();

            Bind<GlobalEventListener>().ToSelf().InSingletonScope();

            Bind<IDynElementGroupBuilder>().To<ElementGroupBuilder>();
        }

        /// <summary>
        /// When the perspective has no main view but a dialog mediator is present, this falls back
        /// to a dialog module with an empty views handler. When neither exists, the null from the
        /// module manager is returned.
        /// </summary>
        private static IPerspectiveModule GetCurrentPerspective(IContext context)
        {
            var moduleType = context.Kernel.Get<IPerspectiveNinjectHelper>().GetPerspectiveFromContext(context);
            var mainView = context.Kernel.Get<IModuleManager>().GetPerspectiveModule(moduleType);

            if (mainView == null && DialogStatus.GetDialogMediator() != null)
            {
                // Create a DialogPerspectiveModule if there is no main view and a dialog is open.
                return new DialogPerspectiveModule(new EmptyViewsHandler());
            }

            return mainView;
        }

        [Conditional("DEBUG")]
        private static void ThrowIfNull(IPerspectiveModule mainView)
        {
            mainView.ThrowIfNull("mainView");
        }

        private static ICommandFactory CreateCommandFactory(IContext context)
        {
            // A null CurrentModule fails the type test, so the plain CommandFactory is used before
            // any module is active.
            if (context.Kernel.Get<IModuleManager>().CurrentModule is IPerspectiveModule)
            {
                return context.Kernel.Get<PerspectiveCommandFactory>();
            }
            
            return context.Kernel.Get<CommandFactory>();
        }
    }
}
