/*
 * Drives the sync dialog for one kind of model item and database item. The constructor restores
 * the user's choices from the registry. After that, every change of configuration, database
 * attribute or model filter reloads both sides and rematches them through the current sync
 * manager, and later steps read the stored match. The sync runs on the calling UI thread and pumps
 * pending UI work after each progress update, so the dialog repaints and a cancel takes effect
 * between items. Choices are written back to the registry on cancel, and also through the action
 * handed to the change-list helper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.ChangeList;
using Desktop.Common.Registry;
using Desktop.Common.Sync;
using Domain;
using Domain.Services.ChangeLists;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Integration.Desktop;
using Torvoza.Galtenix.ArchiCAD.Classes;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;
using AttributeConfigurationEditWindow = Torvoza.Galtenix.View.AttributeConfigurationEditWindow;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    /// <summary>
    /// The sync dialog's view model for zones and objects (SyncZonesViewModel, SyncObjectsViewModel):
    /// the database items found by the galteNix filter are matched with the model items of the chosen
    /// model filter by the configuration's key, then the linked pairs are synced inside a change list.
    /// It follows the older SyncViewModelBase of three type arguments, on the sync manager, match
    /// result, configuration builders and editor factory the add-on uses now.
    /// </summary>
    public abstract class SyncViewModelBase<TModelItem, TDbItem> : ViewModelBase
        where TModelItem : ACExternalItem
        where TDbItem : DbParametricItem, IPermissionCheck, new()
    {
        /// <summary>
        /// Prefixes the two picture keys, the only registry keys not supplied by the subclass.
        /// InitSyncView and SaveOptions must use the same prefixed keys.
        /// </summary>
        private const string RegistryPrefix = "archicad-addon-";

        private readonly IExternalAttributeManager attributeManager;
        private readonly IModelMethodsProvider<TModelItem> modelAgent;
        private readonly ISyncFilterResultViewModelFactoryT<TModelItem, TDbItem> resultViewModelFactory;
        /// <summary>
        /// Resolved only when the configuration editor is first opened.
        /// </summary>
        private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;
        private readonly ChangeListUtil changeListUtil;
        /// <summary>
        /// False while the constructor restores the saved settings, so that each of them does not
        /// start a reload of its own.
        /// </summary>
        private bool isInitialised;
        /// <summary>
        /// The last database filter built by a reload, or null when no attribute or text is set.
        /// The result window reuses it, so it shows the same database items.
        /// </summary>
        private DbFilter dbItemFilter;
        private IAttributeConfigurationExtended selectedAttributeConfiguration;
        private DbAttributeDefinition selectedDbItemAttribute;
        private ModelItemFilter selectedModelItemFilter;
        /// <summary>
        /// All model items of the chosen filter, editable or not; only the editable ones take part
        /// in matching. It is null until the first load.
        /// </summary>
        private IEnumerable<TModelItem> chosenExternalItems;
        /// <summary>
        /// The stored choice. The UpdateGaltenixItems getter masks it with the enable flag and the
        /// write-access flag.
        /// </summary>
        private bool updateGaltenixItems;
        /// <summary>
        /// The stored choice, read through ClearOnlyInGaltenix, which ignores it while clearing is
        /// not allowed.
        /// </summary>
        private bool clearOnlyInGaltenix;

        public abstract string Title { get; }
        public abstract bool EnableUpdateGaltenixItems { get; }
        public abstract bool UserHasWriteAccess { get; }
        public abstract bool UserCanChangeConfiguration { get; }
        public abstract string FilterLayoutName { get; }
        public abstract string LabelUpdateGaltenixItems { get; }
        public abstract string LabelUpdateExternalItems { get; }
        public abstract string LabelNotLinkedGaltenixItems { get; }
        public abstract string LabelNotLinkedExternalItems { get; }
        public abstract string LabelExternalWarningMessage { get; }
        public abstract string LabelGaltenixWarningMessage { get; }
        public abstract Visibility VisibilityExternalWarning { get; }
        public abstract Visibility VisibilityGaltenixWarning { get; }
        public abstract bool IsFilterResultWindowEnabled { get; }
        public abstract IList<string> DefaultDbItemAttributes { get; }
        public abstract IList<string> DefaultExternalItemAttributes { get; }
        protected abstract IAttributeConfigurationBuilderRead ConfigurationBuilderRead { get; }
        protected abstract IAttributeConfigurationBuilderWrite ConfigurationBuilderWrite { get; }
        protected abstract DbItemBuilder<TDbItem> DbItemBuilder { get; }
        protected abstract IConfigurationAttributeDefinitionManager ConfigurationAttributeManager { get; }
        /// <summary>
        /// Registry keys supplied by the subclass, so each item kind keeps its own saved choices.
        /// </summary>
        protected abstract Registry.IKey RegKeyDbItemFilterAttribute { get; }
        protected abstract Registry.IKey RegKeyDbItemFilterValue { get; }
        protected abstract Registry.IKey RegKeyExternalItemFilter { get; }
        protected abstract Registry.IKey RegKeyUpdateGaltenixItems { get; }
        protected abstract Registry.IKey RegKeyClearOnlyInGaltenix { get; }
        protected abstract string GaltenixElementName { get; }
        protected abstract string ConfigEditorTitle { get; }
        protected abstract string ExternalElementName { get; }
        protected abstract string ProgressTextExtractDbItems { get; }
        protected abstract string ProgressTextExtractModelItems { get; }
        protected abstract string ProgressTextSynchronizing { get; }
        /// <summary>
        /// When true, one database item may link to several model items. It is passed to Match, to
        /// the result window and to DoSynchronize's choice between the list and the single element.
        /// </summary>
        protected abstract bool IsOneToManySyncAllowed { get; }

        protected abstract IEnumerable<DbAttributeDefinition> GetSearchableAttributes();
        protected abstract IEnumerable<ModelItemFilter> GetAllExternalItemFilters();
        /// <summary>
        /// Called from the SelectedAttributeConfiguration setter, once during this base constructor
        /// before any subclass constructor body has run. Overrides may rely only on state that
        /// exists by then.
        /// </summary>
        protected abstract Integration.Desktop.SyncManagerBase<TModelItem, TDbItem> GetSyncManager(IAttributeConfigurationExtended config);

        protected SyncViewModelBase(IAttributeConfigurationExtended currentConfig,
            IExternalAttributeManager attributeManager,
            IModelMethodsProvider<TModelItem> modelMethodsProvider,
            ISyncFilterResultViewModelFactoryT<TModelItem, TDbItem> resultViewModelFactory,
            Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
            ChangeListUtil changeListUtil)
        {
            this.attributeManager = attributeManager;
            this.modelAgent = modelMethodsProvider;
            this.resultViewModelFactory = resultViewModelFactory;
            this.configEditorViewModelFactory = configEditorViewModelFactory;
            this.changeListUtil = changeListUtil;
            // Refresh reruns the load and match with the current filter text. Changing
            // GaltenixFilter itself does not start a reload.
            RefreshGaltenixFilterCommand = new DelegateCommand(o => TriggerFiltersChanged());
            SynchronizeCommand = new DelegateCommand(ExecuteSynchronize, CanExecuteSynchronize);
            CancelSynchronizeCommand = new DelegateCommand(CancelSynchronize);
            ShowFilterResultWindowCommand = new DelegateCommand(DoShowFilterResultWindow);
            SelectAttributeConfigurationCommand = new DelegateCommand(SelectAttributeConfiguration);
            // The setter builds the sync manager; its reload is skipped until InitSyncView is done.
            SelectedAttributeConfiguration = currentConfig;
            // Restores the saved choices, sets isInitialised and runs the first load and match.
            InitSyncView();
        }

        public bool IsCanceled { get; protected set; }
        public bool IsRunning { get; protected set; }
        public int Progress { get; protected set; }
        public string ProgressText { get; protected set; }
        /// <summary>
        /// Zero before the first match, while SyncMatchResult is still null.
        /// </summary>
        public int UnmatchedInGaltenixCount => SyncMatchResult?.AllOnlyGaltenix.Count ?? 0;

        public ObservableCollection<ModelItemFilter> ExternalItemFilters { get; private set; }

        public ModelItemFilter SelectedModelItemFilter
        {
            get { return selectedModelItemFilter; }
            set
            {
                // CanClearOnlyInGaltenix reads this filter's index, so its binding is notified as
                // well.
                selectedModelItemFilter = value;
                OnPropertyChanged(nameof(CanClearOnlyInGaltenix));
                TriggerFiltersChanged();
            }
        }

        public DbAttributeDefinition SelectedDbItemAttribute
        {
            get { return selectedDbItemAttribute; }
            set
            {
                // Setting null drops the database filter on the next reload, so every database
                // item is loaded.
                selectedDbItemAttribute = value;
                TriggerFiltersChanged();
            }
        }

        public IAttributeConfigurationExtended SelectedAttributeConfiguration
        {
            get { return selectedAttributeConfiguration; }
            protected set
            {
                // Every assignment builds a fresh sync manager. The reload below then replaces
                // SyncMatchResult with a match made by the new manager.
                selectedAttributeConfiguration = value;
                SyncManager = GetSyncManager(value);
                TriggerFiltersChanged();
            }
        }

        /// <summary>
        /// Free text for the database filter. It takes effect only on the next reload, such as one
        /// started by the refresh command.
        /// </summary>
        public string GaltenixFilter { get; set; }
        public DelegateCommand RefreshGaltenixFilterCommand { get; private set; }
        public DelegateCommand SynchronizeCommand { get; private set; }
        public DelegateCommand CancelSynchronizeCommand { get; private set; }
        public DelegateCommand ShowFilterResultWindowCommand { get; private set; }
        public DelegateCommand SelectAttributeConfigurationCommand { get; private set; }

        public CompositeCollection FilterAttributes { get; private set; }
        /// <summary>
        /// Set by each reload from SyncMatchResult.LinkedCount. LinkedGaltenixItemsCount takes
        /// Linked.Count, the number of linked pairs.
        /// </summary>
        public int LinkedExternalItemsCount { get; set; }
        public int LinkedGaltenixItemsCount { get; set; }

        /// <summary>
        /// The stored choice counts only while clearing is allowed.
        /// </summary>
        public bool ClearOnlyInGaltenix
        {
            get { return CanClearOnlyInGaltenix && clearOnlyInGaltenix; }
            set
            {
                // The raw value is kept even while clearing is not allowed, so it counts again
                // once the update flag and the selected-items filter allow clearing.
                clearOnlyInGaltenix = value;
                OnPropertyChanged(nameof(ClearOnlyInGaltenix));
            }
        }

        /// <summary>
        /// Clearing unmatched database items is offered only when the database is updated and the
        /// model side is limited to the selected items.
        /// </summary>
        public bool CanClearOnlyInGaltenix => UpdateGaltenixItems && SelectedModelItemFilter != null
            && Convert.ToInt32(SelectedModelItemFilter.Index) == (int)GetObjectsOption.Selected;

        public bool UpdateGaltenixItems
        {
            // For example, a stored true reads as false when the subclass disables updating or the
            // user lacks write access, and SaveOptions then writes false.
            get { return EnableUpdateGaltenixItems && UserHasWriteAccess && updateGaltenixItems; }
            set
            {
                updateGaltenixItems = value;
                // Raised because CanClearOnlyInGaltenix reads this value.
                OnPropertyChanged(nameof(CanClearOnlyInGaltenix));
                OnPropertyChanged(nameof(UpdateGaltenixItems));
            }
        }

        /// <summary>
        /// Zones only: the linked rooms get the zone's thumbnail (and lose their earlier images when
        /// DeletePictures is set), as the Revit sync does with its views.
        /// </summary>
        public bool UploadPictures { get; set; }
        /// <summary>
        /// Takes effect only together with UploadPictures and UpdateGaltenixItems, and only for
        /// room items in DoSynchronize.
        /// </summary>
        public bool DeletePictures { get; set; }

        public string Result { get; protected set; }
        protected Integration.Desktop.SyncManagerBase<TModelItem, TDbItem> SyncManager { get; private set; }
        /// <summary>
        /// Replaced by each reload, so DoSynchronize and ExecuteSynchronize always read the latest
        /// match. It is null before the first reload.
        /// </summary>
        protected SyncMatchResult<TModelItem, TDbItem> SyncMatchResult { get; private set; }

        /// <summary>
        /// Empty here, so without an override the picture options have no effect.
        /// </summary>
        protected virtual void ImportZoneImageToRoom(AbstractRoom room, string zoneId)
        {
        }

        protected virtual void DeleteRoomImages(AbstractRoom room)
        {
        }

        protected void ReportProgress(int value)
        {
            Progress = value;
            OnPropertyChanged(nameof(Progress));
            // Pumps pending UI work, so the progress bar repaints and a click on cancel can run
            // and set IsCanceled while the loop holds the UI thread.
            WpfUtil.DoEvents();
        }

        protected void SetProgressText(string text)
        {
            ProgressText = text;
            OnPropertyChanged(nameof(ProgressText));
            WpfUtil.DoEvents();
        }

        /// <summary>
        /// Syncs every linked pair, then (when clearing) clears the configured values of the
        /// unmatched database items. A cancel stops between two items and reports what was done.
        /// </summary>
        protected bool DoSynchronize()
        {
            SetProgressText(ProgressTextSynchronizing);

            // Counts model elements plus, when clearing, the unmatched database items, with a
            // floor of 1 so the percentage never divides by zero. For example, 3 linked elements
            // and 2 items to clear give 5, and after the first single-element pair progress is 1 *
            // 100 / 5 = 20.
            var countProgress = Math.Max(1, SyncMatchResult.LinkedCount + (ClearOnlyInGaltenix ? UnmatchedInGaltenixCount : 0));
            var progress = 0;
            var updated = new List<TModelItem>();

            foreach (var linked in SyncMatchResult.Linked)
            {
                // Checked before each pair, so the pair in progress always finishes. After a
                // cancel here nothing is cleared, and the result reports zero cleared.
                if (IsCanceled)
                {
                    Result = GetSyncResultText(updated, 0, true);
                    return false;
                }

                // One-to-many passes the list and one-to-one the single element, never both.
                var externalElements = IsOneToManySyncAllowed ? linked.ExternalElements?.ToList() : null;
                // When one-to-many is off or ExternalElements is null, the pair falls back to its
                // single ExternalElement.
                if (externalElements != null)
                {
                    updated.AddRange(externalElements);
                    // Progress counts model elements, so a pair linked to three elements advances
                    // the count by three.
                    progress += externalElements.Count;
                }
                else
                {
                    updated.Add(linked.ExternalElement);
                    progress += 1;
                }

                ReportProgress(progress * 100 / countProgress);
                SyncManager.SyncItemData(linked.GaltenixItem,
                    externalElements == null ? linked.ExternalElement : null,
                    externalElements,
                    UpdateGaltenixItems, false, false);

                // Pictures are handled only when the database item is a room and both the update
                // option and the upload option are on.
                var room = linked.GaltenixItem as AbstractRoom;
                if (room != null && UpdateGaltenixItems && UploadPictures)
                {
                    // Old images are deleted before the import, so the newly imported image is not
                    // removed with them.
                    if (DeletePictures)
                    {
                        DeleteRoomImages(room);
                    }

                    ImportZoneImageToRoom(room, linked.ExternalElement.Guid);
                }
            }

            // Counts the database items cleared so far, so the result text is right even when the
            // run is cancelled midway.
            var unmatchedGaltenixParsed = 0;
            if (ClearOnlyInGaltenix)
            {
                SetProgressText("Clearing {0}s".FormatWith(GaltenixElementName));
                foreach (var item in SyncMatchResult.AllOnlyGaltenix)
                {
                    if (IsCanceled)
                    {
                        Result = GetSyncResultText(updated, unmatchedGaltenixParsed, true);
                        return false;
                    }

                    progress += 1;
                    ReportProgress(progress * 100 / countProgress);
                    // For each unmatched database item, clears the values named by the
                    // configuration's elements.
                    SyncManager.ClearValues(item, SelectedAttributeConfiguration.Elements);
                    unmatchedGaltenixParsed += 1;
                }
            }

            // Reached only after every pair and every clear has run, which is the one path that
            // returns true.
            Result = GetSyncResultText(updated, unmatchedGaltenixParsed, false);
            return true;
        }

        /// <summary>
        /// The text the add-on hands back to ArchiCAD: how many model items were updated and how
        /// many database items were cleared, and whether the user stopped the run.
        /// </summary>
        protected virtual string GetSyncResultText(ICollection<TModelItem> updated, int clearedInGaltenix, bool canceled)
        {
            // For example, with 4 updated, 2 cleared and a cancel, and names zone and room, the
            // text starts with "4 zone(s) synchronized", adds the clearing part for 2 room(s) and
            // ends with " (canceled)". The clearing part is left out when nothing was cleared.
            var text = new StringBuilder();
            text.AppendFormat("{0} {1}(s) synchronized", updated.Count, ExternalElementName);
            if (clearedInGaltenix > 0)
            {
                text.AppendFormat(", {0} {1}(s) cleared in galteNix", clearedInGaltenix, GaltenixElementName);
            }

            if (canceled)
            {
                text.Append(" (canceled)");
            }

            return text.ToString();
        }

        private void InitSyncView()
        {
            // Built once, because the list serves both as the combo source and as the lookup of
            // the saved attribute by StringId.
            var searchAttributes = GetSearchableAttributes().ToList();
            // An empty string heads the list as a blank entry before the searchable attributes.
            FilterAttributes = new CompositeCollection { string.Empty, new CollectionContainer { Collection = searchAttributes } };
            // The backing fields are set directly here and for the model filter, so no setter
            // reloads or notifies before the single reload at the end.
            selectedDbItemAttribute = searchAttributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(RegKeyDbItemFilterAttribute));
            GaltenixFilter = Registry.ReadString(RegKeyDbItemFilterValue);
            OnPropertyChanged(nameof(FilterAttributes));

            ExternalItemFilters = new ObservableCollection<ModelItemFilter>(GetAllExternalItemFilters());
            // The saved filter, else the one with the lowest index.
            selectedModelItemFilter = ExternalItemFilters.FirstOrDefault(f => Convert.ToInt32(f.Index).ToString(System.Globalization.CultureInfo.InvariantCulture) == Registry.ReadString(RegKeyExternalItemFilter))
                ?? ExternalItemFilters.MinItem(f => Convert.ToInt32(f.Index));

            UpdateGaltenixItems = Registry.ReadBoolean(RegKeyUpdateGaltenixItems);
            ClearOnlyInGaltenix = Registry.ReadBoolean(RegKeyClearOnlyInGaltenix);
            // For users without write access, the picture options restore as false whatever was
            // saved.
            UploadPictures = UserHasWriteAccess && Registry.ReadBoolean(Registry.Key.UploadPictures.WithPrefix(RegistryPrefix));
            DeletePictures = UserHasWriteAccess && Registry.ReadBoolean(Registry.Key.DeletePictures.WithPrefix(RegistryPrefix));

            // Only from this point on do the property setters reload; this call performs the first
            // load and match.
            isInitialised = true;
            TriggerFiltersChanged();
        }

        /// <summary>
        /// Loads the database items (filtered by the chosen attribute with ILIKE: '*' is the
        /// wildcard, else the text matches anywhere) and the model items of the chosen filter, and
        /// matches the editable model items with them.
        /// </summary>
        private void TriggerFiltersChanged()
        {
            // Skips the reload during construction and while no configuration is set. SyncManager,
            // SyncMatchResult and the counters keep their previous values.
            if (!isInitialised || selectedAttributeConfiguration == null)
            {
                return;
            }

            SetProgressText(ProgressTextExtractDbItems);
            dbItemFilter = null;
            // With no attribute or empty text there is no filter, and every database item is
            // loaded with the configuration's attributes.
            if (selectedDbItemAttribute != null && !string.IsNullOrEmpty(GaltenixFilter))
            {
                // Backslashes are doubled so that ILIKE, whose default escape character is the
                // backslash, matches them literally.
                var pattern = GaltenixFilter.Trim().Replace(@"\", @"\\");
                // For example, 'ab*c' becomes 'ab%c' and 'abc' becomes '%abc%'. Text that contains
                // any '*' is used as written, with no wildcards added around it.
                var value = GaltenixFilter.Contains("*") ? pattern.Replace("*", "%") : "%" + pattern + "%";
                dbItemFilter = new DbFilter(new DbFilterAttribute(selectedDbItemAttribute, "ILIKE", value));
            }

            // Loads only the database attributes the configuration uses.
            var dbItems = DbItemBuilder.GetItems(selectedAttributeConfiguration.AllGaltenixDbAttributes, dbItemFilter);
            SetProgressText(ProgressTextExtractModelItems);

            // Materialised so the result window can reuse exactly the list that was matched here.
            chosenExternalItems = modelAgent.GetModelItems(selectedModelItemFilter.Index, selectedAttributeConfiguration.ExternalAttributeKeyDefinition).ToList();
            // Non-editable model items are left out of matching, so they are never linked or
            // synced.
            SyncMatchResult = SyncManager.Match(dbItems, chosenExternalItems.Where(e => e.IsEditable), IsOneToManySyncAllowed);
            LinkedExternalItemsCount = SyncMatchResult.LinkedCount;
            LinkedGaltenixItemsCount = SyncMatchResult.Linked.Count;
            // The warning labels and their visibilities are re-read after every match, together
            // with the counters below.
            OnPropertyChanged(nameof(LabelGaltenixWarningMessage));
            OnPropertyChanged(nameof(LabelExternalWarningMessage));
            OnPropertyChanged(nameof(VisibilityGaltenixWarning));
            OnPropertyChanged(nameof(VisibilityExternalWarning));
            OnPropertyChanged(nameof(LinkedExternalItemsCount));
            OnPropertyChanged(nameof(LinkedGaltenixItemsCount));
            OnPropertyChanged(nameof(UnmatchedInGaltenixCount));
        }

        private void DoShowFilterResultWindow(object param)
        {
            // Passes the last loaded model items and database filter, or an empty list before the
            // first load, so the window shows what the dialog matched.
            var filterResultViewModel = resultViewModelFactory.CreateViewModel(SelectedAttributeConfiguration,
                chosenExternalItems ?? Enumerable.Empty<TModelItem>(), DefaultDbItemAttributes, DefaultExternalItemAttributes,
                FilterLayoutName, dbItemFilter, SyncManager.ExternalLinkedApplicationName, SyncManager, attributeManager,
                IsOneToManySyncAllowed);
            DialogServiceBase.CommonDialogService.ShowDialog<SyncFilterResultWindow>(this, filterResultViewModel);
        }

        private bool CanExecuteSynchronize(object param)
        {
            // Disables the synchronize button while a run is in progress. ExecuteSynchronize
            // raises CanExecuteChanged when it sets IsRunning.
            return !IsRunning;
        }

        private void ExecuteSynchronize(object param)
        {
            // Clearing asks first, naming the values that would be emptied: those that flow only
            // from the model into the database.
            if (ClearOnlyInGaltenix && SyncMatchResult.AllOnlyGaltenix.Any())
            {
                // For example, two ToGaltenix elements labelled Name and Area produce a prompt
                // listing both, separated by commas and line breaks. If no element flows that way,
                // there is no prompt and the run goes ahead. Declining returns before IsRunning is
                // set.
                var cleared = SelectedAttributeConfiguration.Elements
                    .Where(e => e.Direction == AttributeConfigurationElementDirection.ToGaltenix)
                    .Select(e => "\t" + e.GaltenixAttributeLabel)
                    .ToList();
                if (cleared.Any())
                {
                    var warning = "This will empty/clear the following values for {0} {1}s in galteNix:\n".FormatWith(UnmatchedInGaltenixCount, GaltenixElementName)
                        + string.Join(",\n", cleared) + ".\n\nProceed anyway?";
                    if (MessageBox.Show(warning, "Clearing in galteNix", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }

            // Marks the run before it starts so a second click cannot start another one.
            IsRunning = true;
            SynchronizeCommand.RaiseCanExecuteChanged();
            OnPropertyChanged(nameof(IsRunning));
            // The change list is of the room type when the database items are rooms, and of the
            // article type otherwise. Its condition holds only when the database is updated and at
            // least one pair is linked.
            WpfUtil.DoEvents();
            // A change list is asked for only when the database gets written.
            changeListUtil.WithChangeList(
                () => DoSynchronize(),
                Maybe.AThing<Action>(() =>
                {
                    // The follow-up action handed to the change-list helper saves the chosen
                    // options and closes the dialog.
                    SaveOptions();
                    Close();
                }),
                Maybe.AThing<Func<bool>>(() => UpdateGaltenixItems && LinkedGaltenixItemsCount > 0),
                typeof(AbstractRoom).IsAssignableFrom(typeof(TDbItem)) ? ChangeListType.RoomCore : ChangeListType.Article,
                this);
        }

        private void CancelSynchronize(object param)
        {
            // Options are saved before the flag is set, so cancelling keeps the user's choices. A
            // running loop sees IsCanceled at its next item.
            SaveOptions();
            IsCanceled = true;
            Close();
        }

        private void SaveOptions()
        {
            // Written as an invariant integer string, the same form InitSyncView compares against
            // when it restores the filter.
            Registry.WriteString(RegKeyExternalItemFilter, Convert.ToInt32(selectedModelItemFilter.Index).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Registry.WriteString(RegKeyDbItemFilterValue, GaltenixFilter);
            // When no attribute is chosen, an empty string is stored.
            Registry.WriteString(RegKeyDbItemFilterAttribute, selectedDbItemAttribute == null ? string.Empty : selectedDbItemAttribute.StringId);
            // Stores the masked values the getters return, so an option the user could not use is
            // saved as false.
            Registry.WriteBoolean(RegKeyUpdateGaltenixItems, UpdateGaltenixItems);
            Registry.WriteBoolean(RegKeyClearOnlyInGaltenix, ClearOnlyInGaltenix);
            Registry.WriteBoolean(Registry.Key.UploadPictures.WithPrefix(RegistryPrefix), UploadPictures);
            Registry.WriteBoolean(Registry.Key.DeletePictures.WithPrefix(RegistryPrefix), DeletePictures);
        }

        private void SelectAttributeConfiguration(object obj)
        {
            // Only valid configurations of the concrete AttributeConfiguration type are offered to
            // the editor.
            var configurations = ConfigurationBuilderWrite.AllValidConfigurations(attributeManager).OfType<AttributeConfiguration>();
            var editor = configEditorViewModelFactory.Value.Create(configurations, string.Empty, ConfigurationBuilderWrite,
                attributeManager, ConfigurationAttributeManager, ConfigEditorTitle, false, ExternalElementName, null);

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, editor);
            // What the editor holds when it closes becomes the configuration: a new manager and a
            // new match.
            SelectedAttributeConfiguration = (IAttributeConfigurationExtended)editor.SelectedAttributeConfiguration.Configuration;
            // The setter does not raise this notification itself, so it is raised here after the
            // reload.
            OnPropertyChanged(nameof(SelectedAttributeConfiguration));
        }
    }
}
