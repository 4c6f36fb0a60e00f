/*
 * Configures the shared sync view model base for matching galteNix equipment articles against
 * ArchiCAD objects. It does this by overriding the base's members with titles, labels, progress
 * texts, default attributes, registry keys and model filters. Builders, mappers and the attribute
 * definition manager are created on first access and cached in private fields, so every later
 * access returns the same instance. Both configuration builders are built from the one cached
 * definition manager, and GetSyncManager builds a new ACSyncManager for whichever configuration it
 * is given.
 */
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.ChangeList;
using Desktop.Common.Registry;
using Domain;
using Frontend.Infrastructure;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Integration.Desktop;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using Torvoza.Galtenix.ORM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ModelItemFilter = Torvoza.Galtenix.ArchiCAD.Classes.ModelItemFilter;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
	public class SyncObjectsViewModel : SyncViewModelBase<ACObjectItem, Article>
	{
		/// <summary>
		/// Lazily filled caches behind the matching properties below; each stays null until its
		/// property is first read.
		/// </summary>
		private IAttributeConfigurationBuilderRead configurationBuilderRead;
		private IAttributeConfigurationBuilderWrite configurationBuilderWrite;
		private DbItemMapperBuilder<Article> dbItemBuilder;
		private IConfigurationAttributeDefinitionManager configurationAttributeManager;
		private IItemPropertyMapper<Article> dbItemMapper;

		public SyncObjectsViewModel(IAttributeConfigurationExtended currentConfig, IExternalAttributeManager attributeManager, IModelMethodsProvider<ACObjectItem> modelMethodsProvider, Desktop.Common.Sync.ISyncFilterResultViewModelFactoryT<ACObjectItem, Article> resultViewModelFactory, Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory, ChangeListUtil changeListUtil)
			: base(currentConfig, attributeManager, modelMethodsProvider, resultViewModelFactory, configEditorViewModelFactory, changeListUtil)
		{
		}

		public override string Title => "Synchronize objects";

		public override bool EnableUpdateGaltenixItems => true;

		/// <summary>
		/// Only the exact Write level grants write access; every other permission level yields
		/// false.
		/// </summary>
		public override bool UserHasWriteAccess => 
			ProjectBase.CurrentInstance.CurrentUser.EquipmentRights == PermissionLevel.Write;

		public override bool UserCanChangeConfiguration => true;

		public override string FilterLayoutName => "EquipmentToAcObject";

		public override string LabelUpdateGaltenixItems => "Update galteNix equipment with object properties";

		public override string LabelUpdateExternalItems => "Update ArchiCAD object properties from galteNix";

		public override string LabelNotLinkedGaltenixItems => "Not linked Items in galteNix: ";

		public override string LabelNotLinkedExternalItems => "Not linked objects in ArchiCAD (will not be updated): ";

		public override string LabelExternalWarningMessage => string.Empty;

		/// <summary>
		/// Empty while there is no match result; with three duplicate galteNix items the text reads
		/// "Warning: Items with duplicate ID/KEY in galteNix: 3".
		/// </summary>
		public override string LabelGaltenixWarningMessage => this.SyncMatchResult == null
			? string.Empty
			: string.Format(
				"Warning: Items with duplicate ID/KEY in galteNix: {0}",
				this.SyncMatchResult.DuplicateGaltenix.Count);

		public override Visibility VisibilityExternalWarning => Visibility.Collapsed;

		/// <summary>
		/// Visible only when a match result exists and it reports at least one duplicate galteNix
		/// item.
		/// </summary>
		public override Visibility VisibilityGaltenixWarning => this.SyncMatchResult == null || this.SyncMatchResult.DuplicateGaltenix.Count <= 0
			? Visibility.Collapsed
			: Visibility.Visible;

		public override bool IsFilterResultWindowEnabled => true;

		/// <summary>
		/// Builds a new array on each read, holding the string ids of the article's Name and Number
		/// properties; reading DbItemMapper creates the mapper on the first call.
		/// </summary>
		public override IList<string> DefaultDbItemAttributes => new[]
		                                                         {
			                                                         this.DbItemMapper.GetProperty(x => x.Name).StringId, 
			                                                         this.DbItemMapper.GetProperty(x => x.Number).StringId
		                                                         };

		/// <summary>
		/// The external defaults are two fixed ArchiCAD attribute ids, not ids looked up through a
		/// mapper.
		/// </summary>
		public override IList<string> DefaultExternalItemAttributes => new[]
		                                                               {
																		   "__LIBPART_NAME__",
			                                                               "__OBJECT_INFO__"
		                                                               };

		/// <summary>
		/// The first read creates the builder and stores it in the field; later reads return the
		/// stored builder. The builder takes ConfigurationAttributeManager, so the read and write
		/// builders share one manager.
		/// </summary>
		protected override IAttributeConfigurationBuilderRead ConfigurationBuilderRead => this.configurationBuilderRead ?? (this.configurationBuilderRead =
			ObjectAttributeConfigurationBuilder.GetBuilderRead(ProjectBase.CurrentInstance, this.ConfigurationAttributeManager));
		protected override IAttributeConfigurationBuilderWrite ConfigurationBuilderWrite => this.configurationBuilderWrite ?? (this.configurationBuilderWrite =
			ObjectAttributeConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance, this.ConfigurationAttributeManager));
		/// <summary>
		/// The field is typed as the mapper builder, but it is returned through the base's
		/// DbItemBuilder&lt;Article&gt; type.
		/// </summary>
		protected override DbItemBuilder<Article> DbItemBuilder => this.dbItemBuilder ?? (this.dbItemBuilder = DbItemMapperBuilder.Create<Article>());
		/// <summary>
		/// One manager, built around an article attribute translator, serves both configuration
		/// builders above.
		/// </summary>
		protected override IConfigurationAttributeDefinitionManager ConfigurationAttributeManager =>
			this.configurationAttributeManager ?? (this.configurationAttributeManager = new ArticleConfigurationAttributeDefinitionManager(new ArticleConfigurationAttributeTranslator()));

		/// <summary>
		/// All five keys carry the same "archicad-addon-" prefix, so the settings this view model
		/// stores are kept under names that carry that prefix.
		/// </summary>
		protected override Registry.IKey RegKeyDbItemFilterAttribute => Registry.Key.GaltenixArticleFilterField.WithPrefix("archicad-addon-");
		protected override Registry.IKey RegKeyDbItemFilterValue => Registry.Key.GaltenixArticleFilter.WithPrefix("archicad-addon-");
		protected override Registry.IKey RegKeyExternalItemFilter => Registry.Key.ModelArticleFilter.WithPrefix("archicad-addon-");
		protected override Registry.IKey RegKeyUpdateGaltenixItems => Registry.Key.UpdateArticle.WithPrefix("archicad-addon-");
		protected override Registry.IKey RegKeyClearOnlyInGaltenix => Registry.Key.ClearGaltenixArticles.WithPrefix("archicad-addon-");

		protected override string GaltenixElementName => "Item element";
		protected override string ConfigEditorTitle => "Item <-> Object configuration";
		protected override string ExternalElementName => "object";

		protected override string ProgressTextExtractDbItems => "Getting equipment items from galteNix...";
		protected override string ProgressTextExtractModelItems => "Getting objects from ArchiCAD";
		protected override string ProgressTextSynchronizing => "Updating objects/equipment...";

		protected override bool IsOneToManySyncAllowed => true;
	    /// <summary>
	    /// Created by LegacyItemPropertyMapperFactory.Create on first use. GetSearchableAttributes
	    /// does not use this mapper; it goes through the factory's Instance.Get instead.
	    /// </summary>
	    private IItemPropertyMapper<Article> DbItemMapper => this.dbItemMapper ?? (this.dbItemMapper = LegacyItemPropertyMapperFactory.Create<Article>());

	    /// <summary>
	    /// The item's basic search attributes, as the zone sync offers the room's.
	    /// </summary>
	    protected override IEnumerable<DbAttributeDefinition> GetSearchableAttributes()
		{
			// Builds the basic search column definitions from the article mapper and materialises
			// them with ToList before returning.
			return new Infrastructure.ORM.Property.ItemPropertyMapperSearchColumnBuilder(LegacyItemPropertyMapperFactory.Instance.Get<Article>())
				.GetBasicSearchAttributeDefinition().ToList();
		}

		/// <summary>
		/// A new array of four filters is built on each call, one for each object selection mode,
		/// each with the text shown for it.
		/// </summary>
		protected override IEnumerable<ModelItemFilter> GetAllExternalItemFilters() => new[]
			{
				new ModelItemFilter(GetObjectsOption.AllInProject, "All objects in the model"),
				new ModelItemFilter(GetObjectsOption.CurrentFloor, "Objects on current floor"),
				new ModelItemFilter(GetObjectsOption.Selected, "Selected objects"),
				new ModelItemFilter(GetObjectsOption.SameLibraryPart, "Objects of the same library part")
			};

		/// <summary>
		/// Each call returns a new manager bound to the configuration passed in; the base supplies
		/// that configuration.
		/// </summary>
		protected override Integration.Desktop.SyncManagerBase<ACObjectItem, Article> GetSyncManager(IAttributeConfigurationExtended config) => new ACSyncManager<ACObjectItem, Article>(config);
	}
}
