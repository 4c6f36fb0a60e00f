/*
 * Declares the shared contracts of the desktop client. They cover registry access, module and
 * perspective registration, pane display and pane-status notification, property dialogs and
 * panels, reports, toolbar buttons and tabs, navigation tabs, search, sync view-model factories
 * and list decorators. Only interfaces, two small structs and enums appear, so every behaviour
 * lives in their implementations. Most notifications are exposed as settable WeakEvent properties
 * rather than C# events. Many enums give several names to one number, so an alias compares equal
 * to its target and a switch cannot list both as separate cases.
 */
using System;
using System.Collections.Generic;

namespace Desktop.Common.Lists.Saver
{
    /// <summary>
    /// Callers that take this interface work with registry keys without touching a Microsoft.Win32
    /// key themselves. Only SetValue names a RegistryValueKind, so the value kind written by the
    /// other setters is left to the implementation.
    /// </summary>
    public interface IRegistryKeyProxy
    {
        void DeleteSubKey(string subKey);
        /// <summary>
        /// The flag lets the caller choose whether a missing value counts as an error or is passed
        /// over.
        /// </summary>
        void DeleteValue(string name, bool throwOnMissingValue);
        /// <summary>
        /// The value is taken as object, while GetValueMultiString hands back strings, so the write
        /// and read sides do not share a type. What the object must hold is left to the
        /// implementation.
        /// </summary>
        void SetValueMultiString(string name, object value);
        IEnumerable<string> GetValueMultiString(string name);
        string GetStringValue(string tag);
        void SetValue(string tag, string value, Microsoft.Win32.RegistryValueKind valueKind);
    }

    /// <summary>
    /// Hands out key proxies by a string tag; how a tag maps to a key is decided by the
    /// implementation.
    /// </summary>
    public interface IRegistryProxy
    {
        IRegistryKeyProxy GetRegistryKey(string tag);
    }
}

namespace Desktop.Common.ModuleRegistration
{
    /// <summary>
    /// A module implements this interface or the one below to take part in a registration step.
    /// Each exposes one parameterless void method, so the mapping data comes from the implementer
    /// itself.
    /// </summary>
    public interface INeedToRegisterGuidMappings
    {
        void RegisterGuidToTypeMappings();
    }

    public interface INeedToRegisterViewModelMappings
    {
        void RegisterViewModelMappings();
    }
}

namespace Desktop.Common.Navigation.FilterConditionViewModels
{
    /// <summary>
    /// IsOpen is settable, so the owner can open or close the condition through it. Both this and
    /// IFilterValueViewModel expose a parameterless Reset, which gives conditions and values the
    /// same reset call.
    /// </summary>
    public interface IFilterConditionViewModel
    {
        bool IsOpen { get; set; }
        Domain.Services.FilterConditions.IFilterCondition FilterCondition { get; }
        bool CanRemove { get; }
        void Reset();
    }

    public interface IFilterConditionViewModelFactory
    {
        /// <summary>
        /// Takes no arguments, so which condition view models come back is decided by the factory
        /// alone.
        /// </summary>
        IEnumerable<IFilterConditionViewModel> CreateFilterGroupViewModels();
    }

    public interface IFilterValueViewModel
    {
        Domain.Services.FilterConditions.IFilterValue FilterValue { get; }

        void Reset();
    }
}

namespace Desktop.Common.Notification
{
    /// <summary>
    /// Show and IsVisible each come in a generic form and a Type form, for callers that only know
    /// the view-model type at run time. Shown, Hidden and ChangeFocus carry the affected pane
    /// container. CloseAllButThesePanes takes the containers to keep, not the ones to close.
    /// </summary>
    public interface IViewsHandler : Frontend.Infrastructure.Notification.IHandlerHolder
    {
        Infrastructure.Notification.WeakEvent<Panes.IPaneContainerViewModel<Frontend.WPF.View.IView>> Shown { get; set; }
        Infrastructure.Notification.WeakEvent<Panes.IPaneContainerViewModel<Frontend.WPF.View.IView>> Hidden { get; set; }
        Infrastructure.Notification.WeakEvent<Panes.IPaneContainerViewModel<Frontend.WPF.View.IView>> ChangeFocus { get; set; }
        void Hide(Panes.IPaneContainerViewModel<Frontend.WPF.View.IView> viewModel);
        Panes.IPaneContainerViewModel<Frontend.WPF.View.IView> GetIfShown(Type viewModelType);
        /// <summary>
        /// The class constraint lets this form return null. It returns a pane view model typed as
        /// T, whereas the Type overload returns a pane container.
        /// </summary>
        T GetIfShown<T>() where T : class, Desktop.Common.Panes.IPaneViewModel;
        void Clear();
        void Show<T>() where T : Panes.IPaneViewModel;
        void Show(Type viewModelType);
        bool IsVisible<T>();
        bool IsVisible(Type viewModelType);
        void Add(Panes.IPaneViewModel viewModel);
        void CloseAllButThesePanes(IList<Panes.IPaneContainerViewModel<Frontend.WPF.View.IView>> panesToKeep);
    }
}

namespace Desktop.Common.Occurrences.Commands
{
}

namespace Desktop.Common.OverwrittenData.ViewModels
{
    public interface IHeaderLabels
    {
        string InheritedValue { get; }
        string OverwrittenValue { get; }
        string RemoveOverwrittenValue { get; }

    }
}

namespace Desktop.Common.PaneStatus
{
    /// <summary>
    /// A listener declares a perspective and a pane view-model type. The manager's Notify methods
    /// take the same pair, which gives an implementation what it needs to match notifications to
    /// listeners.
    /// </summary>
    public interface IPaneStatusListener
    {
        Perspective.ModuleType PerspectiveTypeToListenTo { get; }
        Type ListenerType { get; }
        Type PaneViewModelTypeToListenTo { get; }
        void OnPaneIsShown(Type paneViewModelType);
        void OnPaneFinishedLoading(Type paneViewModelType);
    }

    public interface IPaneStatusManager
    {
        /// <summary>
        /// Listeners are added and removed explicitly through these two calls, not through events.
        /// </summary>
        void AddPaneStatusListener(IPaneStatusListener listener);
        void RemovePaneStatusListener(IPaneStatusListener listener);
        void NotifyPaneIsShown(Common.Perspective.ModuleType perspectiveType, Type paneViewModelType);
        void NotifyPaneFinishedLoading(Common.Perspective.ModuleType perspectiveType, Type paneViewModelType);
    }
}

namespace Desktop.Common.Panes
{
    /// <summary>
    /// T is covariant (out), so a container typed for a derived pane view model can be used where
    /// IContainPaneViewModels&lt;IPaneViewModel&gt; is expected.
    /// </summary>
    public interface IContainPaneViewModels<out T> where T : IPaneViewModel
    {
        T GetShownModelOfType();
    }

    /// <summary>
    /// TV is covariant too. This is why IPaneContainerViewModel&lt;IView&gt; can hold a container
    /// built for any more specific view type.
    /// </summary>
    public interface IPaneContainerViewModel<out TV> : Frontend.WPF.ViewModel.IViewModelBase<TV> where TV : Frontend.WPF.View.IView
    {
        bool CanClosePane { get; }
        string SerializationTag { get; }
        IPaneViewModel ViewModel { get; }
        /// <summary>
        /// Activate returns a bool, so callers can tell whether activation went through.
        /// </summary>
        bool Activate();
        void Unload();
    }

    public interface IPaneFactory
    {
        IPaneContainerViewModel<Frontend.WPF.View.IView> CreatePane(IPaneViewModel viewModel);
    }

    /// <summary>
    /// A pane view model carries its own view, title, serialization tag and default dock position.
    /// TryClose takes a CanAbort value and reports its outcome as a bool.
    /// </summary>
    public interface IPaneViewModel
    {
        Frontend.WPF.View.IView View { get; }
        PaneTitles.Title Title { get; }
        string SerializationTag { get; }
        bool CanClosePane { get; }
        bool IsPaneVisible { get; set; }
        PaneDockPosition DefaultPaneDockPosition { get; }
        bool TryClose(Frontend.WPF.ViewModel.CanAbort canAbort);
        bool CanFocus();
        void OnFocused();
        void OnIsVisibleChanged();
    }

    /// <summary>
    /// Exposes the same settable IsPaneVisible as IPaneViewModel, for code that needs only that one
    /// property.
    /// </summary>
    public interface IPaneVisibility
    {
        bool IsPaneVisible { get; set; }

    }

    /// <summary>
    /// Right is 0 and so the default dock position; BottomOfMainList is 1.
    /// </summary>
    public enum PaneDockPosition
    {
        Right,
        BottomOfMainList,

        // The client's pane view docks a pane of this position under the main list.
        LeftOfMainList = BottomOfMainList,
        /// <summary>
        /// Left is also 1, so Left, LeftOfMainList and BottomOfMainList are one value. A test for
        /// Left is true for a pane declared BottomOfMainList, and ToString on 1 may give any of the
        /// three names.
        /// </summary>
        Left = BottomOfMainList
    }
}

namespace Desktop.Common.Perspective
{
    public interface IPerspectiveNinjectHelper
    {
        /// <summary>
        /// Maps a Ninject activation context to a ModuleType while an object is being resolved.
        /// </summary>
        ModuleType GetPerspectiveFromContext(Ninject.Activation.IContext context);
    }

    /// <summary>
    /// Undefined is first and so 0, which makes it the value of default(ModuleType) and of any
    /// unassigned field. Members have no explicit values, so inserting or reordering them shifts
    /// every later number; anything that stores these as integers would then read a different
    /// module. The aliases at the end keep their members' numbers.
    /// </summary>
    public enum ModuleType
    {
        Undefined,
        Articles,
        Systems,
        Docs,
        Company,
        Rooms,
        RoomTemplates,
        FunctionProgram,
        Ffe,
        Midafen,
        Settings,
        Reports,
        Consignation,
        GraphicalFunctionPlanner,
        HelpAbout,
        Home,
        Procurement,
        RevitPlugin,
        /// <summary>
        /// This is the last member with its own number, 18; every name after it reuses one of 0 to
        /// 18.
        /// </summary>
        ArchicadPlugin,

        // The names other parts give the same perspectives (aliases, no new numbers):
        Undefined_DO_NOT_USE = Undefined,
        /// <summary>
        /// Aliases take their target's number. StructuresModule and Template are both Articles, 1,
        /// so GetPerspectiveModule(ModuleType.Template) asks for exactly what
        /// GetPerspectiveModule(ModuleType.Articles) asks for.
        /// </summary>
        StructuresModule = Articles,
        Template = Articles,
        System = Systems,
        Documents = Docs,
        DocumentModule = Docs,
        Firms = Company,
        CompanyModule = Company,
        Room = Rooms,
        RoomTemplate = RoomTemplates,
        StandardRooms = RoomTemplates,
        /// <summary>
        /// SettingsMenu is Settings, 10. A switch with a case for each name would not compile,
        /// because they are the same constant.
        /// </summary>
        SettingsMenu = Settings,
        ReportsModule = Reports,
        ConsignationModule = Consignation,
        GraphicalPlannerModule = GraphicalFunctionPlanner,
        HelpModule = HelpAbout,
        HomeModule = Home,
        // The Revit plug-in's one perspective, its property panel (026 RevitPerspectiveModule).
        PropertyPanel = RevitPlugin
    }
}

namespace Desktop.Common.Property
{
    /// <summary>
    /// Load takes a data provider and a validator that defaults to null, so a dialog can be loaded
    /// without one. Save and Close take a single object parameter, the shape of a command's
    /// argument.
    /// </summary>
    public interface IPropertyDialogViewModel
    {
        System.Windows.Input.ICommand CancelCommand { get; }
        bool FocusFirstEditable { get; }
        object Icon { get; }
        bool IsMultiEdit { get; }
        /// <summary>
        /// IsSaving is the one settable member, so the dialog's saving flag can be set from
        /// outside.
        /// </summary>
        bool IsSaving { get; set; }
        System.Windows.Input.ICommand OkCommand { get; }
        IEnumerable<Frontend.WPF.Property.IProperty> Properties { get; }
        string Title { get; }
        IList<Infrastructure.DynGUI.IElementsGroup> UIGroups { get; }

        bool CanSave();
        void Close(object obj);
        void Load(IPropertyDialogDataProvider dialogDataProvider, IPropertyValidator propertyValidator = null);
        /// <summary>
        /// The struct is passed by value, so the dialog receives its own copy of the property
        /// reference and the flag.
        /// </summary>
        void PropertyHasChanged(PropertyHasChangedEvent propertyHasChanged);
        void Save(object obj);
        void Unload();

    }

    public interface IPropertyValidator
    {
        /// <summary>
        /// Returns one bool for the whole set of properties, not a result per property.
        /// </summary>
        bool Validate(IEnumerable<PropertyViewModel> properties);

    }

    /// <summary>
    /// Yes is 0, so an unassigned AskResult reads as Yes, not as Cancel.
    /// </summary>
    public enum AskResult
    {
        Yes = 0,
        No = 1,
        Cancel = 2
    }

    public interface ICanSave
    {
        void AskToSaveIfNecessary();
    }

    /// <summary>
    /// A custom group supplies its own WPF UserControl, along with its own change check, save and
    /// refresh. Save returns a bool.
    /// </summary>
    public interface ICustomDisplayablePropertiesGroup : Frontend.Controls.WPF.Property.IDisplayablePropertiesGroup
    {
        System.Windows.Controls.UserControl View { get; }
        bool HasChanges();
        bool Save();
        void Refresh();
    }

    /// <summary>
    /// OnSelectionHandled is a plain C# event, unlike the WeakEvent properties elsewhere. A
    /// subscriber therefore stays referenced by the publisher until it unsubscribes. SuspendUpdate
    /// and ResumeUpdate come as a pair.
    /// </summary>
    public interface IDynamicPropertiesViewModel
    {
        event Action OnSelectionHandled;
        bool IsClosing();
        void SuspendUpdate();
        void ResumeUpdate();
        void OnClose();
    }

    public interface IProductCustomDisplayablePropertiesGroupFactory
    {
        ICustomDisplayablePropertiesGroup CreateProductCustomGroup();
    }

    /// <summary>
    /// Exposes both the providers of displayable properties and the entities behind them.
    /// EnsureAllDataIsLoaded takes no arguments and returns nothing, so any loading it triggers
    /// happens inside the provider.
    /// </summary>
    public interface IPropertyDialogDataProvider
    {
        bool IsMultiEdit { get; }
        string Title { get; }
        bool FocusFirstEditable { get; }
        Frontend.Controls.WPF.Property.IDisplayablePropertiesGroupCollection PropertiesGroupCollection { get; }

        IEnumerable<Frontend.Controls.WPF.Property.IDisplayablePropertiesProvider> GetDisplayablePropertiesProviders();
        IEnumerable<Infrastructure.ORM.DbParametricItem> GetEntitiesForDisplay();
        void EnsureAllDataIsLoaded();
    }

    /// <summary>
    /// The before-events carry an OperationInfo next to the items, while the after-events carry
    /// only the items. BeforeEdit and AfterEdit pass an IEnumerable, whereas BeforeDelete and the
    /// selection events pass an IList.
    /// </summary>
    public interface IPropertyPaneSelectionProvider<TEntity> where TEntity : class
    {
        Infrastructure.Notification.WeakEvent<IEnumerable<TEntity>, Frontend.Infrastructure.Notification.OperationInfo> BeforeEdit { get; set; }

        Infrastructure.Notification.WeakEvent<IEnumerable<TEntity>> AfterEdit { get; set; }

        Infrastructure.Notification.WeakEvent<IList<TEntity>, Frontend.Infrastructure.Notification.OperationInfo> BeforeDelete { get; set; }

        Infrastructure.Notification.WeakEvent<IList<TEntity>, Frontend.Infrastructure.Notification.OperationInfo> BeforeSelectionChange { get; set; }

        Infrastructure.Notification.WeakEvent<IList<TEntity>> AfterSelectionChanged { get; set; }

        IEnumerable<TEntity> GetSelection();
        void Teardown();

    }

    public interface IRequiresSaveCallback
    {
        /// <summary>
        /// The property is set-only, so an implementer receives the callback but cannot be asked
        /// for it back. The Func returns a bool.
        /// </summary>
        Func<bool> SaveCallback { set; }

    }

    public interface IViewModelFirstDynamicPropertiesViewModel : IDynamicPropertiesViewModel, Frontend.WPF.ViewModel.IViewModelFirstViewModelBase
    {
        event EventHandler ViewUpdated;
    }

    /// <summary>
    /// Both structs have the same two public fields. As structs they are copied on assignment and
    /// on each by-value call, so changing a field on a received copy leaves the sender's value
    /// untouched. A default instance has a null Property and PropertyHasChanged false.
    /// </summary>
    public struct PropertyHasChangedEvent
    {
        public Frontend.WPF.Property.IProperty Property;
        public bool PropertyHasChanged;
    }

    public struct PropertyLostFocusEvent
    {
        public Frontend.WPF.Property.IProperty Property;
        public bool PropertyHasChanged;
    }
}

namespace Desktop.Common.Property.Model
{
    /// <summary>
    /// Shares HasChanges, Save, Reset and Populate with ICustomGroupViewModel. Only this one adds a
    /// View and the DynGUI group and element contracts.
    /// </summary>
    public interface ICustomElementGroup : Infrastructure.DynGUI.IElementsGroup, Infrastructure.DynGUI.IDynGuiElement
    {
        System.Windows.Controls.UserControl View { get; }

        bool HasChanges();
        bool Save();
        void Reset();
        /// <summary>
        /// Populate takes the property providers together with a messenger, so a group gets its
        /// data and its message channel in one call.
        /// </summary>
        void Populate(IEnumerable<Frontend.Controls.WPF.Property.IDisplayablePropertiesProvider> propertyProviders, Frontend.Infrastructure.Notification.IMessenger messenger);
    }

    public interface ICustomGroupViewModel
    {

        bool HasChanges();
        bool Save();
        void Reset();
        void Populate(IEnumerable<Frontend.Controls.WPF.Property.IDisplayablePropertiesProvider> propertyProviders, Frontend.Infrastructure.Notification.IMessenger messenger);
    }

    public interface IDynElementGroupBuilder
    {
        /// <summary>
        /// Turns displayable property groups into DynGUI element groups and returns them as a list.
        /// </summary>
        IList<Infrastructure.DynGUI.IElementsGroup> GetGroups(IEnumerable<Frontend.Controls.WPF.Property.IDisplayablePropertiesGroup> groups);

    }
}

namespace Desktop.Common.Registry
{
    /// <summary>
    /// ReadInt comes with and without a default value; the one-argument form leaves the
    /// missing-value case to the implementation. GetKeyValueNames takes a RegistryKeyPath rather
    /// than an IKey.
    /// </summary>
    public interface IRegistryProvider
    {
        string ReadString(Registry.IKey key);
        int ReadInt(Registry.IKey key);
        int ReadInt(Registry.IKey key, int defaultValue);
        void WriteString(Registry.IKey key, string value);
        void WriteInt(Registry.IKey key, int value);
        void ClearValue(Registry.IKey galtenixKey);
        IEnumerable<RegistryEntry> GetKeyValueNames(RegistryKeyPath key);

    }
}

namespace Desktop.Common.Reports
{
    public interface IRunningReportsManager
    {
        bool IsRunning { get; }
        /// <summary>
        /// The report work arrives as a Func that returns a ReportResult, with one callback per
        /// outcome, each taking that result.
        /// </summary>
        void RunReport(Func<ReportResult> runReportAction, RunningReport runningReport, Action<ReportResult> onFailure, Action<ReportResult> onSuccess);

    }

    public interface IReportDropDownViewModel
    {
        System.Windows.Input.ICommand Command { get; }
        string Name { get; }

    }

    public interface IReportGenerator
    {
        /// <summary>
        /// One overload takes options as a string and the other as a dictionary; doGet defaults to
        /// false in both. GenerateFixedOptions turns a dictionary into a string.
        /// </summary>
        void Generate(int reportId, string options, bool doGet = false);
        void Generate(int reportId, Dictionary<string, string> options, bool doGet = false);
        string GenerateFixedOptions(Dictionary<string, string> options);
    }

    public interface IRunningReport
    {
        void ReportProgress(string text);
        void ReportError(string text);
    }

#pragma warning disable RCS1154 // Sort enum members.

    public interface IShowReportOptionWindow
    {
        /// <summary>
        /// One overload takes a whole option string; the other takes a method name and a value.
        /// </summary>
        void Show(int reportId, string options);

        void Show(int reportId, string optionMethodName, string optionMethodValue);
    }


}

namespace Desktop.Common.Toolbar.GaltenixToolbar
{
    /// <summary>
    /// Unset is 0, so a button type that was never set reads as Unset rather than as either display
    /// mode.
    /// </summary>
    public enum ButtonType
    {
        Unset = 0,
        IconsOnly = 1,
        IconAndTitle = 2
    }
}

namespace Desktop.Common.Updates
{
    public interface IAppUpdater
    {
        string DefaultUpdateServer { get; }
        /// <summary>
        /// Takes the disable setting as a string and returns a decision, plus a reason through the
        /// out parameter. The language requires that out parameter to be assigned on every return
        /// path.
        /// </summary>
        bool ShouldAutoUpdate(string disableUpdate, out string disableReason);
    }
}

namespace Desktop.Common.Uri
{
    public interface IRoomDialogUriHelper
    {
        /// <summary>
        /// Returns nothing, so its only output is what it appends to the caller's StringBuilder.
        /// </summary>
        void AppendRoomDialogStatusToUri(System.Text.StringBuilder roomUri);

    }
}

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// UI is 0 and Background is 1. Every alias below is one of these two numbers; MainThread, InUI
    /// and SynchronousExecution all equal UI.
    /// </summary>
    public enum CanExecuteThread
    {
        UI,
        Background,

        // The names the callers in other parts give the same two modes.
        UiThread = UI,
        MainThread = UI,
        InUI = UI,
        SynchronousExecution = UI,
        Async = Background,
        // The button answers with the result last worked out when the command's can-execute changed.
        AfterCanExecuteUpdated = Background
    }

    /// <summary>
    /// IsEnabledChanged is a settable WeakEvent, while CanBeVisible, IsEnabled and MenuItems are
    /// read-only.
    /// </summary>
    public interface IMenuItemProvider
    {
        bool CanBeVisible { get; }
        bool IsEnabled { get; }
        IList<object> MenuItems { get; }

        Infrastructure.Notification.WeakEvent IsEnabledChanged { get; set; }

    }

#pragma warning disable RCS1154 // Sort enum members.

    /// <summary>
    /// Only two numbers exist: 0 switches the tab on a focus change and 1 skips the switch. Every
    /// alias names one of them; Disabled and Default, for example, are both 0.
    /// </summary>
    public enum TabFocusBehavior
    {
        SwitchTabOnFocusChange = 0,
        SkipSwitchTabOnFocusChange,

        // The names the callers in other parts give the same behaviours: the zero value, and the
        // one the client's toolbar tests before it switches tabs (a tab that holds no focus of its
        // own); keeping the current, fixed or manually chosen tab skips the switch.
        Default = SwitchTabOnFocusChange,
        Disabled = SwitchTabOnFocusChange,
        KeepCurrent = SkipSwitchTabOnFocusChange,
        Fixed = SkipSwitchTabOnFocusChange,
        Manual = SkipSwitchTabOnFocusChange,
        // The client's tabs: the entity tabs (article, occurrences) give None, as the others give
        // Default; the tabs with menus of their own (BIM, import/export, documents, firms) are
        // not left when the focus moves to a list.
        None = SwitchTabOnFocusChange,
        OwnTab = SkipSwitchTabOnFocusChange,
        MatchModuleAndSet = SkipSwitchTabOnFocusChange,
        FocusIfMenuIsEmpty = SkipSwitchTabOnFocusChange,
        // The Midafen window's tabs (062): the entity tabs give DoNotFocus (left when the focus
        // moves, as None); the BIM, documents, export and firm edit tabs keep the current tab.
        DoNotFocus = SwitchTabOnFocusChange,
        FocusIfHasContent = SkipSwitchTabOnFocusChange,
        IsAlwaysVisible = SkipSwitchTabOnFocusChange,
        Activate = SkipSwitchTabOnFocusChange,
        KeepStartingTabFocus = SkipSwitchTabOnFocusChange
    }

    /// <summary>
    /// Article is 0 and NoTabs is the last member with its own number, 12; Export is 8. Report,
    /// Reports, ImportExport and RoomTemplateImportExport are all 8, so tab == TabType.Report is
    /// true for any of them.
    /// </summary>
    public enum TabType
    {
        Article = 0,
        Occurrence,
        /// <summary>
        /// Inside this enum System names this member, so the alias Systems = System below is 2, not
        /// the System namespace.
        /// </summary>
        System,
        Documents,
        Views,
        Bim,
        Firm,
        Rooms,
        Export,
        RoomTemplates,
        Images,
        ChangeList,
        NoTabs,

        // The names the callers in other parts give the same tabs.
        Articles = Article,
        // The article perspective's main tab (014's other ArticleTab copy gives it as Articles).
        Module = Article,
        Occurrences = Occurrence,
        Occurences = Occurrence,
        Systems = System,
        Document = Documents,
        Image = Images,
        View = Views,
        BIM = Bim,
        Firms = Firm,
        // The import/export tabs of the perspectives.
        ImportExport = Export,
        Report = Export,
        Reports = Export,
        RoomTemplateImportExport = Export,
        // The occurrences in rooms and in room templates; the tab of the log and the change list.
        Equipment = Occurrence,
        RoomTemplateOccurrences = Occurrence,
        Log = ChangeList,
        // The Midafen window's names (062): its documents and pictures tabs, the firm edit tab.
        Files = Documents,
        Permanent = Documents,
        Pictures = Images,
        Edit = Firm
    }
}

namespace Desktop.Common.Sync
{
    public interface ISyncFilterResultViewModelFactory
    {
        /// <summary>
        /// The types are generic at method level, so each call names its external and database item
        /// types. TDbItem must derive from DbParametricItem and have a parameterless constructor,
        /// and TExternalElement must be a class implementing IExternalItem. isOneToManyAllowed
        /// defaults to false.
        /// </summary>
        SyncFilterResultViewModelBase<TExternalElement, TDbItem> CreateViewModel<TExternalElement, TDbItem>(Integration.Concepts.IMatcher<TExternalElement, TDbItem> matcher, Infrastructure.ORM.IDbItemBuilder<TDbItem> dbItemBuilder, Integration.Concepts.IAttributeConfiguration attributeConfiguration, IEnumerable<TExternalElement> externalElements, IList<string> defaultDbItemAttributeIds, IList<string> defaultExternalAttributeIds, string saveLayoutKey, Infrastructure.ORM.DbFilter itemFilter, string externalApplicationName, Frontend.Infrastructure.IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<TDbItem>> dbItemColumnBuilderFactory, Integration.Concepts.IExternalAttributeManager externalAttributeManager, bool isOneToManyAllowed = false) where TExternalElement : class, Integration.Concepts.Model.IExternalItem where TDbItem : Infrastructure.ORM.DbParametricItem, new();
    }
    public interface ISyncFilterResultViewModelFactoryT<TExternalElement, TDbItem> where TExternalElement : class, Integration.Concepts.Model.IExternalItem where TDbItem : Infrastructure.ORM.DbParametricItem, new()
    {
        /// <summary>
        /// Here the two types are fixed on the interface. CreateViewModel takes neither a db item
        /// builder nor a column builder factory, and it puts the matcher after the filter
        /// arguments.
        /// </summary>
        SyncFilterResultViewModelBase<TExternalElement, TDbItem> CreateViewModel(Integration.Concepts.IAttributeConfiguration attributeConfiguration, IEnumerable<TExternalElement> externalElements, IList<string> defaultDbItemAttributeIds, IList<string> defaultExternalAttributeIds, string saveLayoutKey, Infrastructure.ORM.DbFilter itemFilter, string externalApplicationName, Integration.Concepts.IMatcher<TExternalElement, TDbItem> matcher, Integration.Concepts.IExternalAttributeManager externalAttributeManager, bool isOneToManyAllowed = false);
    }
}

#pragma warning restore RCS1154 // Sort enum members.

namespace Desktop.Common.Toolbar.Controls
{
    public interface INeedOwner
    {
        /// <summary>
        /// Owner is settable, so the owning button can be assigned after the object is built.
        /// </summary>
        ToolbarButtonViewModel Owner { get; set; }

    }

    /// <summary>
    /// A toolbar button view model is itself the ICommand and can raise CanExecuteChanged on
    /// demand. CanBeVisible and IsVisible are separate read-only flags, and Icon is read-only while
    /// Title, ToolTip and Overlay are settable.
    /// </summary>
    public interface IToolbarButtonViewModel : System.Windows.Input.ICommand, Frontend.Infrastructure.Commands.ICanRaiseCanExecuteChanged
    {
        IVisibilityRules VisibilityRules { get; set; }
        string Title { get; set; }
        string ToolTip { get; set; }
        bool UseLargeIcon { get; set; }
        string Icon { get; }
        string Overlay { get; set; }
        System.Windows.Media.ImageSource LargeIcon { get; }
        System.Windows.Media.ImageSource SmallIcon { get; }
        System.Windows.Media.ImageSource SmallImage { get; }
        System.Windows.Media.ImageSource LargeImage { get; }
        bool IsVisible { get; }
        bool CanBeVisible { get; }

        void Unload();
    }

    public interface IToolbarGroupViewModel
    {
        string IconName { get; set; }
        string Header { get; set; }
        bool CanBeVisible { get; }
        /// <summary>
        /// Buttons sit in an ObservableCollection, so adding or removing one raises a
        /// collection-change notification.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<ToolbarButtonViewModel> Buttons { get; }
        bool IsVisible { get; }
        System.Windows.Media.Brush Background { get; set; }

    }
}

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// Supplies two command sets, one for the pressed state and one for the unpressed state.
    /// OnIsPressedChanged passes the new state as a bool.
    /// </summary>
    public interface IRefreshableSplitButtonCommandProvider
    {
        event EventHandler<bool> OnIsPressedChanged;

        bool IsPressed();
        IEnumerable<Commands.IDesktopCommand> GetPressedCommands();
        IEnumerable<Commands.IDesktopCommand> GetUnpressedCommands();
    }
}

namespace Desktop.Common.Logs.LogEntryList
{
    public interface IDynWindowCacheProvider
    {
        Domain.DynGui.WindowCache SystemDynGuiCache { get; }
        Domain.DynGui.WindowCache ArticleDynGuiCache { get; }
        Domain.DynGui.WindowCache OccurrenecDynGuiCache { get; }
        Domain.DynGui.WindowCache RdsDynGuiCache { get; }

    }
}

namespace Desktop.Common.Managers
{
    /// <summary>
    /// Each query comes as a single-article overload and a multi-article overload.
    /// </summary>
    public interface IArticleLevelInheritedPropertiesManager
    {
        Domain.IViewFilter GetViewFilter(Domain.Article article);
        Domain.IViewFilter GetViewFilter(IEnumerable<Domain.Article> articles);
        IEnumerable<Domain.SubArticleCategory> GetSubArticleCategories(Domain.Article article);
        IEnumerable<Domain.SubArticleCategory> GetSubArticleCategories(IEnumerable<Domain.Article> articles);
    }
}

namespace Desktop.Common.Occurrences.Providers
{
    public interface IOccurrenceListContextMenuItemsProvider
    {
        IEnumerable<Frontend.Controls.WPF.ContextMenu.ContextMenuItemViewModel> GetMenuItems(IEnumerable<Domain.Occurrence> selection);

    }

    public interface IProcurementIconProvider
    {
        /// <summary>
        /// Maps a procurement stage to an image source.
        /// </summary>
        System.Windows.Media.ImageSource GetIcon(Domain.ProcurementStage stage);

    }
}

namespace Desktop.Common.PaneTitles
{
    /// <summary>
    /// Selection and search titles are updated and cleared independently of each other.
    /// UpdateSelectionTitleBasedOn is generic over the selection's item type.
    /// </summary>
    public interface ITitleBuilder
    {
        Title Title { get; }

        void UpdateSelectionTitleBasedOn<T>(IEnumerable<T> selection);
        void UpdateSearchTitleFor(Domain.Services.Filter.ISearch search);
        void ClearSearchTitle();
        void ClearSelectionTitle();
    }

    public interface ITitleGenerationRules
    {
        /// <summary>
        /// RuleSets is a read-only dictionary keyed by Type with non-generic values, while Register
        /// takes a generic RuleSet&lt;T&gt;. Through this interface, registration is the only way
        /// to add rules.
        /// </summary>
        IReadOnlyDictionary<Type, RuleSet> RuleSets { get; }
        void Register<T>(RuleSet<T> ruleSet);
    }

    /// <summary>
    /// Yes is 0, so an unassigned value supports multi-selection. AllowMultiSelect, IsDefault and
    /// UserHasPermission likewise default to Yes.
    /// </summary>
    public enum SupportsMultiSelection
    {
        Yes = 0,
        No
    }
}

namespace Desktop.Common.Products.Commands
{
    /// <summary>
    /// Pairs a description text with the IAssignProduct method it stands for.
    /// </summary>
    public interface IAssignProductToOccurrencesOption
    {
        string Description { get; }
        Dialogs.Product.IAssignProduct Method { get; }

    }

    /// <summary>
    /// Shows one dialog for an article with selected occurrences and one for an article alone. Both
    /// return an OptionWrapper.
    /// </summary>
    public interface ICreateProductService
    {
        OptionWrapper ShowCreateProductForOccurrenceDialog(Domain.Article article, IEnumerable<Domain.Occurrence> selectedOccurrences);
        OptionWrapper ShowCreateProductForArticleDialog(Domain.Article article);
    }
}

namespace Desktop.Common.Property.Providers
{
    public interface IIfcExternalObjectDisplayablePropertiesProvider : Frontend.Controls.WPF.Property.IDisplayablePropertiesProvider
    {
        /// <summary>
        /// Holds a single Type.
        /// </summary>
        Type SupportedTypes { get; }
        Integration.Ifc.Model.IExternalIfcItem IfcObject { get; }

    }

    public interface IPropertyPanelProviderRepository
    {
        IEnumerable<IPropertyPanelTypeViewModelProvider> ViewModelProviders { get; }

    }

    /// <summary>
    /// CanProvideFor and CreateViewModelForType take the same Type, so a caller can ask first and
    /// create second; the view is handed in at creation.
    /// </summary>
    public interface IPropertyPanelTypeViewModelProvider
    {
        bool CanProvideFor(Type type);
        Property.IDynamicPropertiesViewModel CreateViewModelForType(Type type, Frontend.WPF.View.IView view);
    }
}

namespace Desktop.Common.Search
{
    public enum AllowMultiSelect
    {
        Yes = 0,
        No
    }

    public interface IQuickSearchFilterBuilder
    {
        string ToolTipText { get; }

        /// <summary>
        /// Returns a filter factory for the given text. ToolTipText is read-only.
        /// </summary>
        Domain.Services.Filter.IFilterFactory BuildSearchFilter(string searchText);
    }

    public interface ISearchTermToDbFilterConverter
    {
        /// <summary>
        /// TEntity must derive from DbParametricItem and have a parameterless constructor.
        /// </summary>
        Infrastructure.ORM.DbFilter CreateDefaultSearchFilterFor<TEntity>(string searchTerm) where TEntity : Infrastructure.ORM.DbParametricItem, new();
    }

    /// <summary>
    /// Lazy is first and so 0, which makes it the default loading strategy. Normal builds every
    /// node up front; Full and AllTreeItems are the names callers give that same strategy.
    /// </summary>
    public enum TreeLoadingStrategy
    {
        Lazy,
        Normal,
        Full = Normal,
        AllTreeItems = Normal
    }
}

namespace Desktop.Common.Toolbar
{
    public interface IToolbarConfiguration
    {
        /// <summary>
        /// Takes no arguments and returns the tabs that make up the menu.
        /// </summary>
        IEnumerable<Controls.ToolbarTabViewModel> BuildMenu();
    }
}

namespace Desktop.Common.Occurrences.Commands
{
    public interface IMoveOccurrencesToEqListCommandFactory
    {
        IEnumerable<MoveOccurrencesToEqListCommand> GetCommands();
    }
}

namespace Desktop.Common.MainViews
{
    public interface ICustomButtonGroup
    {
        string Title { get; }
        bool IsVisible { get; }
        IEnumerable<Toolbar.Controls.IToolbarButtonViewModel> Buttons { get; }

    }

    /// <summary>
    /// Adds a view Type to everything IModule declares.
    /// </summary>
    public interface ICustomModule : IModule
    {
        Type ViewType { get; }

    }

    public interface ICustomTabContent
    {
        void Load();
        void Unload();
    }

    /// <summary>
    /// The keybinding is split into a Key and its ModifierKeys. ModuleType ties a module to a
    /// perspective, and IsSelected is the one settable member.
    /// </summary>
    public interface IModule
    {
        string Title { get; }
        string IconResourceName { get; }
        bool IsSelected { get; set; }
        bool HasMainButton { get; }
        int MainButtonDesiredOrder { get; }
        SidebarState SidebarState { get; }
        SidebarOverlapBehavior OverlapBehavior { get; }
        Type ViewConfigurationType { get; }
        System.Windows.Input.Key KeybindingKey { get; }
        System.Windows.Input.ModifierKeys KeybindingModifiers { get; }
        Perspective.ModuleType ModuleType { get; }

    }

    /// <summary>
    /// ModuleChanging and ModuleChanged are separate WeakEvents, and SetCurrentModule reports its
    /// outcome as a bool. GetPerspectiveModule takes a ModuleType, so passing an alias is the same
    /// as passing its target.
    /// </summary>
    public interface IModuleManager
    {
        Infrastructure.Notification.WeakEvent<ModuleChangedEventArgs> ModuleChanged { get; set; }
        Infrastructure.Notification.WeakEvent<ModuleChangingEventArgs> ModuleChanging { get; set; }
        IModule CurrentModule { get; }
        IEnumerable<IModule> Modules { get; }
        bool SetCurrentModule(IModule newModule);
        void AddModule(IModule module);
        IPerspectiveModule GetPerspectiveModule(Desktop.Common.Perspective.ModuleType perspectiveType);
    }

    /// <summary>
    /// OnStartup receives the perspective module, while OnActivate and OnDeactivate receive a
    /// Mediator scope instead.
    /// </summary>
    public interface IPerspectiveHook
    {
        Perspective.ModuleType Type { get; }
        void OnStartup(IPerspectiveModule module);
        void OnActivate(Frontend.Infrastructure.Notification.Mediator perspectiveScope);
        void OnDeactivate(Frontend.Infrastructure.Notification.Mediator perspectiveScope);
    }

    /// <summary>
    /// LayoutChoices and CurrentLayout are settable; Views exposes the IViewsHandler that shows and
    /// hides this perspective's panes.
    /// </summary>
    public interface IPerspectiveModule : MainViews.IModule
    {
        List<Perspective.Infrastructure.Layout> LayoutChoices { get; set; }
        Toolbar.IToolbarConfiguration ToolbarConfiguration { get; }
        Focus.IFocusRules FocusRules { get; }
        Perspective.Infrastructure.Layout CurrentLayout { get; set; }
        Notification.IViewsHandler Views { get; }

    }

    /// <summary>
    /// A module that is also an IUnloadableMainView, so it carries a window builder and a dispose
    /// action.
    /// </summary>
    /// <summary>
    /// A main view that is unloaded (its content disposed) when the user leaves it.
    /// </summary>
    public interface IUnloadableMainView
    {
    }

    public interface IVulcanModule : IModule, IUnloadableMainView
    {
        /// <summary>
        /// Both delegates are read-only properties, so their values come from the implementation.
        /// </summary>
        Desktop.Common.Dialogs.Legacy.BuildWindow BuildWindowFunc { get; }
        Action DisposeAction { get; }

    }

#pragma warning disable RCS1154 // Sort enum members.
#pragma warning disable RCS1235 // Optimize method call.

    /// <summary>
    /// Overlap is 0 and so the default; Push follows as 1. The other names are the ones the view
    /// configurations give the same two values: drawn over the view (and the ribbon) is Overlap,
    /// taking its own space beside the view is Push.
    /// </summary>
    public enum SidebarOverlapBehavior
    {
        Overlap = 0,
        Push,
        Overlapping = Overlap,
        OverTheView = Overlap,
        StayOnTop = Overlap,
        OverlapsRibbon = Overlap,
        IgnoreRibbon = Push,
        // The Midafen view's auto-hidden sidebar expands beside the view (not over it).
        AlwaysExpand = Push,
    }

    /// <summary>
    /// Wide is 0 and so the default sidebar state. The other names are the ones the view
    /// configurations give the same two widths: icons with text is Wide, icons only is Narrow.
    /// </summary>
    public enum SidebarState
    {
        Wide = 0,
        Narrow,
        Expanded = Wide,
        Full = Wide,
        IconsAndText = Wide,
        Collapsed = Narrow,
        Icon = Narrow,
        AutoHide = Narrow,
    }

#pragma warning restore RCS1235 // Optimize method call.
#pragma warning restore RCS1154 // Sort enum members.
}

namespace Desktop.Common.Perspective.Infrastructure
{
    public interface IAssemblyProvider
    {
        /// <summary>
        /// Puts the entry-assembly lookup behind an interface.
        /// </summary>
        System.Reflection.Assembly GetEntryAssembly();
    }

    public interface IPerspectivePersisterService
    {
        void Save(Layout newLayout);
        /// <summary>
        /// Load takes a default layout alongside the registry key it reads.
        /// </summary>
        Layout Load(Registry.Registry.Key key, Layout defaultLayout);
    }

    public enum UserHasPermission
    {
        Yes = 0,
        No = 1
    }
}

namespace Desktop.Common.Navigation
{
    public interface IExternalNavigationPane
    {
        bool IsVisible { get; }
        IVisibilityRules VisibilityRules { get; }

    }

    public interface IHideableNavigationTabProvider
    {
        IEnumerable<IHideableNavigationTabViewModel> HideableNavigationTabs { get; }

    }

    /// <summary>
    /// TabVisibilityChanged carries the new ObjectVisibility together with the tab it applies to.
    /// </summary>
    public interface IHideableNavigationTabViewModel : INavigationTab, Frontend.Controls.WPF.NavigationPane.ISupportPreservedSelection
    {
        bool IsVisible { get; }
        Infrastructure.Notification.WeakEvent<Frontend.WPF.Visibility.ObjectVisibility, INavigationTab> TabVisibilityChanged { get; set; }

    }

    public interface INavigationPaneViewModelProvider
    {
        System.Collections.ObjectModel.ReadOnlyObservableCollection<INavigationTab> VisiblePaneViewModels { get; }

    }

    /// <summary>
    /// Setup, ReloadData, Focus and Unload are separate parameterless calls; IsLoaded and
    /// IsSelected report the tab's state.
    /// </summary>
    public interface INavigationTab : Frontend.Controls.WPF.NavigationPane.ISupportPreservedSelection
    {
        bool IsDefault { get; }
        Type EntityType { get; }
        bool IsLoaded { get; }
        bool IsSelected { get; set; }
        Type RootNodeType { get; }
        Frontend.WPF.View.IView View { get; }
        void Focus();
        void ReloadData();
        void Unload();
        void Setup();
    }

    public enum IsDefault
    {
        Yes = 0,
        No,
    }
}

namespace Desktop.Common.Lists.Decorators
{
    public interface IListItemAddedDecorator<TItem, TVmItem>
        where TItem : Infrastructure.ORM.DbParametricItem, new()
        where TVmItem : Frontend.Controls.WPF.ParametricItemList.ParametricItemListItemViewModelBase<TItem>
    {
        /// <summary>
        /// Receives the list view model and the item that was added, both typed by the list's own
        /// generic parameters. TItem must have a parameterless constructor.
        /// </summary>
        void ItemAdded(Lists.ListViewModelBase<TItem, TVmItem> listVm, TItem item);
    }
}
