/*
 * Registers the Ninject bindings that tie the shared desktop and IFC services to the currently
 * open project. The project-bound services are bound with ToMethod, so ProjectBase.CurrentInstance
 * and its connection are read at each resolution rather than once at load. The Func bindings defer
 * that lookup further, to each call of the delegate, and the IFC delegates check the IFC
 * connection on each call. ExternalDataSourceRegistry and CategoryGroups are singletons, while the
 * other type bindings use Ninject's default transient scope.
 */
using System;
using System.Windows;
using Desktop.Common.Classification;
using Desktop.Common.Navigation;
using Desktop.Common.Notification;
using Desktop.Common.Perspective;
using Desktop.Common.Property.Providers;
using soltaDex.edmiCOM;
using Infrastructure.Data;
using Integration.Concepts.ConnectionStatus;
using Integration.IFC.Articles.Configuration;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Edm;
using Ninject;
using Ninject.Modules;
using SYVARO.ExternalSystems.IFC;
using SYVARO.Navigation;

namespace SYVARO.Configuration
{
    public class Midafen2Module : NinjectModule
    {
        public override void Load()
        {
            // The delegate keeps the activation context and fetches IPerspectiveManager from its
            // kernel on every call, so it returns the perspective current at call time.
            Bind(typeof (Func<PerspectiveTypes>)).ToMethod(GetCurrentPerspective);
            Bind(typeof (Window)).ToMethod(o => GetDialogOwner());

            Bind<ProjectBase>().ToMethod(o => GetProjectBase());
            Bind<Func<RemoteQuery>>().ToMethod(o => GetIFCRemoteQueryFunc());
            Bind(typeof (ISqlConnection)).ToMethod(o => GetSqlConnection());

            Bind<IClassificationTreeContextMenuItemsProvider>().To<ClassificationTreeContextMenuItemsProvider>();
            // Each resolution hands out a new delegate; the IFC connection check runs only when
            // that delegate is invoked.
            Bind<Func<IIfcObjectStore>>().ToMethod(o => GetIfcObjectStore());
            Bind<IExternalDataSourceRegistry>()
                .To<ExternalDataSourceRegistry>().InSingletonScope();
            Bind<IIfcArticleConfigurationProvider>().To<IfcArticleConfigurationProvider>();

            Bind<IPropertyPanelProviderRepository>().To<PropertyPanelProviderRepository>();
            Bind<INavigationPaneViewModelProvider>().To<Desktop.Articles.Navigation.ArticleNavigationPaneViewModelProvider>();
            // The finishes window's view model takes these; one CategoryGroups ([Singleton]) so the
            // view model and the occurrence services group rows under the same group objects.
            Bind<Finishes.IEquipmentListTypes>().To<Finishes.EquipmentListTypes>();
            Bind<Finishes.ICategoryGroups>().To<Finishes.CategoryGroups>().InSingletonScope();
        }

        private static Func<PerspectiveTypes> GetCurrentPerspective(Ninject.Activation.IContext ct)
        {
            return () => ct.Kernel.Get<IPerspectiveManager>().CurrentPerspective;
        }

        private static Window GetDialogOwner()
        {
            return Mediator.Instance.Views.DialogOwner;
        }

        private static Func<IIfcObjectStore> GetIfcObjectStore()
        {
            return () =>
                {
                    ThrowIfNotConntectedToIfc();
                    return IfcObjectStore.GetInstance(GetIFCRemoteQuery());
                };
        }

        private static Func<RemoteQuery> GetIFCRemoteQueryFunc()
        {
            return () => GetIFCRemoteQuery();
        }

        private static RemoteQuery GetIFCRemoteQuery()
        {
            ThrowIfNotConntectedToIfc();
            // The cast expects the current project to be a Project; any other ProjectBase subtype
            // throws InvalidCastException here.
            return ((Project) ProjectBase.CurrentInstance).EDM.Query;
        }

        private static ProjectBase GetProjectBase()
        {
            return ProjectBase.CurrentInstance;
        }

        private static ISqlConnection GetSqlConnection()
        {
            return ProjectBase.CurrentInstance.Connection;
        }

        private static void ThrowIfNotConntectedToIfc()
        {
            // Both IFC paths reach this check; the object-store path runs it twice, once directly
            // and once through GetIFCRemoteQuery.
            if (!ProjectBase.CurrentInstance.ConnectedToIfc)
                throw new InvalidOperationException("Can't do this unless conntected to ifc.");
        }
    }
}
