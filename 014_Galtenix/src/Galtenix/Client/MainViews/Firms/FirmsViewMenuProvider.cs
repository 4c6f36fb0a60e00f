/*
 * Provides the companies perspective's pane-toggle buttons: properties, contact persons, product
 * occurrences and products. Each button is a TogglePaneButtonViewModel typed by its pane's view
 * model and bound to the Mediator scope and the perspective module. The list is built once in the
 * constructor and exposed through Buttons. CanProvideFor limits the provider to CompanyModule, and
 * it offers no custom button groups and is not flagged as the default provider.
 */
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Languages;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Firms;
using Desktop.Common.Perspective;
using Desktop.Common.Products;
using Desktop.Common.Property;
using Desktop.Common.Toolbar;

namespace Galtenix.Client.MainViews.Firms
{
    internal class FirmsViewMenuProvider : IViewsMenuProvider
    {
        public IEnumerable<IToolbarButtonViewModel> Buttons { get; }

        public IEnumerable<ICustomButtonGroup> CustomButtonGroups => Enumerable.Empty<ICustomButtonGroup>();

        public bool IsDefault => false;

        public FirmsViewMenuProvider(Mediator scope, IPerspectiveModule module)
        {
            // Button order follows list order. Only the properties toggle sets UseLargeIcon, and
            // each label is localised once, here.
            Buttons = new List<IToolbarButtonViewModel>
            {
                new TogglePaneButtonViewModel<PropertyPanelViewModel>(scope, module, Language.GetLang("LANG_PROPERTIES"))
                {
                    Icon = "PropertiesIconBw",
                    UseLargeIcon = true,
                    ToolTipConstant = "LANG_TOOLTIP_PROPERTIES"
               },
               new TogglePaneButtonViewModel<FirmContactsListViewModel>(scope, module, Language.GetLang("LANG_CONTACT_PERSON"))
               {
                   Icon = "UserIconBw",
                   ToolTipConstant = "LANG_TOOLTIP_CONTACTS"
               },
               new TogglePaneButtonViewModel<ProductOccurrenceByFirmListViewModel>(scope, module, Language.GetLang("LANG_OCCURRENCES"))
               {
                   Icon = "OccurrenceIconBw",
                   ToolTipConstant = "LANG_TOOLTIP_OCCURRENCES"
               },
               new TogglePaneButtonViewModel<ProductListViewModel>(scope, module, Language.GetLang("LANG_PRODUCT"))
               {
                   Icon = "ProductIconBw",
                   ToolTipConstant = "LANG_TOOLTIP_PRODUCTS"
               }
            };
        }

        /// <summary>
        /// An exact enum match, so every other module type, DocumentModule included, gets nothing
        /// from this provider.
        /// </summary>
        public bool CanProvideFor(ModuleType type)
        {
            return type == ModuleType.CompanyModule;
        }
    }

}
