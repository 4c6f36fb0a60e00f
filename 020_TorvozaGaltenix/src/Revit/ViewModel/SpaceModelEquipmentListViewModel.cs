/*
 * Space-based variant of ModelEquipmentListViewModel. Its constructor hands every dependency
 * unchanged to the base constructor. It then sets UniqueRoomAttributeConfiguration to the plugin's
 * current space attribute configuration for the given command data. Its only override,
 * GetModelItems, supplies the base class with Revit MEP Space elements chosen by the given filter
 * and selection. All other behaviour is inherited unchanged.
 */
using Domain;
using Torvoza.Galtenix.Revit.Classes;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using System;
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM.Property.Mapper;
using Frontend.Controls.WPF.GridListView.Builders;
using Torvoza.Galtenix.Addins;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Selection;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.Addins.Syncing;
using Desktop.Common.Files;
using Torvoza.Galtenix.Revit.RevitServices;
using Integration.Concepts.AggregateOccurrence;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	public class SpaceModelEquipmentListViewModel : ModelEquipmentListViewModel
	{
		/// <summary>
		/// The parameters match the base constructor one for one and in the same order, so any
		/// change to the base signature has to be repeated here.
		/// </summary>
		public SpaceModelEquipmentListViewModel(IRevitCommandData data,
												GaltenixRevitPlugin plugin,
												IAttributeConfigurationExtended articleAttributeConfiguration,
												IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
												IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider,
												IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository,
												PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory,
												Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider,
												Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel,
												Func<ICanGetMergedCondigurationForCategory, bool, Addins.OccurrenceSync.IAddonOccurrenceSyncer<RevitInstance>> getOccurrenceSyncer,
												IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory, 
												IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory,
												IInjectionFactory<IColumnBuilder<FakeAggregateOccurrence>> aggregateOccurrenceColumnBuilderFactory,
												IInjectionFactory<IColumnBuilder> columnBuilderFactory,
												IItemPropertyMapper<FakeAggregateOccurrence> itemPropertyMapper,
												Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
												Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister,
												Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory,
												IAttributeConfigurationGrouper attributeConfigurationGrouper,
												Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory,
												IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider,
												IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory,
												IInjectionFactory<IDocumentCategoryCache> categoryCache,
												Func<IAttributeConfigurationExtended, ICanGetMergedCondigurationForCategory, Torvoza.Galtenix.Addins.OccurrenceSync.Model.ICanMatchOccurrences<RevitInstance>> buildOccurrenceMatcher)
			: base(data,
				plugin,
				articleAttributeConfiguration,
				defaultAttributeConfigurationProvider,
				categoryAttributeConfigurationProvider,
				occurrenceAttributeConfigurationRepository,
				plannedArticleStorageProxyFactory,
				getOccurrenceServiceProvider,
				getOccurrenceServiceProviderInModel,
				getOccurrenceSyncer,
				classificationEntryColumnBuilderFactory,
				articleColumnBuilderFactory,
				aggregateOccurrenceColumnBuilderFactory,
				columnBuilderFactory,
				itemPropertyMapper,
				configEditorViewModelFactory,
				categorySelectionRegistryPersister,
				attributeConfigurationFactory,
				attributeConfigurationGrouper,
				filePersisterServiceFactory,
				mergedConfigProvider,
				categoryConfigurationGroupFactory,
				categoryCache,
				buildOccurrenceMatcher)
		{
			// This runs only after the base constructor has finished, so nothing in the base
			// constructor sees this value. It reads the static GaltenixRevitPlugin.Plugin rather
			// than the plugin parameter.
			UniqueRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
		}

		/// <summary>
		/// The data and selection arguments are passed on untouched; which Space elements come back
		/// is decided by roomFilter inside RevitUtils.
		/// </summary>
		public override IEnumerable<SpatialElement> GetModelItems(RevitObjectFilter.RevitObjectFilterType roomFilter, IRevitCommandData data, Selection selection)
		{
			// Space derives from SpatialElement and IEnumerable<T> is covariant, so the typed
			// sequence is returned as is, with no copy or conversion.
			return RevitUtils.GetRevitElements<Space>(roomFilter, data, selection);
		}
	}
}
