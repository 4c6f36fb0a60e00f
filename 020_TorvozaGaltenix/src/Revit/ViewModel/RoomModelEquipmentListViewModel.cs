/*
 * Room variant of the model equipment list. It forwards every dependency unchanged to
 * ModelEquipmentListViewModel and adds two things. First, it stores the plugin's current room
 * attribute configuration, looked up from the command data during construction. Second, it
 * overrides GetModelItems so that only Room elements are collected from the model. All other list
 * behaviour comes from the base class and the factories passed to it.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI.Selection;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrence;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.ViewModel;
using Desktop.Common.Files;
using Domain;
using Infrastructure;
using Infrastructure.ORM.Property.Mapper;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Declares no fields or properties of its own; UniqueRoomAttributeConfiguration is assigned
    /// here but is an inherited member.
    /// </summary>
    public class RoomModelEquipmentListViewModel : ModelEquipmentListViewModel
    {
        #region Fields

        #endregion

        #region Constructors

        /// <summary>
        /// The parameter list matches the base constructor argument list below one for one and in
        /// the same order. Adding, removing or reordering a base parameter needs the same change in
        /// both places here.
        /// </summary>
        public RoomModelEquipmentListViewModel(IRevitCommandData data,
            GaltenixRevitPlugin plugin,            
            IAttributeConfigurationExtended articleAttributeConfiguration,
            IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,            
            IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider,
            IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository, 
            PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory, 
            Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider,
            Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel, 
            Func<ICanGetMergedCondigurationForCategory, bool, IAddonOccurrenceSyncer<RevitInstance>> getOccurrenceSyncer,
            IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory, 
            IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Article>> articleColumnBuilderFactory, 
            IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<FakeAggregateOccurrence>> fakeAggregateOccurrenceColumnBuilderFactoryFactory, 
            IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder> columnBuilderFactory,
            IItemPropertyMapper<FakeAggregateOccurrence> itemPropertyMapper,             
            Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,             
            Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister,             
            Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory, 
            IAttributeConfigurationGrouper attributeConfigurationGrouper,             
            Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory,             
            IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider, 
            IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory,
            IInjectionFactory<IDocumentCategoryCache> categoryCache,
            Func<IAttributeConfigurationExtended, ICanGetMergedCondigurationForCategory, ICanMatchOccurrences<RevitInstance>> buildOccurrenceMatcher) 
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
            fakeAggregateOccurrenceColumnBuilderFactoryFactory,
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
            // This assignment runs only after the base constructor has finished. Any code the base
            // constructor runs therefore cannot see this room configuration yet.
            UniqueRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);            
        }

        #endregion

        #region Properties

        #endregion

        #region Methods

        /// <summary>
        /// Spaces and other spatial elements are excluded by the Room type argument, even though
        /// the return type allows any SpatialElement. The filter, command data and selection pass
        /// through unchanged to RevitUtils.GetRevitElements.
        /// </summary>
        public override IEnumerable<SpatialElement> GetModelItems(RevitObjectFilterType roomFilter, IRevitCommandData data, Selection selection)
        {
            return RevitUtils.GetRevitElements<Room>(roomFilter, data, selection);
        }

        #endregion
    }
}
