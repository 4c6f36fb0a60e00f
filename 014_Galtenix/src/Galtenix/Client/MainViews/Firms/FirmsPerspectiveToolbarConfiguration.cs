/*
 * Supplies the companies perspective's ribbon by returning the injected companies tab followed by
 * the import/export tab.
 */
using Desktop.Common.Toolbar;
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Galtenix.Client.MainViews.Firms.Tabs;
using CompanyImportExportTab = Galtenix.Client.MainViews.Firms.Tabs.CompanyImportExportTab;
using FirmsTab = Galtenix.Client.MainViews.Firms.Tabs.FirmsTab;

namespace Galtenix.Client.MainViews.Firms
{
    class FirmsPerspectiveToolbarConfiguration : IToolbarConfiguration
    {
        private readonly FirmsTab firmsTab;
        private readonly CompanyImportExportTab companyImportExportTab;

        public FirmsPerspectiveToolbarConfiguration(FirmsTab firmsTab, CompanyImportExportTab companyImportExportTab)
        {
            this.firmsTab = firmsTab;
            this.companyImportExportTab = companyImportExportTab;
        }

        public IEnumerable<ToolbarTabViewModel> BuildMenu()
        {
            // Each call returns a new list over the same two tab instances, so tab state is kept
            // across calls.
            return new List<ToolbarTabViewModel>
            {
                this.firmsTab,
                this.companyImportExportTab
            };
        }
    }

}
