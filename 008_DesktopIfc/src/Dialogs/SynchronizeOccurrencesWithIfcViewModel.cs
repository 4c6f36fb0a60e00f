/*
 * Synchronizes occurrence attribute data between the database and the connected IFC model, for a
 * scope taken from the current selection. The constructor gets the occurrence handler of the
 * current data source and builds a SyncManager over its attribute configuration. It also offers
 * filter options based on what is selected in the shared Mediator scope, and restores the two
 * direction checkboxes from user preferences. Execute loads occurrences for the chosen filter,
 * matches them against the model and syncs each linked pair while stepping progress. It then saves
 * the checkbox values per project and closes the dialog with a true result.
 */
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Integration.Ifc.Model;
using System;
using Domain;
using Infrastructure.ORM;
using Integration.Desktop;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Infrastructure.ORM.Attribute;
using Infrastructure.Preferences;
using Integration.Concepts.Syncing;
using Integration.Concepts;
using Infrastructure.Data;
using GaltenixException = Frontend.Infrastructure.GaltenixException;

namespace Desktop.Ifc.Dialogs
{
    public class SynchronizeOccurrencesWithIfcViewModel : SynchronizeWithIfcViewModel
    {
        /// <summary>
        /// These are the preference keys for the two direction checkboxes. They are read in the
        /// constructor, with true as the default, and saved per project at the end of Execute.
        /// </summary>
        private const string UpdateModelKey = "ifc-occsync-update-model";
        private const string UpdateDbKey = "ifc-occsync-update-db";

        private readonly IExternalObjectHandler<Domain.Occurrence, IExternalOccurrence> ifcHandler;
        private readonly Integration.Desktop.SyncManager<IExternalOccurrence, Domain.Occurrence> syncManager;
        private readonly IDbItemBuilder<Domain.Occurrence> reader;
        /// <summary>
        /// Database attributes of the handler's configuration, used whenever occurrences are loaded
        /// or reloaded.
        /// </summary>
        private readonly ReadOnlyList<DbAttributeDefinition> attributes;
        private readonly IUserPreferenceService preference;
        private readonly IUserPermission userPermission;
        private readonly Mediator scope;
        private readonly IMessageBoxService messageBoxService;

        public SynchronizeOccurrencesWithIfcViewModel(Mediator scope, IMessageBoxService messageBoxService, IExternalDataSourceRegistry externalDataSourceProvider,
            IDbItemBuilder<Domain.Occurrence> reader, IUserPreferenceService preference, IUserPermission userPermission, ISqlExecuter executer)
            : base(new SynchronizeWithIfcView())
        {
            var current = externalDataSourceProvider.GetCurrent();
            ifcHandler = current.GetObjectHandler<Domain.Occurrence, IExternalOccurrence>();

            this.scope = scope;
            this.messageBoxService = messageBoxService;
            this.reader = reader;
            this.preference = preference;
            this.userPermission = userPermission;

            var configuration = ifcHandler.AttributeConfiguration;

            ConfigName = Languages.Language.GetLang("LANG_USING_CONFIGURATION") + " " + configuration.Name;

            attributes = configuration.AllGaltenixDbAttributes.OfType<DbAttributeDefinition>().AsReadOnly();
            syncManager = new Integration.Desktop.SyncManager<IExternalOccurrence, Domain.Occurrence>(configuration, userPermission, executer, messageBoxService, current.Name);
            // The filter list is fixed here from the selection at construction, but GetOccurrences
            // reads the selection again when Execute runs.
            SetupOptions();

            // A saved true counts only when the user has the right. Without it the flag is false
            // whatever was stored.
            UpdateGaltenix = CanUpdateGaltenix && preference.GetPreferenceBool(UpdateDbKey, true);
            UpdateModel = CanUpdateModel && preference.GetPreferenceBool(UpdateModelKey, true);
        }

        /// <summary>
        /// Limited equipment rights are enough to allow updating the database from the model.
        /// </summary>
        public bool CanUpdateGaltenix => userPermission.EquipmentRights.HasLimitedPermission();
        public bool CanUpdateModel => true;
        public FilterOption SelectedFilter { get; set; }
        public List<FilterOption> Filters { get; set; }
        public List<int> SelectedRoomIds { get; set; }
        public int SelectedRoomLevelId { get; set; }
        public SyncMatchResult<IExternalOccurrence, Domain.Occurrence> Match { get; set; }

        protected override void Execute()
        {
            var occurrences = GetOccurrences();
            Match = ifcHandler.GetMatchResult(occurrences);

            // Progress counts only linked pairs; occurrences found on just one side are not synced
            // here.
            StartProgress(Match.Linked.Count);
            try
            {
                foreach (var match in Match.Linked)
                {
                    Step();
                    // Passes UpdateGaltenix as the direction and sets no attribute subset, so the
                    // handler configuration decides which attributes sync.
                    syncManager.SyncItemData(match.GaltenixItem, null, match.ExternalElements, UpdateGaltenix, false, false, null, null);
                }
            }
            catch (GaltenixException e)
            {
                // A GaltenixException ends the loop at the failing pair and the rest are skipped.
                // The preferences are still saved and the dialog still closes with a true result.
                // Any other exception propagates and skips both.
                messageBoxService.Error(e.Message);
            }

            preference.SetUserProjectPreferenceValue(UpdateModelKey, UpdateModel);
            preference.SetUserProjectPreferenceValue(UpdateDbKey, UpdateGaltenix);
            
            DialogResult = true;
            Close();
        }

        private IEnumerable<Domain.Occurrence> GetOccurrences()
        {
            // With nothing selected, SetupOptions leaves the filter null, so Execute matches an
            // empty set and syncs nothing.
            if (SelectedFilter == null)
            {
                return Enumerable.Empty<Domain.Occurrence>();
            }
            switch (SelectedFilter.SyncType)
            {
                case FilterType.SelectedOccurrences:
                    // Selected occurrences are reloaded so that they carry the configured
                    // attributes.
                    var selectedOccurrences = scope.For<Domain.Occurrence>().Selection.Get();
                    return reader.Reload(selectedOccurrences, attributes);
                case FilterType.SelectedSystems:
                    var systems = scope.For<Domain.System>().Selection.Get();
                    return reader.GetItems(attributes, SystemOccurrencesFilters.OccurrencesInSystems(systems));
                case FilterType.SelectedSystemComponents:
                    // Only system components are kept; plain occurrences selected alongside them
                    // are dropped.
                    var occurrences = scope.For<Domain.Occurrence>().Selection.Get().
                        Where(c => c.IsSystemComponent);
                    return reader.GetItems(attributes, SystemOccurrencesFilters.OccurrencesForSystemComponent(occurrences));
                case FilterType.SelectedArticles:
                    var articles = scope.For<Domain.Article>().Selection.Get();
                    return reader.GetItems(attributes, OccurrenceFilters.GetForArticles(articles));
                default:
                    // A filter type with no case here yields an empty list.
                    return new List<Domain.Occurrence>();
            }
        }

        private void SetupOptions()
        {
            Filters = new List<FilterOption>();
            // Options are added in a fixed order of articles, systems, then occurrences, and
            // LastOrDefault below picks the last one added. For example, with articles and systems
            // both selected, the default is selected systems.
            if (scope.For<Domain.Article>().Selection.Get().Any())
            {
                Filters.Add(new FilterOption(FilterType.SelectedArticles));
            }

            if (scope.For<Domain.System>().Selection.Get().Any())
            {
                Filters.Add(new FilterOption(FilterType.SelectedSystems));
            }
            if (scope.For<Domain.Occurrence>().Selection.Get().Any())
            {
                // If any selected occurrence is a system component, only the system-component
                // option is offered. The plain-occurrence option appears only when none of them
                // is.
                if (scope.For<Domain.Occurrence>().Selection.Get().Any(o => o.IsSystemComponent))
                {
                    Filters.Add(new FilterOption(FilterType.SelectedSystemComponents));
                }
                else
                {
                    Filters.Add(new FilterOption(FilterType.SelectedOccurrences));
                }
            }

            SelectedFilter = Filters.LastOrDefault();
        }

        public enum FilterType
        {
            SelectedOccurrences,
            SelectedSystemComponents,
            SelectedArticles,
            SelectedSystems
        }

        /// <summary>
        /// ToString returns the localized label, which list controls display for an item when they
        /// have no template.
        /// </summary>
        public class FilterOption
        {
            public FilterOption(FilterType syncType)
            {
                SyncType = syncType;
            }
            public FilterType SyncType { get; set; }
            public override string ToString()
            {
                // Falls back to an empty string if the label lookup gives null.
                return GetSyncTypeName() ?? "";
            }

            private string GetSyncTypeName()
            {
                switch (SyncType)
                {
                    case FilterType.SelectedArticles:
                        return Languages.Language.GetLang("LANG_SELECTED_ITEMS");
                    case FilterType.SelectedSystems:
                        return Languages.Language.GetLang("LANG_SELECTED_SYSTEMS");
                    case FilterType.SelectedSystemComponents:
                        return Languages.Language.GetLang("LANG_SELECTED_SYSTEM_COMPONENTS");
                    case FilterType.SelectedOccurrences:
                        return Languages.Language.GetLang("LANG_SELECTED_OCCURRENCES");
                }
                return string.Empty;
            }
        }
    }
}
