/*
 * Adapts the shared occurrence synchronization view model to ArchiCAD. It supplies the zone
 * reader, the reader for objects in zones, the stored occurrence reader, the article cache, the
 * sync method and the transaction wrapper, and the base class calls these while it matches and
 * syncs. Most providers are built fresh from the current Options on each property access, so a
 * changed configuration takes effect at the next use. Options, the filter result command and the
 * zone filter list are created once and cached in fields. Writes go through ExecuteInTransaction,
 * which pairs a database transaction with a transaction on the callback handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using ModelItemFilter = Torvoza.Galtenix.ArchiCAD.Classes.ModelItemFilter;
using Action = System.Action;
using Occurrence = Domain.Occurrence;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Integration.Concepts;
using Torvoza.Galtenix.View;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Infrastructure.ORM.Attribute;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    public class SyncOccurrencesViewModel : SyncOccurrencesViewModelBase<ACObjectItem, ACObjectItem, AcZoneItem>
    {
        /// <summary>
        /// Model-side add and delete for the sync method; as written, neither method touches the
        /// ArchiCAD model.
        /// </summary>
        public class ArchiCADInstancesMethodsProvider : IModelInstancesMethodsProvider<ACObjectItem, ACObjectItem, AcZoneItem>, IDeleteModelInstancesHelper<ACObjectItem>
        {
            public bool DeleteExternalInstance(ACObjectItem instanceToBeDeleted)
            {
                // Returning false reports the instance as not deleted.
                return false;
            }

            public bool AddExternalInstance(AcZoneItem room, ACObjectItem article, int count, out IEnumerable<ACObjectItem> addedInstances, out string errorDescription)
            {
                // Reports success but hands back an empty sequence and an empty error text, so the
                // caller receives no new instances to link.
                addedInstances = Enumerable.Empty<ACObjectItem>();
                errorDescription = String.Empty;
                return true;
            }
        }
        
        readonly PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory;
        readonly ACCallbackHandler callbackHandler;
        readonly AcExternalArticleAttributeManager articleAttributeManager;
        readonly AcExternalInstanceAttributeManager instanceAttributeManager;
        /// <summary>
        /// Takes the instance configuration and a LoadOccurrencesFilter; OccurrencesReader calls it
        /// on each read with the filter built from the hide options.
        /// </summary>
        readonly Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider;
        readonly Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel;
        /// <summary>
        /// The bool argument is the UpdateGaltenix setting, supplied when SyncMethod builds a new
        /// method object.
        /// </summary>
        readonly Func<IAttributeConfiguration, bool, IAddonOccurrenceSyncer<ACObjectItem>> getOccurrenceSyncer;
        readonly IColumnBuilder<Occurrence> occurrenceColumnBuilder, linkedItemsColumnBuilder;
        readonly IColumnBuilder externalColumnBuilder;
        readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;
        /// <summary>
        /// Passed on to MatchedArticlesCache in GetArticlesCache.
        /// </summary>
        readonly Func<IAttributeConfigurationExtended, ICanMatchOccurrences<ACObjectItem>> getOccurrenceMatcher;

        /// <summary>
        /// Backing field for Options; it is created on first access and then reused.
        /// </summary>
        SyncOccurencesOptionsViewModel optionsWindow;
        DelegateCommand showFilterResultWindowCommand;

        /// <summary>
        /// The three attribute managers and the two occurrence storage factories go to the base
        /// class. The room manager is kept only there, and Options casts RoomAttributeManager back
        /// to the ArchiCAD type.
        /// </summary>
        public SyncOccurrencesViewModel(AcExternalRoomAttributeManager roomAttributeManager, AcExternalArticleAttributeManager articleAttributeManager,
            AcExternalInstanceAttributeManager instanceAttributeManager, ACCallbackHandler callbackHandler, PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory,
            Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel, Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider, 
            Func<IAttributeConfiguration, bool, IAddonOccurrenceSyncer<ACObjectItem>> getOccurrenceSyncer, IColumnBuilder<Occurrence> occurrenceColumnBuilder, IColumnBuilder<Occurrence> linkedItemsColumnBuilder, IColumnBuilder externalColumnBuilder, Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory, Func<IAttributeConfigurationExtended, ICanMatchOccurrences<ACObjectItem>> getOccurrenceMatcher)
                : base(instanceAttributeManager, articleAttributeManager, roomAttributeManager, getOccurrenceServiceProvider, getOccurrenceServiceProviderInModel)
        {
            this.callbackHandler = callbackHandler;
            this.plannedArticleStorageProxyFactory = plannedArticleStorageProxyFactory;
            this.getOccurrenceServiceProviderInModel = getOccurrenceServiceProviderInModel;
            this.getOccurrenceServiceProvider = getOccurrenceServiceProvider;
            this.getOccurrenceSyncer = getOccurrenceSyncer;
            this.occurrenceColumnBuilder = occurrenceColumnBuilder;
            this.linkedItemsColumnBuilder = linkedItemsColumnBuilder;
            this.externalColumnBuilder = externalColumnBuilder;
            this.configEditorViewModelFactory = configEditorViewModelFactory;
            this.getOccurrenceMatcher = getOccurrenceMatcher;

            this.articleAttributeManager = articleAttributeManager;
            this.instanceAttributeManager = instanceAttributeManager;
        }

        /// <summary>
        /// The command is created once. It can run only after MatchResult is set, that is, once a
        /// match has been computed.
        /// </summary>
        public override DelegateCommand ShowFilterResultWindowCommand
        {
            get
            {
                return showFilterResultWindowCommand ?? (showFilterResultWindowCommand = new DelegateCommand(o =>
                {

                    // Keys are external attribute string ids that the preview needs for zones. Any
                    // key missing from the selected room configuration is added below.
                    var dRoomFilter = new Dictionary<string, string> { { "ROOM_NUMBER", "Zone No." }, { "ROOM_NAME", "Zone Name" } };
                    var roomAttributes = Options.SelectedRoomConfig.Elements.Where(e => e.ExternalAttributeDefinition != null).Select(e => e.ExternalAttributeDefinition).ToList();

                    dRoomFilter.Keys.Where(dKey => !roomAttributes.Any(a => dKey.Equals(a.StringId))).ForEach(dKey =>
                    {
                        // Single throws unless the room attribute manager knows exactly one
                        // definition with this id. For example, if the configuration already has
                        // ROOM_NUMBER but not ROOM_NAME, only ROOM_NAME is appended.
                        roomAttributes.Add(RoomAttributeManager.GetAllExternalAttributeDefinitions().Single(a => dKey.Equals(a.StringId)));
                    });

                    // Same pattern for articles with one required key; it is appended only when
                    // the article configuration lacks it.
                    var dArticleFilter = new Dictionary<string, string> { { "__LIBPART_NAME__", string.Empty } };
                    var articleAttributes = Options.SelectedArticleConfig.Elements.Where(e => e.ExternalAttributeDefinition != null).Select(e => e.ExternalAttributeDefinition).ToList();

                    dArticleFilter.Keys.Where(dKey => !articleAttributes.Any(a => dKey.Equals(a.StringId))).ForEach(dKey =>
                    {
                        articleAttributes.Add(ArticleAttributeManager.GetAllExternalAttributeDefinitions().Single(a => dKey.Equals(a.StringId)));
                    });

                    // The occurrence filter key is passed straight to the preview; no attribute
                    // lookup is done for it.
                    var dOccurrenceFilter = new Dictionary<string, string> { { "__OBJECT_INFO__", string.Empty } };

                    // The preview gets the identity instance mapping, the current MatchResult,
                    // both attribute lists, the three filter dictionaries, the column builders and
                    // the host label.
                    var filterResultWindowContext = new OccurrencesSyncFilterResultViewModel<ACObjectItem, ACObjectItem, AcZoneItem>(GetExternalInstanceType, MatchResult, InstanceAttributeManager, 
                        articleAttributes, roomAttributes, dRoomFilter, dArticleFilter, dOccurrenceFilter, occurrenceColumnBuilder, linkedItemsColumnBuilder, externalColumnBuilder, "ArchiCAD");

                    // Opens the preview as a dialog owned by this view model.
                    DialogServiceBase.CommonDialogService.ShowDialog<SyncMatchPreviewWindow>(this, filterResultWindowContext);
                }, o => MatchResult != null));
            }
        }

        public override OptionsViewModelBase Options
        {
            get
            {
                // The callback leaves options mode and then uses the ChangedOptions flags to
                // decide how much to redo.
                return optionsWindow ?? (optionsWindow = new SyncOccurencesOptionsViewModel(
                                                   (AcExternalRoomAttributeManager)RoomAttributeManager,
                                                   articleAttributeManager,
                                                   instanceAttributeManager,
                                                   o =>
                                                    {
                                                        InOptionsMode = false;

                                                        // Any of these changes alters what is matched
                                                        // against what, so the whole match has to be
                                                        // recomputed.
                                                        // (The options record their changes as OptionMask
                                                        // flags: the configurations and the occurrence
                                                        // filters, as the Revit twin refreshes on.)
                                                        if ((Options.ChangedOptions &
                                                                (OptionMask.InstanceConfig |
                                                                OptionMask.ArticleConfig |
                                                                OptionMask.RoomConfig |
                                                                OptionMask.HideSubFFE |
                                                                OptionMask.HideNotToBeModeled)) != 0)
                                                        {
                                                            // Example: if ChangedOptions holds RoomConfig and
                                                            // SyncNotLinked, the first test is nonzero, so only
                                                            // RefreshMatch runs and the else branch is skipped.
                                                            RefreshMatch();
                                                        }
                                                        else
                                                        {
                                                            // The general settings are checked only when none of the
                                                            // flags above is set, because a full refresh already
                                                            // redraws the dialog.
                                                            if ((Options.ChangedOptions & (OptionMask.SyncNotLinked | OptionMask.SyncRandomly)) != 0)
                                                            {
                                                                RefreshDialogOnly(); //The sync settings do not affect the Match.
                                                            }
                                                        }
                                                    },
                                                    configEditorViewModelFactory, this));
            }
        }

        /// <summary>
        /// Updating quantities in the model is not offered for ArchiCAD.
        /// </summary>
        public override bool EnableUpdateQuantityModelCheckbox { get { return false; } }

        protected override IModelItemsProvider<ACObjectItem> ModelArticlesProvider
        {
            get { return null; }
        }

        protected override IRoomsCacheBuilder<ACObjectItem, AcZoneItem> RoomsCacheBuilder
        {
            // A new builder is returned on every access; no cache state is kept between refreshes.
            get { return new RoomsCacheBuilder(); }
        }

        protected override IModelItemsProvider<AcZoneItem> ModelRoomsProvider
        {
            // The selected zone filter's Index is cast to GetZoneOption. This holds because
            // RoomModelFilters builds each filter from a GetZoneOption value. Zones are identified
            // by the room configuration's external key attribute.
            get { return new ModelRoomsProvider(callbackHandler, (GetZoneOption)SelectedRoomExternalFilter.Index,  Options.SelectedRoomConfig.ExternalAttributeKeyDefinition); }
        }

        protected override IStorageAnyOccurrence OccurrencesReader
        {
            get
            {
                // Each hide option contributes one flag. Example: HideNotToBeModeled true and
                // HideSubFFE false gives TBMRemoved | None, which is TBMRemoved; with both true,
                // both bits are set.
                var filter = (LoadOccurrencesFilter)((Options.HideNotToBeModeled ? LoadOccurrencesFilter.TBMRemoved : LoadOccurrencesFilter.None)
                                                          | (Options.HideSubFFE ? LoadOccurrencesFilter.SubFFERemoved : LoadOccurrencesFilter.None));
                return getOccurrenceServiceProvider(Options.SelectedInstanceConfig, filter);
            }
        }

        protected override IDependentModelItemsProvider<ACObjectItem, AcZoneItem> InstancesReader
        {
            // Reads the objects per zone through the callback handler, keyed by the instance
            // configuration's external key attribute.
            get { return new InstancesInRoomProvider(callbackHandler, Options.SelectedInstanceConfig.ExternalAttributeKeyDefinition); }
        }

        protected override Registry.IKey RegKeyRoomDbFilterAttribute
        {
            // Every registry key here gets the "archicad-addon-" prefix, which keeps these stored
            // settings apart from unprefixed uses of the same base keys.
            get { return Registry.Key.GaltenixRoomFilterField.WithPrefix("archicad-addon-"); }
        }

        protected override Registry.IKey RegKeyRoomDbFilterText
        {
            get { return Registry.Key.GaltenixRoomFilter.WithPrefix("archicad-addon-"); }
        }

        protected override Registry.IKey RegKeyArticleDbFilterAttribute
        {
            get { return Registry.Key.GaltenixArticleFilterField.WithPrefix("archicad-addon-"); }
        }

        protected override Registry.IKey RegKeyArticleDbFilterText
        {
            get { return Registry.Key.GaltenixArticleFilter.WithPrefix("archicad-addon-"); }
        }

        protected override Registry.IKey RegKeyUpdateQuantityModel
        {
            // The quantity and split keys also get an "-occurrences" suffix, on top of the prefix.
            get { return Registry.Key.UpdateModel.WithPrefix("archicad-addon-").WithSuffix("-occurrences"); }
        }

        protected override Registry.IKey RegKeyUpdateGaltenix
        {
            get { return Registry.Key.UpdateOccurrenceData.WithPrefix("archicad-addon-"); }
        }

        protected override Registry.IKey RegKeyUpdateQuantityGaltenix
        {
            get { return Registry.Key.CreateExtraItemsInDatabase.WithPrefix("archicad-addon-").WithSuffix("-occurrences"); }
        }

        protected override Registry.IKey RegKeySplitOccurrences
        {
            get { return Registry.Key.Split.WithPrefix("archicad-addon-").WithSuffix("-occurrences"); }
        }

        protected override Registry.IKey RegKeySplitOccurrencesCompletely
        {
            get { return Registry.Key.SplitCompletely.WithPrefix("archicad-addon-").WithSuffix("-occurrences"); }
        }

        /// <summary>
        /// Cached once. It holds the three zone scopes that map to GetZoneOption values.
        /// </summary>
        IEnumerable<IModelItemFilter> roomModelFilters;
        protected override IEnumerable<IModelItemFilter> RoomModelFilters
        {
            get
            {
                return roomModelFilters ?? (roomModelFilters = new IModelItemFilter[]
                                    {
                                        new ModelItemFilter(GetZoneOption.AllInProject, "All zones in the model"),
                                        new ModelItemFilter(GetZoneOption.CurrentFloor, "Zones on current floor"),
                                        new ModelItemFilter(GetZoneOption.Selected, "Selected zones")
                                    });
            }
        }

        protected override IModelItemFilter DefaultRoomModelFilter
        {
            // The default scope is the selected zones; Single finds it by its Index and would
            // throw if the list held none or more than one.
            get { return RoomModelFilters.Single(f => f.Index.Equals(GetZoneOption.Selected)); }
        }

        protected override Func<ACObjectItem, ACObjectItem> GetExternalInstanceType
        {
            // An ArchiCAD object serves as both the instance and its external type, so the mapping
            // returns its input.
            get { return instance => instance; }
        }

        protected override SyncInstancesMethod<ACObjectItem, ACObjectItem, AcZoneItem> SyncMethod
        {
            get
            {
                // A new method object is built on each access, so it picks up the current instance
                // configuration and the UpdateGaltenix setting.
                return new SyncInstancesMethod<ACObjectItem, ACObjectItem, AcZoneItem>(
                        new ArchiCADInstancesMethodsProvider(), 
                        getOccurrenceSyncer(this.Options.SelectedInstanceConfig, UpdateGaltenix),
                        getOccurrenceServiceProviderInModel(this.Options.SelectedInstanceConfig));
            }
        }

        /// <summary>
        /// Order is: begin the database transaction, begin the callback handler transaction, run
        /// the body, end the handler transaction, then commit. The return value is the result of
        /// Commit, or false if either begin step fails.
        /// </summary>
        protected override bool ExecuteInTransaction(string transactionName, Action body)
        {
            try 
            {
                if (ProjectBase.CurrentInstance.Connection.BeginTransaction() == null)
                {
                    // No database transaction was started, so nothing is rolled back and the
                    // handler is never called.
                    return false;
                }

                try 
                {
                    if (!callbackHandler.BeginTransaction(transactionName))
                    {
                        // Rolls back the database transaction and returns false whatever Rollback
                        // reports. The finally block still calls EndTransaction on the handler.
                        return ProjectBase.CurrentInstance.Connection.Rollback() ? false : false;
                    }

                    body();
                }
                finally 
                {
                    // Runs whether the body completes, throws, or the handler refused to begin.
                    callbackHandler.EndTransaction();
                }

                // Commit happens only after the handler transaction has ended. If Commit throws,
                // the catch below rolls back.
                return ProjectBase.CurrentInstance.Connection.Commit();
            }
            catch (Exception)
            {
                // Any exception from the handler, the body or Commit rolls back the database
                // transaction. The bare throw then rethrows it with its original stack.
                ProjectBase.CurrentInstance.Connection.Rollback();
                throw;
            }            
        }

        /// <summary>
        /// The article's basic search attributes, as the zone sync offers the room's.
        /// </summary>
        protected override IEnumerable<DbAttributeDefinition> GetSearcheableAttributes()
        {
            // Builds the columns from the Article property mapper and keeps only the basic search
            // attribute definitions, materialized into a list.
            return new Infrastructure.ORM.Property.ItemPropertyMapperSearchColumnBuilder(LegacyItemPropertyMapperFactory.Create<Article>())
                .GetBasicSearchAttributeDefinition().ToList();
        }

        protected override MatchedArticlesCache<ACObjectItem, ACObjectItem> GetArticlesCache()
        {
            // Loads the planned articles keyed by the article configuration's Galtenix key
            // attribute, with no extra attributes, limited to the selected responsibilities and
            // filtered by ArticleDbFilter.
            var galtenixArticles = plannedArticleStorageProxyFactory.Create(Options.SelectedArticleConfig.GaltenixAttributeKeyDefinition, Enumerable.Empty<AttributeDefinition>(), Options.ArticleResponsibilities).LoadBy(ArticleDbFilter);
            // Pairs the article configuration with the loaded articles and the matcher factory,
            // which is used to match occurrences against ArchiCAD objects.
            return new MatchedArticlesCache(Options.SelectedArticleConfig, galtenixArticles, getOccurrenceMatcher);
        }
    }
}
