/*
 * Registers the desktop's shared services in a Ninject kernel. Most entries are direct
 * interface-to-class bindings; where the implementation depends on the request, a factory method
 * builds it instead. For the open generic filter, column-filter and property-pane interfaces,
 * those methods find an entity type from the generic argument or from the chain of requests. They
 * then resolve a closed generic or an entity-specific class from the same kernel. A few services
 * are singletons, and some are exposed as Func delegates so that consumers resolve them only when
 * they call the delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Classification;
using Desktop.Common.Commands;
using Desktop.Common.GaltenixLog;
using Desktop.Common.Extensions;
using Desktop.Common.FilterConditions;
using Desktop.Common.Lists.Saver;
using Desktop.Common.PaneTitles;
using Desktop.Common.Perspective;
using Desktop.Common.Property;
using Desktop.Common.Sync;
using Desktop.Common.Uri;
using Domain;
using Domain.Services.FilterConditions;
using Domain.Services.FilterConditions.Providers;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Frontend.Infrastructure;
using Frontend.Infrastructure.FileServices;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Services;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;

namespace Desktop.Common.Configuration
{
    public class SharedDesktopCommonNinjectModule : NinjectModule
    {
        /// <summary>
        /// Maps an entity type to its own filter group provider class.
        /// CreateFilterGroupProviderByType uses this map; any entity type not listed here gets an
        /// EmptyFilterGroupProvider closed over that type instead.
        /// </summary>
        private static readonly Dictionary<Type, Type> TypeSpecificFilterGroupProviderMap = new Dictionary<Type, Type>
        {
            { typeof(Occurrence), typeof(OccurrenceFilterGroupProvider) },
            { typeof(Article), typeof(ArticleFilterGroupProvider) },
            { typeof(Room), typeof(RoomFilterGroupProvider) }
        };

        /// <summary> Loads the module into the kernel. </summary>
        public override void Load()
        {
            // The non-generic data provider is built by hand in ColumnBuilderNinjectFactory from
            // empty builders. The generic version on the next line is left to normal constructor
            // injection.
            Bind<IAttributeDataProvider>().ToMethod(ColumnBuilderNinjectFactory.CreateAttributeDataProvider);
            Bind(typeof(IAttributeDataProvider<>)).To(typeof(AttributeDescriptorDataProvider<>));

            Bind<IColumnPersisterManager>().To<ColumnPersisterManager>();
            Bind<IReadOnlyRuleProvider>().To<NeverReadOnlyRuleProvider>();
            Bind(typeof(IContextAwareAttributeFactory<>)).To(typeof(GridAttributeFactory<>));

            // Rebuilt on each resolution from the current user preference, so a changed maximum
            // column count is seen by providers created afterwards.
            Bind<AttributePickerConfiguration>().ToMethod(CreateConfiguration);

            // One factory serves every closed IColumnFilterManager<T>. It resolves the matching
            // ColumnFilterManager<T> for the entity type it derives.
            Bind(typeof(IColumnFilterManager<>)).ToMethod<IColumnFilterManager>(CreateFilterManagerFor);
            Bind(typeof(IFilterConditionProvider<>)).To(typeof(FilterConditionProvider<>));
            Bind<IColumnFilterViewModelFactory>().To<ColumnFilterViewModelFactory>();
            Bind<IFilterConditionDbFilterFactory>().To<FilterConditionDbFilterFactory>();
            // The provider is chosen by the entity behind the outermost request, not by the
            // generic argument asked for.
            Bind(typeof(IFilterGroupProvider<>)).ToMethod(CreateFilterGroupProviderByType);

            Bind<IMessageBoxService>().To<MessageBoxService>();
            Bind<Dialogs.ISaveFileDialogService>().To<Dialogs.SaveFileDialogService>();
            Bind<Dialogs.ISimpleDialogService>().To<Dialogs.SimpleDialogService>();

            Bind(typeof(ISyncFilterResultViewModelFactoryT<,>)).To(typeof(SyncFilterResultViewModelFactory<,>));
            // The occurrence comparison panes' rows (nothing bound them).
            Bind<Occurrences.ExternalComparison.Rows.IOccurrenceMatchResultRowViewModelProvider>().To<Occurrences.ExternalComparison.Rows.OccurrenceMatchResultRowViewModelProvider>();
            Bind<Occurrences.ExternalComparison.Rows.IOccurrenceMatchResultRowViewModelFactory>().To<Occurrences.ExternalComparison.Rows.OccurrenceMatchResultRowViewModelFactory>();

            // A class that asks for IContext receives the context of the request that is
            // constructing it, which is the parent of the IContext request itself.
            Bind<IContext>().ToMethod(c => c.Request.ParentContext);

            Bind<IRegistryProxy>().To<RegistryProxy>();
            Bind<IFileServicePreferences>().To<FileServicePreferences>();
            Bind<Files.IFilePersisterServiceFactory>().To<Files.FilePersisterServiceFactory>();

            // Together with the Func below, every call of the delegate returns the same singleton
            // handler, resolved only when the delegate is first called.
            Bind<IUriActivationHandler>().To<UriActivationHandler>().InSingletonScope();
            Bind<Func<IUriActivationHandler>>().ToMethod(context => () => context.Kernel.Get<IUriActivationHandler>());

            Bind<IUriComposer>().To<UriComposer>().InSingletonScope();
            // Resolution of the mapper is deferred until the delegate is invoked, so each call
            // asks the kernel again.
            Bind<Func<UriHandlerMapper>>().ToMethod(context => () => context.Kernel.Get<UriHandlerMapper>());

            Bind<IClassificationTreeWidgetBoldManager>().To<DefaultClassificationTreeWidgetBoldManager>();

            // GaltenixClient.Current is read once, when the module loads, and that instance is
            // handed out from then on.
            Bind<IGaltenixClientApplication>().ToConstant(Frontend.Infrastructure.GaltenixClient.Current);

            Bind<ITitleGenerationRules>().To<TitleGenerationRules>().InSingletonScope();

            Bind<LogManager>().ToSelf().InSingletonScope();

            // IPropertyPaneSelectionProvider<T> is resolved per model type through the method
            // below.
            Bind(typeof(IPropertyPaneSelectionProvider<>)).ToMethod(CreatePropertyPaneSelectionChangeNotifier);
        }

        /// <summary>
        /// The requested interface has one generic argument, so Single yields the model type.
        /// Article gets its own provider class; every other type T gets
        /// MediatorSelectionProvider&lt;T&gt; from the kernel.
        /// </summary>
        private static object CreatePropertyPaneSelectionChangeNotifier(IContext context)
        {
            var modelType = context.GenericArguments.Single();

            if(modelType == typeof(Article))
            {
                return context.Kernel.Get<ArticleMediatorSelectionProvider>();
            }

            return context.Kernel.Get(typeof(MediatorSelectionProvider<>).MakeGenericType(modelType));
        }

        /// <summary>
        /// First walks up ParentContext links to the root context, so the lookup starts from the
        /// outermost request. The type obtained there is treated as the view model, and its entity
        /// type picks the provider. A null entity type throws InvalidOperationException.
        /// </summary>
        private static object CreateFilterGroupProviderByType(IContext context)
        {
            while(context.Request.ParentContext != null)
            {
                context = context.Request.ParentContext;
            }

            var viewModelType = context.GetOuterMostParentRequestService();
            var entityType = viewModelType.GetEntityType();
            if(entityType == null)
            {
                throw new InvalidOperationException("Unable to determine entity type for use by viewmodel type " + viewModelType.Name);
            }

            // For example, Room finds RoomFilterGroupProvider in the map, while an unlisted entity
            // E resolves EmptyFilterGroupProvider<E>.
            if(!TypeSpecificFilterGroupProviderMap.ContainsKey(entityType))
            {
                return context.Kernel.Get(typeof(EmptyFilterGroupProvider<>).MakeGenericType(entityType));
            }

            // The cast means a mapped class that does not implement IFilterGroupProvider throws
            // InvalidCastException here.
            return (IFilterGroupProvider)context.Kernel.Get(TypeSpecificFilterGroupProviderMap[entityType]);
        }

        /// <summary>
        /// If the requested service is itself generic, such as IColumnFilterManager&lt;Room&gt;,
        /// the entity type comes from it directly. Otherwise it comes from the outermost parent
        /// request's service type. If no entity type can be found, InvalidOperationException is
        /// thrown.
        /// </summary>
        private static IColumnFilterManager CreateFilterManagerFor(IContext context)
        {
            Type gridType = null;
            var requested = context.Request.Service;
            if(!requested.IsGenericType)
            {
                requested = context.GetOuterMostParentRequestService();
            }

            gridType = requested.GetEntityType();
            if(gridType == null)
            {
                throw new InvalidOperationException("Unable to determine entity type for use by service type " + requested.Name);
            }

            return (IColumnFilterManager)context.Kernel.Get(typeof(ColumnFilterManager<>).MakeGenericType(gridType));
        }

        private static AttributePickerConfiguration CreateConfiguration(IContext context)
        {
            var prefs = context.Kernel.Get<IUserPreferenceService>();
            return new AttributePickerConfiguration(prefs.GetMaxListColumns());
        }
    }
}
