/*
 * Abstract WPF view model that matches database items against editable model items through a sync
 * manager, then syncs data for each linked pair and can clear values on database items that have
 * no model counterpart. The constructor stores its dependencies, builds the commands and sets the
 * configuration, which creates the sync manager. InitSyncView then restores the saved filter and
 * option state from the registry and runs the first match. After that, changes to the filter or
 * configuration rerun TriggerFiltersChanged, which rebuilds the database filter, reloads both
 * sides and recomputes SyncMatchResult. DoSynchronize walks that result, and the options are
 * written back to the registry when a run starts or is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    public abstract partial class SyncViewModelBase<TDbItem, TModelItem, TLinkedItem> : ViewModelBase
        where TDbItem : DbItem, new()
        where TModelItem : class, IExternalItem
        where TLinkedItem : LinkedItemBase<TModelItem>, new()
    {
        private readonly IExternalAttributeManager attributeManager;
        private readonly IModelMethodsProvider<TModelItem> modelAgent;
        /// <summary>
        /// Stays false until InitSyncView has restored its state. TriggerFiltersChanged returns
        /// early while it is false, so setters that run during construction do not start a match
        /// before the filters exist.
        /// </summary>
        private bool isInitialised;
        /// <summary>
        /// Built by TriggerFiltersChanged. It is null when no attribute is chosen or the filter
        /// text is empty, and in that case GetItems is called without a filter. The same value is
        /// handed to the filter result window.
        /// </summary>
        private DbFilter dbItemFilter;
        private AttributeConfiguration selectedAttributeConfiguration;
        private DbAttributeDefinition selectedDbItemAttribute;
        private ModelItemFilter selectedModelItemFilter;
        /// <summary>
        /// Holds every model item returned for the current filter, including non-editable ones.
        /// Only the editable items are matched, but the filter result window receives the whole
        /// set.
        /// </summary>
        private IEnumerable<TModelItem> chosenExternalItems;
        /// <summary>
        /// This field and the next hold only the user's choices. The public getters combine them
        /// with other conditions before exposing them.
        /// </summary>
        private bool updateGaltenixItems;
        private bool clearOnlyInGaltenix;

        public abstract string Title { get; }
        public abstract bool EnableUpdateGaltenixItems { get; }
        public abstract bool UserHasWriteAccess { get; }
        public abstract bool UserCanChangeConfiguration { get; }
        public abstract bool IsWriteToGaltenixExpected { get; }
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
        protected abstract AttributeConfigurationBuilder ConfigurationBuilder { get; }
        protected abstract DbItemBuilder<TDbItem> DbItemBuilder { get; }
        protected abstract Registry.IKey RegKeyDbItemFilterAttribute { get; }
        protected abstract Registry.IKey RegKeyDbItemFilterValue { get; }
        protected abstract Registry.IKey RegKeyExternalItemFilter { get; }
        protected abstract Registry.IKey RegKeyUpdateGaltenixItems { get; }
        protected abstract Registry.IKey RegKeyClearOnlyInGaltenix { get; }
        protected abstract string ExternalToolName { get; }
        protected abstract string GaltenixElementName { get; }
        protected abstract string ConfigEditorTitle { get; }
        protected abstract string ExternalElementName { get; }
        protected abstract string ProgressTextExtractDbItems { get; }
        protected abstract string ProgressTextExtractModelItems { get; }
        protected abstract string ProgressTextSynchronizing { get; }
        protected abstract bool IsOneToManySyncAllowed { get; }

        protected abstract IEnumerable<ModelItemFilter> GetAllExternalItemFilters();
        /// <summary>
        /// Called every time a configuration is assigned, so each configuration gets its own
        /// manager.
        /// </summary>
        protected abstract SyncManagerBase<SyncMatchResultBase<TLinkedItem, TModelItem>, TLinkedItem, TModelItem> GetSyncManager(AttributeConfiguration config);

        protected SyncViewModelBase(AttributeConfiguration currentConfig, IExternalAttributeManager attribManager, IModelMethodsProvider<TModelItem> modelMethodsProvider)
        {
            modelAgent = modelMethodsProvider;
            attributeManager = attribManager;
            RefreshGaltenixFilterCommand = new DelegateCommand(o => TriggerFiltersChanged());
            SynchronizeCommand = new DelegateCommand(ExecuteSynchronize, CanExecuteSynchronize);
            CancelSynchronizeCommand = new DelegateCommand(CancelSynchronize);
            ShowFilterResultWindowCommand = new DelegateCommand(DoShowFilterResultWindow);
            SelectAttributeConfigurationCommand = new DelegateCommand(SelectAttributeConfiguration);
            updateGaltenixItems = false;
            clearOnlyInGaltenix = false;
            // The setter creates SyncManager here. Its call to TriggerFiltersChanged does nothing
            // yet because isInitialised is still false. The configuration must be set before
            // InitSyncView, because the final match inside InitSyncView needs both the manager and
            // the configuration.
            SelectedAttributeConfiguration = currentConfig;
            InitSyncView();
        }

        public bool IsCanceled { get; protected set; }
        public bool IsRunning { get; protected set; }
        public int Progress { get; protected set; }
        public string ProgressText { get; protected set; }
        /// <summary>
        /// Reads the most recent match result, so the count changes only when TriggerFiltersChanged
        /// runs again.
        /// </summary>
        public int UnmatchedInGaltenixCount { get { return SyncMatchResult.AllOnlyGaltenix.Count; } }

        public ObservableCollection<ModelItemFilter> ExternalItemFilters { get; private set; }

        public ModelItemFilter SelectedModelItemFilter
        {
            get { return selectedModelItemFilter; }
            set
            {
                selectedModelItemFilter = value;
                // Changing the model filter can switch CanClearOnlyInGaltenix, which depends on
                // the filter index.
                OnPropertyChanged("CanClearOnlyInGaltenix");
                TriggerFiltersChanged();
            }
        }

        public DbAttributeDefinition SelectedDbItemAttribute
        {
            get { return selectedDbItemAttribute; }
            set
            {
                selectedDbItemAttribute = value;
                // Assigning an attribute reruns the match at once. GaltenixFilter has a plain
                // setter and takes effect only through RefreshGaltenixFilterCommand or another
                // change that triggers a match.
                TriggerFiltersChanged();
            }
        }

        public AttributeConfiguration SelectedAttributeConfiguration
        {
            get { return selectedAttributeConfiguration; }
            protected set
            {
                selectedAttributeConfiguration = value;
                // The manager is replaced before the rematch so that the match uses the new
                // configuration.
                SyncManager = GetSyncManager(value);
                TriggerFiltersChanged();
            }
        }

        public string GaltenixFilter { get; set; }
        public DelegateCommand RefreshGaltenixFilterCommand { get; private set; }
        public DelegateCommand SynchronizeCommand { get; private set; }
        public DelegateCommand CancelSynchronizeCommand { get; private set; }
        public DelegateCommand ShowFilterResultWindowCommand { get; private set; }
        public DelegateCommand SelectAttributeConfigurationCommand { get; private set; }

        public CompositeCollection FilterAttributes { get; private set; }
        public int LinkedExternalItemsCount { get; set; }
        public int LinkedGaltenixItemsCount { get; set; }

        public bool ClearOnlyInGaltenix
        {
            // The stored choice counts only while clearing is possible. Turning updates off or
            // changing the filter therefore hides the choice without overwriting it. For example,
            // stored true with UpdateGaltenixItems false reads as false.
            get { return CanClearOnlyInGaltenix && clearOnlyInGaltenix; }
            set
            {
                clearOnlyInGaltenix = value;
                OnPropertyChanged("ClearOnlyInGaltenix");
            }
        }
        
        /// <summary>
        /// Clearing requires database updates to be on and the model filter to be the current
        /// tool's selected items.
        /// </summary>
        public bool CanClearOnlyInGaltenix { get { return UpdateGaltenixItems && SelectedModelItemFilter.Index == ModelItemFilter.FilterIndex.SelectedItemsOfCurrentTool; } }

        public bool UpdateGaltenixItems
        {
            // The effective value needs the derived class to enable updates, the user to have
            // write access and the user's own choice. SaveOptions persists this effective value,
            // not the raw field.
            get { return EnableUpdateGaltenixItems && UserHasWriteAccess && updateGaltenixItems; }
            set
            {
                updateGaltenixItems = value;
                OnPropertyChanged("CanClearOnlyInGaltenix");
                OnPropertyChanged("UpdateGaltenixItems");
            }
        }

        public string Result { get; protected set; }
        protected SyncManagerBase<SyncMatchResultBase<TLinkedItem, TModelItem>, TLinkedItem, TModelItem> SyncManager { get; private set; }
        protected SyncMatchResultBase<TLinkedItem, TModelItem> SyncMatchResult { get; private set; }

        /// <summary>
        /// WpfUtil.DoEvents follows each change, because synchronisation runs in a loop on the
        /// calling thread.
        /// </summary>
        protected void ReportProgress(int value)
        {
            Progress = value;
            OnPropertyChanged("Progress");
            WpfUtil.DoEvents();
        }

        protected void SetProgressText(string text)
        {
            ProgressText = text;
            OnPropertyChanged("ProgressText");
            WpfUtil.DoEvents();
        }

        /// <summary>
        /// Returns false when cancelled part way, with Result built from the work done so far.
        /// Otherwise it returns true.
        /// </summary>
        protected bool DoSynchronize()
        {
            SetProgressText(ProgressTextSynchronizing);

            // The total counts external elements across links, plus unmatched database items when
            // clearing. Example: LinkedCount 8 and 2 unmatched with clearing on gives 10; after
            // three single links progress is 3, so the report is 30.
            var countProgress = SyncMatchResult.LinkedCount + (ClearOnlyInGaltenix ? UnmatchedInGaltenixCount : 0);
            var progress = 0;
            var updated = new List<TModelItem>();

            foreach (var linked in SyncMatchResult.Linked)
            {
                // Cancellation is checked before each link, so the pair already in progress
                // completes. The result text then reports the items gathered so far and zero
                // cleared.
                if (IsCanceled)
                {
                    Result = GetSyncResultText(updated, 0, true);
                    return false;
                }

                // In one-to-many mode, a link that carries an element list counts every element in
                // it. Otherwise the single ExternalElement counts as one.
                if (IsOneToManySyncAllowed && linked.ExternalElements != null)
                {
                    updated.AddRange(linked.ExternalElements);
                    progress += linked.ExternalElements.Count;
                }
                else
                {
                    updated.Add(linked.ExternalElement);
                    progress += 1;
                }

                // Progress is reported before SyncItemData runs, so the percentage covers items
                // that have been started.
                ReportProgress(progress * 100 / countProgress);
                // The effective UpdateGaltenixItems value is passed, so a user without write
                // access never has it set to true here.
                SyncManager.SyncItemData(linked.GaltenixItem, linked.ExternalElement, linked.ExternalElements, UpdateGaltenixItems, false, false);
            }

            var unmatchedGaltenixParsed = 0;

            // The clearing pass runs only after all links are done and only when the effective
            // ClearOnlyInGaltenix is true. It clears every configured element on each unmatched
            // database item.
            if (ClearOnlyInGaltenix)
            {
                SetProgressText("Clearing {0}s".FormatWith(GaltenixElementName));
                foreach (var o in SyncMatchResult.AllOnlyGaltenix)
                {
                    if (IsCanceled)
                    {
                        Result = GetSyncResultText(updated, unmatchedGaltenixParsed, true);
                        return false;
                    }
                    progress += 1;
                    ReportProgress(progress * 100 / countProgress);
                    SyncManager.ClearValues(o, SyncManager.Configuration.Elements);
                    unmatchedGaltenixParsed += 1;
                }
            }

            Result = GetSyncResultText(updated, unmatchedGaltenixParsed, false);
            return true;
        }

        /// <summary>
        /// Fields are assigned directly instead of through their setters, so restoring state does
        /// not trigger a match for each value. Only the final call performs the match.
        /// </summary>
        private void InitSyncView()
        {
            var searchAttributes = DbItemBuilder.GetSearchAttributeDefinitions();

            // The list has an empty string ahead of the search attribute definitions.
            FilterAttributes = new CompositeCollection { string.Empty, new CollectionContainer { Collection = searchAttributes } };
            // The saved attribute is found by StringId. If nothing matches, the field stays null,
            // which turns database filtering off.
            selectedDbItemAttribute = searchAttributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(RegKeyDbItemFilterAttribute));
            GaltenixFilter = Registry.ReadString(RegKeyDbItemFilterValue);

            OnPropertyChanged("FilterAttributes");

            ExternalItemFilters = new ObservableCollection<ModelItemFilter>(GetAllExternalItemFilters());
            // The saved filter is matched against the invariant string form of its Index. If none
            // matches, the filter with the lowest Index is used.
            selectedModelItemFilter = ExternalItemFilters.FirstOrDefault(f => f.Index.ToString(System.Globalization.CultureInfo.InvariantCulture) == Registry.ReadString(RegKeyExternalItemFilter)) ?? ExternalItemFilters.MinItem(f => (int)f.Index);
            
            // UpdateGaltenixItems is set before ClearOnlyInGaltenix. The clear option is only
            // effective while updating is on.
            UpdateGaltenixItems = Registry.ReadBoolean(RegKeyUpdateGaltenixItems);
            ClearOnlyInGaltenix = Registry.ReadBoolean(RegKeyClearOnlyInGaltenix);

            // The flag is set just before the single initial match, so the match sees all restored
            // values.
            isInitialised = true;

            TriggerFiltersChanged();
        }

        private void TriggerFiltersChanged()
        {
            if (!isInitialised) { return; }
            SetProgressText(ProgressTextExtractDbItems);
            dbItemFilter = null;

            // Database filtering applies only when both an attribute and non-empty filter text are
            // present.
            if (selectedDbItemAttribute != null && !string.IsNullOrEmpty(GaltenixFilter))
            {
                var searchAttr = new DbFilterAttribute(selectedDbItemAttribute) { Operator = "ILIKE" }; // use pgsql like operator

                // Text containing '*' is treated as a pattern, with '*' mapped to '%'. Other text
                // is wrapped in '%' for a substring match, so "Room*1" becomes "Room%1" and
                // "Lobby" becomes "%Lobby%". Backslashes are doubled because backslash is the
                // default LIKE escape character in PostgreSQL.
                if (GaltenixFilter.Contains("*"))
                {
                    searchAttr.Value = GaltenixFilter.Trim().Replace("*", "%").Replace(@"\", @"\\");
                }
                else
                {
                    searchAttr.Value = "%" + GaltenixFilter.Trim().Replace(@"\", @"\\") + "%"; // full text search string
                }

                dbItemFilter = new DbFilter(searchAttr);
            }

            // Database items are loaded with every database attribute of the configuration, not
            // only the key.
            var dbItems = DbItemBuilder.GetItems(SelectedAttributeConfiguration.AllGaltenixAttributes, dbItemFilter);
            SetProgressText(ProgressTextExtractModelItems);

            // Model items are read for the chosen filter index, using the configuration's external
            // key definition.
            chosenExternalItems = modelAgent.GetModelItems(selectedModelItemFilter.Index, selectedAttributeConfiguration.ExternalAttributeKeyDefinition);
            SyncMatchResult = SyncManager.SyncMatch(dbItems, chosenExternalItems.Where(e => e.IsEditable), IsOneToManySyncAllowed); // match the matchable from both sides
            // The two counts can differ. LinkedCount counts external elements, while Linked.Count
            // counts link entries, and a one-to-many link adds several to the first.
            LinkedExternalItemsCount = SyncMatchResult.LinkedCount;
            LinkedGaltenixItemsCount = SyncMatchResult.Linked.Count;
            // The abstract labels and visibilities are re-read here so that the view picks up
            // values that may depend on the new match.
            OnPropertyChanged("LabelGaltenixWarningMessage");
            OnPropertyChanged("LabelExternalWarningMessage");
            OnPropertyChanged("VisibilityGaltenixWarning");
            OnPropertyChanged("VisibilityExternalWarning");
            OnPropertyChanged("LinkedExternalItemsCount");
            OnPropertyChanged("LinkedGaltenixItemsCount");
            OnPropertyChanged("UnmatchedInGaltenixCount");
        }

        private void DoShowFilterResultWindow(object param)
        {
            // The dialog receives the current manager, the full model item set and the current
            // database filter, so it reflects the latest match inputs.
            var filterResultViewModel = new SyncFilterResultViewModelBase<SyncMatchResultBase<TLinkedItem, TModelItem>, TLinkedItem, TModelItem, TDbItem>(SyncManager, chosenExternalItems, DbItemBuilder, DefaultDbItemAttributes, DefaultExternalItemAttributes, attributeManager, FilterLayoutName, dbItemFilter, IsOneToManySyncAllowed);
            DialogServiceBase.CommonDialogService.ShowDialog<SyncFilterResultWindow>(this, filterResultViewModel);
        }

        private bool CanExecuteSynchronize(object param)
        {
            // The only condition is IsRunning, so RaiseCanExecuteChanged must follow any change to
            // it.
            return !IsRunning;
        }

        private void ExecuteSynchronize(object param)
        {
            // A confirmation is needed only when clearing is in effect and at least one database
            // item is unmatched.
            if (ClearOnlyInGaltenix && SyncMatchResult.AllOnlyGaltenix.Any())
            {
                var paramsStringBuilder = new StringBuilder();
                var paramsDelimiter = string.Empty;
                var attrConfigKeyAttributeDef = SelectedAttributeConfiguration.KeyAttributeDefinition;

                // The key attribute is listed only when its external side is read-only and its
                // database side is writable.
                if (attrConfigKeyAttributeDef.ExternalAttributeDefinition != null && attrConfigKeyAttributeDef.ExternalAttributeDefinition.IsReadOnly && !attrConfigKeyAttributeDef.GaltenixAttributeDefinition.IsReadOnly)
                {
                    paramsStringBuilder.Append(paramsDelimiter).AppendLine("\t").Append(attrConfigKeyAttributeDef.GaltenixAttributeLabel);
                    paramsDelimiter = ",";
                }

                // Every element that syncs only from external to the database is listed too, since
                // those values are the ones that would be emptied.
                foreach (var p in SelectedAttributeConfiguration.Elements.Where(e => e.Direction == AttributeConfigurationElementDirection.OnlyExternalToGaltenix))
                {
                    paramsStringBuilder.Append(paramsDelimiter).AppendLine("\t").Append(p.GaltenixAttributeLabel);
                    paramsDelimiter = ",";
                }

                // If nothing was listed, no prompt is shown and synchronisation goes ahead.
                if (paramsStringBuilder.Length > 0)
                {
                    var warning = "This will empty/clear the following values for {0} rooms in galteNix:\n".FormatWith(UnmatchedInGaltenixCount)
                        .ConcatWith(paramsStringBuilder.ToString()).ConcatWith(".")
                        .ConcatWith("\n\nProceed anyway?");
                    var msgResult = MessageBox.Show(warning, "Clearing rooms in galteNix", MessageBoxButton.YesNo);

                    // Any answer other than Yes returns before IsRunning is set and before options
                    // are saved.
                    if (msgResult != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }

            // IsRunning is set, the command is re-queried and events are pumped before the
            // synchronisation loop starts.
            IsRunning = true;
            SynchronizeCommand.RaiseCanExecuteChanged();
            OnPropertyChanged("IsRunning");
            WpfUtil.DoEvents();
            // Options are saved and the window closes whether DoSynchronize finished or was
            // cancelled.
            DoSynchronize();
            SaveOptions();
            Close();
        }

        private void CancelSynchronize(object param)
        {
            // Options are saved before IsCanceled is set, so the current choices are stored even
            // though nothing is synced.
            SaveOptions();
            IsCanceled = true;
            Close();
        }

        private void SaveOptions()
        {
            // The effective getters are written, so a clear choice hidden by
            // CanClearOnlyInGaltenix is stored as false. A null attribute is stored as an empty
            // string.
            Registry.WriteString(RegKeyExternalItemFilter, selectedModelItemFilter.Index.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Registry.WriteString(RegKeyDbItemFilterValue, GaltenixFilter);
            Registry.WriteString(RegKeyDbItemFilterAttribute, selectedDbItemAttribute == null ? string.Empty : selectedDbItemAttribute.StringId);
            Registry.WriteBoolean(RegKeyUpdateGaltenixItems, UpdateGaltenixItems);
            Registry.WriteBoolean(RegKeyClearOnlyInGaltenix, ClearOnlyInGaltenix);
        }

        private void SelectAttributeConfiguration(object obj)
        {
            var possibleConfigurations = ConfigurationBuilder.AllValidConfigurations(attributeManager);
            var attributeSelector = new AttributeConfigurationEditViewModel(possibleConfigurations, string.Empty, ConfigurationBuilder, attributeManager, DbItemBuilder, ConfigEditorTitle, false, ExternalToolName, IsWriteToGaltenixExpected);

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, attributeSelector);
            // Whatever configuration the editor ends with is assigned, which rebuilds the sync
            // manager and reruns the match. The notification is raised here because the setter
            // does not raise one.
            SelectedAttributeConfiguration = attributeSelector.SelectedAttributeConfiguration;
            OnPropertyChanged("SelectedAttributeConfiguration");
        }
    }
}
