/*
 * Routes application-wide messenger requests to the dialogs, modules and services that carry them
 * out. The constructor stores the injected services and factories, then subscribes one handler per
 * event type on GlobalMessenger, so creating an instance is what turns the routing on. Several
 * handlers answer by writing results back onto the request object (selected attributes, success
 * flags) or by invoking a callback that the request carries. The publisher reads those results
 * after the handler returns. Other handlers switch the current module, clear and re-warm caches,
 * report unwrapped async exceptions, or save and close a connected IFC data source.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using Desktop.Articles.Dialogs;
using Desktop.Common;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Desktop.Common.Property;
using Desktop.Common.Uri;
using Desktop.Ifc.Commands;
using Desktop.Rooms.EquipmentList;
using Desktop.Rooms.IntegrityRules;
using Domain;
using Domain.Services.IntegrityRules;
using Galtenix.Client.MainViews.Configuration;
using Galtenix.Client.MainViews.Firms;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Events;
using Frontend.Infrastructure.Multithreading;
using static Frontend.Infrastructure.Notification.Messenger;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Infrastructure.Caching;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Integration;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.ConnectionStatus;
using Integration.Ifc;
using Languages;

namespace Galtenix.Client.GlobalEvents
{
    internal class GlobalEventListener
    {
        private readonly IModuleManager moduleManager;
        private readonly GetMainWindow getMainWindow;
        /// <summary>
        /// The Func fields are invoked on each request rather than once at construction, so each
        /// use gets whatever the factory returns at that moment.
        /// </summary>
        private readonly Func<IUriActivationHandler> uriActivationHandler;
        private readonly Func<SelectArticleWithSuggestionDialogViewModel> selectMultipleArticlesDialogFactory;
        private readonly IProject project;
        private readonly ISqlExecuter executer;
        private readonly IUserPreferenceService preferenceService;
        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly Func<ICommonRoomDialogs> commonRoomDialogsFactory;
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private readonly IIfcFileStatus ifcFileStatus;
        private readonly IMessageBoxService messageBoxService;
        private readonly IInjectionFactory<IListExporter> listExporterFactory;

        public GlobalEventListener(
            IModuleManager moduleManager,
            GetMainWindow getMainWindow,
            Func<IUriActivationHandler> uriActivationHandler,
            Func<SelectArticleWithSuggestionDialogViewModel> selectMultipleArticlesDialogFactory,
            IProject project,
            ISqlExecuter executer,
            IUserPreferenceService preferenceService,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            Func<ICommonRoomDialogs> commonRoomDialogsFactory,
            IExternalDataSourceRegistry dataSourceRegistry,
            IIfcFileStatus ifcFileStatus,
            IMessageBoxService messageBoxService,
            IInjectionFactory<IListExporter> listExporterFactory)
        {
            this.moduleManager = moduleManager;
            this.getMainWindow = getMainWindow;
            this.uriActivationHandler = uriActivationHandler;
            this.selectMultipleArticlesDialogFactory = selectMultipleArticlesDialogFactory;
            this.project = project;
            this.executer = executer;
            this.preferenceService = preferenceService;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.commonRoomDialogsFactory = commonRoomDialogsFactory;
            this.dataSourceRegistry = dataSourceRegistry;
            this.ifcFileStatus = ifcFileStatus;
            this.messageBoxService = messageBoxService;
            this.listExporterFactory = listExporterFactory;

            // Subscriptions come after every field is assigned, so a handler that runs finds all
            // its dependencies set.
            GlobalMessenger.SubscribeTo<CacheClearEvent>(ClearNamedCaches);
            GlobalMessenger.SubscribeTo<RequestFirmsPerspective>(OpenFirmsPerspective);
            GlobalMessenger.SubscribeTo<RequestGraphicalFunctionPlanner>(OpenGraphicalFunctionPlanner);
            GlobalMessenger.SubscribeTo<RequestHelpAbout>(OpenHelpAboutView);
            GlobalMessenger.SubscribeTo<RequestSelectMultipleRoomsDialog>(OpenSelectMultipleRoomsDialog);
            GlobalMessenger.SubscribeTo<RequestSelectSingleRoomDialog>(OpenSelectSingleRoomDialog);
            GlobalMessenger.SubscribeTo<RequestSelectMultipleArticlesDialog>(OpenSelectMultipleArticlesDialog);
            GlobalMessenger.SubscribeTo<RequestSelectArticleMultipleWithPermissionDialog>(SelectArticleMultipleWithPermissions);
            GlobalMessenger.SubscribeTo<RequestSelectSingleRoomFunctionEvent>(SelectSingleRoomFunction);
            GlobalMessenger.SubscribeTo<RequestSelectMultipleAttributesDialog>(SelectMultipleAttributes);
            GlobalMessenger.SubscribeTo<RequestSelectSingleAttributeDialog>(SelectSingleAttribute);
            GlobalMessenger.SubscribeTo<UriActivationEvent>(UriActivation);
            // The generic handler is subscribed twice, once per closed occurrence type, because
            // each closed event type is a separate message type.
            GlobalMessenger.SubscribeTo<RequestOccurrencePropertyDialogEvent<Occurrence>>(OpenOccurrencePropertyPaneAsDialog);
            GlobalMessenger.SubscribeTo<RequestOccurrencePropertyDialogEvent<TemplateOccurrence>>(OpenOccurrencePropertyPaneAsDialog);
            GlobalMessenger.SubscribeTo<AsyncExceptionEvent>(OnAsyncExceptionEvent);
            GlobalMessenger.SubscribeTo<OpenIfcFile>(ExecuteOpenIfcFileCommand);
            GlobalMessenger.SubscribeTo<RequestIntegrityRuleCheckResultListDialog>(OpenIntegrityRuleCheckResultListDialog);
            GlobalMessenger.SubscribeTo<CloseIfcConnectionEvent>(OnCloseIfcConnection);
        }

        /// <summary>
        /// Builds an attribute provider from the property mapper for request.ForType and the
        /// request's rule provider, then shows the single-select picker modally. On a successful
        /// close it sets WasDialogClosedSuccessfully and SelectedAttribute on the request. On
        /// cancel both keep their earlier values.
        /// </summary>
        private void SelectSingleAttribute(RequestSelectSingleAttributeDialog request)
        {
            SingleSelectAttributePickerView dialog = new SingleSelectAttributePickerView();
            // The view creates its own view model; the cast throws InvalidCastException if the
            // DataContext has another type.
            SingleSelectAttributePickerViewModel vm = (SingleSelectAttributePickerViewModel) dialog.DataContext;

            IItemPropertyMapper mapper = propertyMapperFactory.Get(request.ForType);

            // The picker's column limit comes from the user's max-list-columns preference.
            AttributeDescriptorDataProvider dataProvider = new AttributeDescriptorDataProvider(
                AvailableAttributeHierarchyBuilder.Create(mapper, request.RuleProvider),
                new NeverReadOnlyRuleProvider(),
                new AttributeFactory(
                    ItemPropertyMapperAttributeDescriptorBuilder.Create(mapper)),
                new AttributePickerConfiguration(preferenceService.GetMaxListColumns()));

            // The request's filter limits which attributes are offered as available.
            dataProvider.RegisterIsAvailableAttributeFilter(request.AvailableAttributesFilter);

            vm.Populate(dataProvider);
            if (new DialogHelper().ShowModal(dialog, vm, request.DialogTitle, dialog.DefaultWidth, dialog.DefaultHeight))
            {
                request.WasDialogClosedSuccessfully = true;
                request.SelectedAttribute = vm.GetSelectedAttribute();
            }
        }

        /// <summary>
        /// Uses the same provider setup as the single picker, adds the attributes already in use,
        /// and afterwards copies the chosen attributes onto the request.
        /// </summary>
        private void SelectMultipleAttributes(RequestSelectMultipleAttributesDialog request)
        {
            AttributePickerView dialog = new AttributePickerView();
            AttributePickerViewModel vm = (AttributePickerViewModel) dialog.DataContext;

            IItemPropertyMapper mapper = propertyMapperFactory.Get(request.ForType);

            AttributeDescriptorDataProvider dataProvider = new AttributeDescriptorDataProvider(
                AvailableAttributeHierarchyBuilder.Create(mapper, request.RuleProvider),
                new NeverReadOnlyRuleProvider(),
                new AttributeFactory(
                    ItemPropertyMapperAttributeDescriptorBuilder.Create(mapper)),
                new AttributePickerConfiguration(preferenceService.GetMaxListColumns()));

            dataProvider.RegisterIsAvailableAttributeFilter(request.AvailableAttributesFilter);
            // Used attributes are set only when the request lists some; an empty sequence leaves
            // the provider's default.
            if (request.AlreadyUsedAttributes.Any())
            {
                dataProvider.SetUsedAttributes(request.AlreadyUsedAttributes);
            }

            vm.Populate(dataProvider);

            bool wasDialogClosedSuccessfully = new DialogHelper().ShowModal(dialog, vm, request.DialogTitle, dialog.DefaultWidth,
                                                                                dialog.DefaultHeight);
            // Teardown runs whatever the dialog result, and before the results are read from the
            // view model.
            vm.Teardown();

            if (wasDialogClosedSuccessfully)
            {
                // GetUsedAttributes runs now, but Cast and Select are deferred, so the descriptors
                // are projected only when the publisher enumerates SelectedAttributes.
                request.SelectedAttributes = vm.GetUsedAttributes().Cast<IIncludedDescriptorAttribute>().Select(ua => ua.AttributeDescriptor);
                request.WasDialogClosedSuccessfully = true;
            }
        }

        private void ExecuteOpenIfcFileCommand(OpenIfcFile openIfcFile)
        {
            // The command is resolved from the container each time the event arrives and is
            // executed with a null parameter.
            Container.Instance.Get<OpenIfcFileCommand>().Execute(null);
        }

        private void SelectArticleMultipleWithPermissions(RequestSelectArticleMultipleWithPermissionDialog request)
        {
            // Hands the request's owner, callback, permission level and limits to the shared
            // article dialog. The third argument is null, and the column-builder factory is
            // resolved from the container at call time.
            SYVARO.Dialogs.ArticleMultipleWithPermission(
                request.Owner,
                request.Callback,
                null,
                request.MinimumPermission,
                preferenceService,
                executer,
                project,
                Container.Instance.Get<IInjectionFactory<IColumnBuilder<Article>>>(),
                propertyMapperFactory,
                listExporterFactory,
                request.LimitTo,
                request.LimitToResponsibilities,
                request.DefaultSelection);
        }

        private void SelectSingleRoomFunction(RequestSelectSingleRoomFunctionEvent request)
        {
            // The lambdas shape the tree. Roots are levels without a ParentId, nodes show
            // NameAndNumber, a child goes under the level whose Id equals its ParentId, and the
            // last predicate is true for nodes with no children. Example: level A (Id 1, no
            // parent) and level B (ParentId 1) give A as root with B under it, and only B
            // satisfies the last predicate.
            var view = new HierarchicalEntityViewFactory<RoomLevel>(itemMapperBuilderFactory,
                rl => !
                      rl.ParentId.HasValue,
                rl => rl.NameAndNumber,
                (parent, child) => parent.Id == child.ParentId,
                entityVm => entityVm.Children.IsNullOrEmpty()).Create();

            var vm = (SelectSingleEntityInHierarchyViewModel<RoomLevel>) view.DataContext;

            // ShowModal's return value is ignored; the view model's DialogResult decides whether
            // the callback runs.
            new DialogHelper().ShowModal(view, vm, request.Title, 500, 500);
            if (vm.DialogResult)
            {
                // Single throws unless exactly one node is selected. The callback receives the
                // underlying RoomLevel, not the node's view model.
                var selectedItemModel = vm.Tree.Selection.Cast<HierarchicalEntityViewModel<RoomLevel>>().Single();
                var realItem = selectedItemModel.Item;
                request.OnOkCallback(realItem);
            }
        }

        /// <summary>
        /// Loads a property dialog with the request's occurrences and the room-occurrence service
        /// for T from the container. FadeHelper then shows it against the main window.
        /// </summary>
        private void OpenOccurrencePropertyPaneAsDialog<T>(RequestOccurrencePropertyDialogEvent<T> request)
            where T : AbstractOccurrence
        {
            // Manual sizing keeps the 700 by 800 size instead of fitting the window to its
            // content.
            var propertyDialog = new PropertyDialog
            {
                WindowStyle = WindowStyle.SingleBorderWindow,
                SizeToContent = SizeToContent.Manual,
                SaveSize = true,
                Width = 700,
                Height = 800
            };
            var vm = (PropertyDialogViewModel) propertyDialog.DataContext;
            vm.Load(new OccurrencePropertyDialogProvider<T>(Container.Instance.Get<IRoomOccurrences<T>>(), request.Occurrences));
            FadeHelper.Show(() => DialogHelper.ShowDialog(propertyDialog, vm, true), propertyDialog, getMainWindow());
        }

        private void UriActivation(UriActivationEvent e)
        {
            // The activation handler is fetched from its factory on every event.
            uriActivationHandler().HandleUriActivation(e);
        }

        private void OpenHelpAboutView(RequestHelpAbout ignore)
        {
            // First throws InvalidOperationException if no module has this configuration type; the
            // same holds for the planner and firms handlers below.
            var module = moduleManager.Modules.First(mainView => mainView.ViewConfigurationType == typeof(HelpAboutConfiguration));
            moduleManager.SetCurrentModule(module);
        }

        private void OpenGraphicalFunctionPlanner(RequestGraphicalFunctionPlanner requestGraphicalFunctionPlanner)
        {
            IModule module =
                moduleManager.Modules.First(mainView => mainView.ViewConfigurationType == typeof(GraphicalPlannerViewConfiguration));
            moduleManager.SetCurrentModule(module);
        }

        private void OpenFirmsPerspective(RequestFirmsPerspective requestFirmsPerspective)
        {
            IModule module = moduleManager.Modules.First(mainView => mainView.ViewConfigurationType == typeof(FirmsPerspectiveConfiguration));
            moduleManager.SetCurrentModule(module);
        }

        private void OpenSelectSingleRoomDialog(RequestSelectSingleRoomDialog request)
        {
            // The equipment list type, the room to ignore and the title are packed into
            // SelectRoomDialogOptions; the chosen room goes to the request's callback.
            commonRoomDialogsFactory().RoomSingleWithEquipmentListType(request.Callback, request.ForResponsibilities,
                new SelectRoomDialogOptions(request.EquipmentListType, request.RoomToIgnore, request.Title));
        }

        private void OpenSelectMultipleRoomsDialog(RequestSelectMultipleRoomsDialog request)
        {
            commonRoomDialogsFactory().RoomMultipleWithEquipmentListType(request.Callback, request.ForResponsibilities,
                new SelectRoomDialogOptions(request.EquipmentListType, request.RoomToIgnore, request.Title));
        }

        private void OpenSelectMultipleArticlesDialog(RequestSelectMultipleArticlesDialog request)
        {
            // The view model is loaded with everything the request supplies, then its view is
            // shown through the common dialog service.
            SelectArticleWithSuggestionDialogViewModel dialog = selectMultipleArticlesDialogFactory();
            dialog.Load(request.OkAction, request.SearchAndTReeViewParameters, request.DefaultSelection, request.PrepopulatedListOptions,
                request.ArticleLevelId);
            DialogServiceBase.CommonDialogService.ShowDialog(dialog.View);
        }

        private void ClearNamedCaches(CacheClearEvent e)
        {
            // HasFlag with a combined value is true only when both bits are set. Example:
            // PropertyMapperCache|EntityCache clears both caches and runs one combined preload.
            // EntityCache alone takes the else branch and refreshes only entities. A value with
            // neither flag does nothing.
            if (e.EventType.HasFlag(CacheClearEventType.PropertyMapperCache | CacheClearEventType.EntityCache))
            {
                NamedCache.ClearAll();
                LegacyItemPropertyMapperFactory.ResetCache();
                CommonWarmUp.PreloadMappersAndCache();
            }
            else
            {
                // In this branch at most one of the two flags is set, so only one of the blocks
                // below runs.
                if (e.EventType.HasFlag(CacheClearEventType.EntityCache))
                {
                    NamedCache.ClearAll();
                    CommonWarmUp.PreloadCacheEntities();
                }

                if (e.EventType.HasFlag(CacheClearEventType.PropertyMapperCache))
                {
                    LegacyItemPropertyMapperFactory.ResetCache();
                    CommonWarmUp.PreloadMappers();
                }
            }
        }

        /// <summary>
        /// Peels off TargetInvocationException and AggregateException layers while an inner
        /// exception exists. It then reports both the original exception and the first one that is
        /// neither of these wrapper types. Example: an AggregateException around a
        /// TargetInvocationException around an IOException reports the IOException. For an
        /// AggregateException holding several exceptions, InnerException follows only the first.
        /// </summary>
        private void OnAsyncExceptionEvent(AsyncExceptionEvent eventInfo)
        {
            Exception exception = eventInfo.Exception;
            while ((exception is TargetInvocationException || exception is AggregateException) && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }

            ReportException.ReportUnhandledException(new ExceptionReportInformation
            {
                OriginalException = eventInfo.Exception,
                InnerException = exception
            });
        }

        private void OpenIntegrityRuleCheckResultListDialog(RequestIntegrityRuleCheckResultListDialog request)
        {
            // Nothing is shown for null or empty results.
            if (request.RuleCheckResults.IsNullOrEmpty())
            {
                return;
            }

            IntegrityRuleCheckResultListView view = new IntegrityRuleCheckResultListView();
            var viewModel = (IntegrityRuleCheckResultListViewModel) view.DataContext;
            viewModel.Load(request.CheckForOverspecified, request.RuleCheckResults);

            FadeHelper.Show(() => DialogHelper.ShowDialog(view, viewModel, true), view, getMainWindow());
        }

        /// <summary>
        /// Finds the first registered IFC data source and returns quietly if there is none or it is
        /// not connected. If the IFC file has changed, the user is asked whether to save.
        /// SaveConfirm runs only on a yes, and the connection is closed either way.
        /// </summary>
        private void OnCloseIfcConnection(CloseIfcConnectionEvent closingEvent)
        {
            try
            {
                // The "as" cast yields null when FirstOrDefault finds no IFC source.
                var ifcDataSource = dataSourceRegistry.GetAvailableDataSources()
                    .FirstOrDefault(ds => ds is IIfcDataSource) as IIfcDataSource;
                if (ifcDataSource == null || !ifcDataSource.IsConnected)
                {
                    return;
                }
                // Because && short-circuits, the confirmation prompt appears only when the file
                // has changed.
                if (ifcFileStatus.IfcFileHasChanged && 
                    messageBoxService.Confirm(Language.GetLang("LANG_CONFIRM_SAVING_IFC_MODEL_BEFORE_CLOSING_CONNECTION"),
                        Language.GetLang("LANG_CLOSING_IFC_CONNECTION")))
                {
                    ifcDataSource.SaveConfirm();
                }
                ifcDataSource.Close();
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException from the lookup, the save or the close is shown as an
                // error message; other exception types are not caught here.
                messageBoxService.Error(ex.Message);
            }
        }
    }
}
