/*
 * Registers this module's view-model types in the shared GUID-to-type table, so that a GUID string
 * can later be resolved to its view-model class. The property-mapper and title-generation hooks
 * are empty here. DesiredOrder reports a fixed 100 through the module interface.
 */
using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.Navigation;
using Desktop.Common.Property;
using Infrastructure.Modules;
using Infrastructure.ORM.Property.Mapper;
using SYVARO.Articles.ViewModels;
using SYVARO.Classification.ViewModels;
using SYVARO.ExternalSystems.OccurrenceComparison;
using SYVARO.ExternalSystems.ViewModels;
using SYVARO.Files.ViewModels;
using SYVARO.Firms.ViewModels;
using SYVARO.Log.LogEntryList;
using SYVARO.Navigation;
using SYVARO.Occurrences.ViewModels;
using SYVARO.Pictures.ViewModels;
using SYVARO.Products.ViewModels;
using SYVARO.Specification.ViewModels;
using SYVARO.Systems.SystemBrowser;
using SYVARO.Systems.SystemGraph;
using SYVARO.Systems.ViewModels;
using IfcViewerViewModel = Desktop.Ifc.IfcViewerViewModel;

namespace SYVARO
{
    public class Midafen2Module : IGaltenixModule
    {
        public int DesiredOrder => 100;

        /// <summary>
        /// Empty body: this module adds no item property mappers.
        /// </summary>
        public void RegisterWithItemPropertyMapperFactory(IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
        }

        public void RegisterGuidToTypeMappings()
        {
            // Each key is a braced GUID string naming one view-model type; changing a GUID breaks
            // any lookup that uses the old string. One key is lower-case, unlike the rest, so if
            // the shared table compares keys case-sensitively, lookups must match that casing
            // exactly.
            global::CollectionExtensions.AddRangeUnique(GuidToTypeMap.GuidToTypeMapping, new Dictionary<string, System.Type>
            {
                { "{7E10EDE4-FFFB-4352-B97A-2C4B78D8E7D9}", typeof(ArticleListViewModel) },
                { "{23C5DE76-BCAF-45C2-BDCD-5811AE22289D}", typeof(ArticleLevelTreeViewModel) },
                { "{87C3571C-3FDA-45B7-BB75-900F41A7DB7E}", typeof(ArticleSubsListViewModel) },
                { "{5E1B7093-936C-497B-8CB5-AA6E4A02CA83}", typeof(ClassificationEntryViewModel) },
                { "{42D823A1-F9E9-49A3-9CC8-4C8914712709}", typeof(FileClassificationsViewModel) },
                { "{B864EF57-A8C1-40B0-84F3-CB5F4256CC66}", typeof(FilePanelViewModel) },
                { "{F9B6E5E7-554E-4623-87B2-9455872B9869}", typeof(FirmContactsListViewModel) },
                { "{E5C92694-C648-4983-AA62-8C02F4378C08}", typeof(FirmListViewModel) },
                { "{9B89423E-FD79-481B-820A-1BD7C8821766}", typeof(OccurrenceListViewModel) },
                { "{FC5B86E6-D13D-4EB5-909D-CD4D869ABEBD}", typeof(TemplateOccurrenceListViewModel) },
                { "{A143F9CA-60B1-468B-A3DE-5D564DBD88D9}", typeof(ProductListViewModel) },
                { "{FFC3E54E-301C-476F-92D3-3D645A721911}", typeof(ProductOccurrenceByFirmListViewModel) },
                { "{931DD315-F17E-448C-9A9D-9AFA587707B5}", typeof(PropertyPanelViewModel) },
                { "{284CED86-FAF5-4B4E-BD52-76EEB4F15459}", typeof(SpecificationPaneViewModel) },
                { "{A35D581A-7192-44D8-B6A7-94DD193F9275}", typeof(SystemListViewModel) },
                { "{6E37435C-E7B9-4A73-9622-C9B2804B3300}", typeof(ItemsNavigationPaneViewModel) },
                { "{4F51F25A-A23D-46C6-B73E-A9AD59364C9C}", typeof(PicturesViewModel) },
                { "{DF24BB8C-7746-4A86-BA21-CCD4413977DD}", typeof(SystemBrowserViewModel) },
                { "{E5484BAD-E1FE-4C48-B2AE-A00DC094974C}", typeof(GraphViewModel) },
                { "{A186CDF5-1F03-4C9D-8F16-9057F7951650}", typeof(IfcViewerViewModel) },
                { "{9536FE16-3A77-4B36-A431-B978A1DA834F}", typeof(ClassificationPaneViewModel) },
                { "{41a9258d-5026-4e04-ac95-03841f137120}", typeof(OccurrenceComparisonListViewModel) },
                { "{CE186DD6-6AF4-4E6E-9886-270592DA34A0}", typeof(LogEntryListViewModel) }
            });
        }

        /// <summary>
        /// Empty body: no title-generation rules are added.
        /// </summary>
        public void RegisterTitleGenerationRules()
        {
        }
    }
}
