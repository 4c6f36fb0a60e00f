/*
 * Registers pane configurations for the common desktop panes, each keyed by a GUID string. Every
 * entry pairs a view model type with an optional availability predicate and the static permission
 * checks the pane needs. The whole table is built locally, then merged into the static
 * GuidToPaneConfigurationMap in one call. The injected user and data source registry are used only
 * to build those checks and predicates.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.ExistingEquipments;
using Desktop.Common.Files;
using Desktop.Common.FileClassifications;
using Desktop.Common.Firms;
using Desktop.Common.Firms.ViewModels;
using Desktop.Common.Images.ViewModels;
using Desktop.Common.ModuleRegistration;
using Desktop.Common.Navigation;
using Desktop.Common.Occurrences;
using Desktop.Common.Occurrences.ExternalComparison;
using Desktop.Common.Products;
using Desktop.Common.Property;  
using Desktop.Common.Specification.ViewModels;
using Desktop.Common.Logs.LogEntries;
using Domain;
using Infrastructure.Extensions;
using Integration.Concepts.ConnectionStatus;

namespace Desktop.Common.Configuration
{
    public class RegisterCommonGuidMappings : INeedToRegisterGuidMappings
    {
        /// <summary>
        /// Handed to every HasAtLeastRead check created below.
        /// </summary>
        private readonly IUser userPermission;
        /// <summary>
        /// Captured by the two occurrence match panes' predicates. These read IsConnected each time
        /// they are invoked, not once at registration.
        /// </summary>
        private readonly IExternalDataSourceRegistry dataSourceRegistry;

        public RegisterCommonGuidMappings(IUser userPermission, IExternalDataSourceRegistry dataSourceRegistry) {
            this.userPermission = userPermission;
            this.dataSourceRegistry = dataSourceRegistry;
        }

        /// <summary>
        /// The table has 19 entries. Ten have an empty check array and need no permission. The two
        /// firm panes need firm read permission. The occurrence, product, template, specification
        /// and both match panes need equipment read permission. The by-firm pane and the
        /// room-perspective match pane also need room read permission.
        /// </summary>
        public void RegisterGuidToTypeMappings()
        {
            // OrdinalIgnoreCase makes lookups ignore letter case, so the lowercase key of the
            // article-perspective match pane is found like the uppercase ones. The middle
            // constructor argument is null for panes without an availability condition. The
            // collection initializer calls Add, so a repeated key throws ArgumentException before
            // anything is registered.
            var x = new Dictionary<string, PaneConfiguration>(StringComparer.OrdinalIgnoreCase)
                        {
                            {"{931DD315-F17E-448C-9A9D-9AFA587707B5}", new PaneConfiguration(typeof(PropertyPanelViewModel), null, new IStaticPermissionCheck[0])},
                            {"{5E1B7093-936C-497B-8CB5-AA6E4A02CA83}", new PaneConfiguration(typeof(ClassificationEntryViewModel), null, new IStaticPermissionCheck[0])},
                            {"{42D823A1-F9E9-49A3-9CC8-4C8914712709}", new PaneConfiguration(typeof(FileClassificationsViewModel), null, new IStaticPermissionCheck[0])},
                            {"{B864EF57-A8C1-40B0-84F3-CB5F4256CC66}", new PaneConfiguration(typeof(FilePanelViewModel), null, new IStaticPermissionCheck[0])},
                            {
                                "{F9B6E5E7-554E-4623-87B2-9455872B9869}",
                                new PaneConfiguration(typeof(FirmContactsListViewModel), null,
                                    new IStaticPermissionCheck[] {new HasAtLeastReadFirmPermission(userPermission)})
                            },
                            {
                                "{E5C92694-C648-4983-AA62-8C02F4378C08}",
                                new PaneConfiguration(typeof(FirmListViewModel), null, new IStaticPermissionCheck[] {new HasAtLeastReadFirmPermission(userPermission)})
                            },
                            {
                                "{9B89423E-FD79-481B-820A-1BD7C8821766}",
                                new PaneConfiguration(typeof(OccurrenceListViewModel), null, new IStaticPermissionCheck[] {new HasAtLeastReadEquipmentPermission(userPermission)})
                            },
                            {
                                "{A143F9CA-60B1-468B-A3DE-5D564DBD88D9}",
                                new PaneConfiguration(typeof(ProductListViewModel), null, new IStaticPermissionCheck[] {new HasAtLeastReadEquipmentPermission(userPermission)})
                            },
                            {"{4F51F25A-A23D-46C6-B73E-A9AD59364C9C}", new PaneConfiguration(typeof(ImagePaneViewModel), null, new IStaticPermissionCheck[0])},
                            {"{9536FE16-3A77-4B36-A431-B978A1DA834F}", new PaneConfiguration(typeof(ClassificationTabViewModel), null, new IStaticPermissionCheck[0])},
                            {"{6E37435C-E7B9-4A73-9622-C9B2804B3300}", new PaneConfiguration(typeof(NavigationFiltersViewModel), null, new IStaticPermissionCheck[0])},
                            {
                                "{FC5B86E6-D13D-4EB5-909D-CD4D869ABEBD}",
                                new PaneConfiguration(typeof(TemplateOccurrenceListViewModel), null,
                                    new IStaticPermissionCheck[] {new HasAtLeastReadEquipmentPermission(userPermission)})
                            },
                            {
                                "{FFC3E54E-301C-476F-92D3-3D645A721911}",
                                new PaneConfiguration(typeof(ProductOccurrenceByFirmListViewModel), null,
                                    new IStaticPermissionCheck[] {new HasAtLeastReadEquipmentPermission(userPermission), new HasAtLeastReadRoomPermission(userPermission)})
                            }, 
                            {"{284CED86-FAF5-4B4E-BD52-76EEB4F15459}", new PaneConfiguration(typeof(SpecificationPaneViewModel), null, new IStaticPermissionCheck[] {new HasAtLeastReadEquipmentPermission(userPermission)})},
                            {"{41a9258d-5026-4e04-ac95-03841f137120}",
                                new PaneConfiguration(typeof(OccurrenceMatchListInArticlePerspectivePaneViewModel), () => dataSourceRegistry.IsConnected, new IStaticPermissionCheck[] {new HasAtLeastReadEquipmentPermission(userPermission)})},
                            {"{48EDD21C-CEC0-4D1F-8582-8B6E8C09653D}",
                                new PaneConfiguration(typeof(OccurrenceMatchListInRoomPerspectivePaneViewModel), () => dataSourceRegistry.IsConnected, new IStaticPermissionCheck[] {new HasAtLeastReadRoomPermission(userPermission), new HasAtLeastReadEquipmentPermission(userPermission)})},
                            {"{64EAEC5A-1494-4370-BCF1-B4A3EFED491D}", new PaneConfiguration(typeof(ExternalItemPropertyPanelViewModel), null, new IStaticPermissionCheck[0])},
                            {"{FD4C14A8-713F-480F-BED7-CF3D1829ECD6}", new PaneConfiguration(typeof(ExistingEquipmentListViewModel), null, new IStaticPermissionCheck[0])},
                            {"{CE186DD6-6AF4-4E6E-9886-270592DA34A0}", new PaneConfiguration(typeof(LogWrapperViewModel), null, new IStaticPermissionCheck[0])},
                        };
            // The finished table is merged into the shared static map in a single call.
            GuidToPaneConfigurationMap.GuidToPaneConfigurationMapping.AddRangeUnique(x);
        }
    }
}
