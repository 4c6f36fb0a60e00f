/*
 * Adapts the generic occurrence-sync view model to Revit by supplying the providers, cache
 * builders, sync manager, sync method, registry keys and transaction runner it needs, all bound to
 * the command data and the current selection. The options view model, the filter-preview command
 * and the room filter list are created once and cached. The providers, the sync manager and the
 * sync method are built anew on every access, so each time they read the current options. Closing
 * the options view decides between recomputing the match and only refreshing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

using Torvoza.MVVM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	public class SyncOccurrenceViewModel : 
		SyncOccurrencesViewModelBase<RevitInstance, RevitArticle, RevitSpatialElement>
	{
		#region Fields
		private readonly IRevitCommandData data;
		private readonly Selection selection;
		private OptionsViewModelBase optionsViewModel;
		private DelegateCommand showFilterResultWindowCommand;
		private IEnumerable<SyncViewModel.RevitObjectFilter> roomModelFilters;
		#endregion Fields

		#region Constructors
		public SyncOccurrenceViewModel(IExternalAttributeManager instanceAttributeManager, IExternalAttributeManager articleAttributeManager, IExternalAttributeManager roomAttributeManager, IRevitCommandData data, Selection selection)
			: base(instanceAttributeManager, articleAttributeManager, roomAttributeManager)
		{
			this.data = data;
			this.selection = selection;
		}
		#endregion Constructors

		#region Public properties
		#region Commands

		public override DelegateCommand ShowFilterResultWindowCommand
		{
			get
			{
				// Built once, and it can run only after a match result exists. Before showing the
				// preview, it takes the attribute definitions from the selected room and article
				// configurations and appends any of the required ones listed below that are
				// missing. This way the preview has room number, room name and the family-and-type
				// name even when the configuration leaves them out.
				return showFilterResultWindowCommand ??
					(showFilterResultWindowCommand = new DelegateCommand(o =>
			{
				Dictionary<string, string> d = new Dictionary<string, string>()
				{
					{ "BuiltInParameter.ROOM_NUMBER", "Room Number" },
					{ "BuiltInParameter.ROOM_NAME", "Room Name" }
				};
				List<IExternalAttributeDefinition> roomAttributes = Options.SelectedRoomConfig.Elements
					.Where(e => e.ExternalAttributeDefinition != null)
					.Select<AttributeConfigurationElement, IExternalAttributeDefinition>(e => e.ExternalAttributeDefinition)
					.ToList();
				// Single throws if the attribute manager does not hold exactly one definition with
				// the missing id.
				d.Keys.Where(dKey => !roomAttributes.Any(a => dKey.Equals(a.StringId)))
					.ForEach(dKey => roomAttributes.Add(RoomAttributeManager.GetAllExternalAttributeDefinitions().Single(a => dKey.Equals(a.StringId))));

				Dictionary<string, string> fDic = new Dictionary<string, string>()
				{
					{ "REVIT_FAMILYSYMBOL_FAMILYSYMBOL_AND_TYPE_NAME2", string.Empty },
				};
				List<IExternalAttributeDefinition> articleAttributes = Options.SelectedArticleConfig.Elements
					.Where(e => e.ExternalAttributeDefinition != null)
					.Select<AttributeConfigurationElement, IExternalAttributeDefinition>(e => e.ExternalAttributeDefinition)
					.ToList();
				fDic.Keys.Where(dKey => !articleAttributes.Any(a => dKey.Equals(a.StringId)))
					.ForEach(dKey => articleAttributes.Add(ArticleAttributeManager.GetAllExternalAttributeDefinitions().Single(a => dKey.Equals(a.StringId))));

				// Unlike the room and article dictionaries, this one is not checked against a
				// configured attribute list here and is passed straight to the preview.
				Dictionary<string, string> instDic = new Dictionary<string, string>()
				{
					{ "BuiltInParameter.ALL_MODEL_MARK", string.Empty },
				};

				var result = new OccurrencesSyncFilterResultViewModel<RevitInstance, RevitArticle, RevitSpatialElement>(
					GetExternalInstanceType, MatchResult, InstanceAttributeManager,
					articleAttributes, roomAttributes, d, fDic, instDic,
					"Revit");

				DialogServiceBase.CommonDialogService.ShowDialog<SyncMatchPreviewWindow>(this, result);
			},
			o => MatchResult != null));

			}
		}

		#endregion Commands

		#region Properties

		public override OptionsViewModelBase Options 
		{
			get
			{
				// Built once; its callback leaves options mode and then checks which option groups
				// changed.
				return optionsViewModel ??
					(optionsViewModel = new SyncOccurrenceOptionsViewModel(o =>
					{
						InOptionsMode = false;

						// Changes that affect matching take priority. If RoomAttributes and
						// ColumnHeaders both changed, only RefreshMatch runs. If only
						// ColumnHeaders or GeneralSettings changed, just the dialog is refreshed.
						// If neither group changed, nothing runs.
						if ((Options.ChangedOptions & (OccurrencesSyncTypeFilter.ArticleAttributes |
							OccurrencesSyncTypeFilter.RoomAttributes | OccurrencesSyncTypeFilter.RoomObjectsFilter |
							OccurrencesSyncTypeFilter.HideSubFFE | OccurrencesSyncTypeFilter.HideNotToBeModeled)) != OccurrencesSyncTypeFilter.None)
						{
							RefreshMatch();
						}
						else if ((Options.ChangedOptions & (OccurrencesSyncTypeFilter.ColumnHeaders | 
							OccurrencesSyncTypeFilter.GeneralSettings)) != OccurrencesSyncTypeFilter.None)
						{
							RefreshDialogOnly();
						}
					}, data, Close, this));
			}
		}

		public override bool EnableUpdateQuantityModelCheckbox { get { return true; } }

		#endregion Properties

		#endregion Public properties

		#region Private properties

		protected override IArticlesCacheBuilder<RevitInstance, RevitArticle> ArticlesCacheBuilder 
		{
			get
			{
				return new ArticlesCacheBuilder();
			}
		}

		protected override IModelItemsProvider<RevitArticle> ModelArticlesProvider
		{
			get
			{
				return new ModelArticlesProvider(data,
				   RevitExternalArticleAttributeManager.GetDefaultCategories(data));
			}
		}

		protected override IRoomsCacheBuilder<RevitInstance, RevitSpatialElement> RoomsCacheBuilder
		{
			get { return new RoomsCacheBuilder(); }
		}

		protected override IModelItemsProvider<RevitSpatialElement> ModelRoomsProvider
		{
			get
			{
				// The cast assumes the selected room filter is one of the RevitObjectFilter values
				// offered by RoomModelFilters.
				return new ModelRoomsProvider((SyncViewModel.RevitObjectFilter)SelectedRoomExternalFilter, data, selection);
			}
		}

		protected override OccurrencesInRoomProvider OccurrencesReader
		{
			get
			{
				// Both hide options are combined as flags. With both set the reader gets
				// NoArticlesToBeModeled | NoSubFFEArticles, and with neither it gets None.
				return new OccurrencesInRoomProvider(CSProject.CurrentInstance.RoomArticleOccurrenceBuilder,
					CSProject.CurrentInstance.StandardRoomArticleOccurrenceBuilder,
					(Options.HideNotToBeModeled ? LoadOccurrencesFilter.NoArticlesToBeModeled :
					LoadOccurrencesFilter.None) |
					(Options.HideSubFFE ? LoadOccurrencesFilter.NoSubFFEArticles : LoadOccurrencesFilter.None));
			}
		}

		protected override IDependentModelItemsProvider<RevitInstance, RevitSpatialElement> InstancesReader
		{
			get
			{
				return new InstancesInRoomProvider(data, 
					RevitExternalArticleAttributeManager.GetDefaultCategories(data));
			}
		}

		/// <summary>
		/// Every registry key here carries the revitplugin- prefix. The -occurrences suffix on some
		/// of them keeps those values apart from the same keys without the suffix.
		/// </summary>
		protected override IKey RegKeyRoomDbFilterAttribute
		{
			get { return Key.GaltenixRoomFilterField.WithPrefix("revitplugin-"); }
		}

		protected override IKey RegKeyRoomDbFilterText
		{
			get { return Key.GaltenixRoomFilter.WithPrefix("revitplugin-"); }
		}

		protected override IKey RegKeyArticleDbFilterAttribute
		{
			get { return Key.GaltenixArticleFilterField.WithPrefix("revitplugin-"); }
		}

		protected override IKey RegKeyArticleDbFilterText
		{
			get { return Key.GaltenixArticleFilter.WithPrefix("revitplugin-"); }
		}

		protected override IKey RegKeyUpdateQuantityModel
		{
			get { return Key.UpdateModel.WithPrefix("revitplugin-").WithSuffix("-occurrences"); }
		}

		protected override IKey RegKeyUpdateGaltenix
		{
			get { return Key.UpdateOccurrenceData.WithPrefix("revitplugin-"); }
		}

		protected override IKey RegKeyUpdateQuantityGaltenix
		{
			get 
			{
				return Key.CreateExtraItemsInDatabase.WithPrefix("revitplugin-").WithSuffix("-occurrences");
			}
		}

		protected override IKey RegKeySplitOccurrences
		{
			get { return Key.Split.WithPrefix("revitplugin-").WithSuffix("-occurrences"); }
		}

		protected override IKey RegKeySplitOccurrencesCompletely
		{
			get { return Key.SplitCompletely.WithPrefix("revitplugin-").WithSuffix("-occurrences"); }
		}

		protected override IModelItemFilter DefaultRoomModelFilter
		{
			// Single throws unless exactly one filter has the AllSelected index.
			get { return RoomModelFilters.Single(f => f.Index.Equals(SyncViewModel.RevitObjectFilter.RevitObjectFilterType.AllSelected)); }
		}

		protected override IEnumerable<IModelItemFilter> RoomModelFilters
		{
			get 
			{
				// The filter list is materialised once, so repeated reads return the same filter
				// objects.
				return roomModelFilters ?? (roomModelFilters = SyncViewModel.RevitObjectFilter.All.ToList());
			}
		}

		protected override SyncManagerBase<RevitInstance, RoomArticleOccurrence> InstancesSyncManager
		{
			get
			{
				// A new manager is built from the instance configuration selected at the time of
				// the call.
				return new InstanceSyncManager(Options.SelectedInstanceConfig);
			}
		}

		protected override Func<RevitInstance, RevitArticle> GetExternalInstanceType
		{
			get
			{
				// Each call wraps the instance's family symbol in a new RevitArticle and needs
				// RevitElement to be set.
				return instance => new RevitArticle(instance.RevitElement.Symbol, data);
			}
		}

		#endregion Private properties

		#region Private methods

		/// <summary>
		/// Transaction handling is delegated to RevitTaskExecutor, and its bool result is returned
		/// unchanged.
		/// </summary>
		protected override bool ExecuteInTransaction(string transactionName, Action body)
		{
			return RevitTaskExecutor.ExecuteInTransaction(transactionName, body, data);
		}

		protected override void CreateParametersIfNeeded()
		{
			// Categories are deduplicated by Id, so shared parameters are created once per
			// category. For example, three matched instances in two categories lead to two calls.
			IEnumerable<Category> categories = MatchResult.MatchedInstances.Select(instance => instance.RevitElement.Symbol.Category)
				.Distinct(category => category.Id);
			categories.ForEach(c => Options.SelectedInstanceConfig.CreateInstanceSharedParameters(c, data.Document));
		}

		protected override SyncInstancesMethod<RevitInstance, RevitArticle, RevitSpatialElement> SyncMethod
		{
			get
			{
				// Each access builds a fresh SyncInstancesMethod around a fresh
				// InstancesSyncManager, so the current instance configuration is used.
				return new SyncInstancesMethod(InstancesSyncManager, data);
			}
		}

		#endregion Private methods
	}
}
