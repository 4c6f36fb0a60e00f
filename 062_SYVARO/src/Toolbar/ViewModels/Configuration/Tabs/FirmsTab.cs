/*
 * Builds the Companies edit tab with three groups: create and delete for companies, create and
 * delete for contact persons, and toggle buttons that show or hide four panes. Unlike the other
 * tabs, it constructs its commands directly instead of through a command factory. The create
 * commands get their dialog services from the global Ninject container via
 * Configure.Instance.Container. The delete commands receive the user permission and SQL executer
 * the tab was given. Every button and toggle shares the one mediator passed in. The tab returns no
 * tab-level rules.
 */
using System.Collections.Generic;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.VisibilityRules;
using IVisibilityRule = Desktop.Common.IVisibilityRule;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.Framework.Configuration;
using Ninject;
using Torvoza.Galtenix.Language;
using SYVARO.Firms.Commands;
using Desktop.Common.Firms.Services;
using Desktop.Common.Firms;
using Desktop.Common.Firms.ViewModels;
using Desktop.Common.Products;
using Domain;

namespace SYVARO.Toolbar.ViewModels.Configuration.Tabs
{
    public class FirmsTab : ToolbarTabViewModel
    {
        /// <summary>
        /// Handed to both delete commands; the tab itself does no permission check.
        /// </summary>
        private readonly IUserPermission currentUser;
        private readonly Mediator scope;
        /// <summary>
        /// Assigned only in the constructor and handed to both delete commands.
        /// </summary>
        private ISqlExecuter sqlExecuter; 

        public FirmsTab(Mediator scope, IUserPermission currentUser, ISqlExecuter sqlExecuter)
            : base(TabType.Edit, TabFocusBehavior.Activate)
        {
            this.sqlExecuter = sqlExecuter;
            this.scope = scope;
            this.currentUser = currentUser;
            // Header resolved once from LANG_COMPANIES; the first group below uses the singular
            // LANG_COMPANY key.
            Header = Language.GetLang("LANG_COMPANIES");
        }

        /// <summary>
        /// An empty list means nothing at tab level hides this tab.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }

        /// <summary>
        /// Each call builds new commands and resolves new dialog services from the container. The
        /// container must therefore be able to resolve ICreateFirmDialogService and
        /// ICreateFirmContactDialogService whenever groups are built, or the Get&lt;T&gt; calls
        /// throw.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            var result = new List<ToolbarGroupViewModel>();

            // Company group: the create command takes the mediator and a dialog service from the
            // container, while the delete command takes the mediator, the permission object and
            // the SQL executer.
            result.Add(new ToolbarGroupViewModel(new[]
                                                 {
                                                     new ToolbarButtonViewModel(scope, new CreateFirmCommand(scope, Configure.Instance.Container.Get<ICreateFirmDialogService>()), "firm", "FirmAdd32")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_NEW_COMPANY"
                                                     },
                                                     new ToolbarButtonViewModel(scope, new DeleteFirmCommand(scope, currentUser, sqlExecuter), "firm", "FirmDelete32")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant ="LANG_TOOLTIP_DELETE_COMPANY"
                                                     }
                                                 })
                          {
                              Header = Language.GetLang("LANG_COMPANY"),
                              LargeImageSource = IconManager.GetFirmImage("Firm32")
                          });

            // Contact group, built the same way as the company group but with the contact dialog
            // service and the contact delete command.
            result.Add(new ToolbarGroupViewModel(new[]
                                                 {
                                                     new ToolbarButtonViewModel(scope, new CreateFirmContactCommand(scope, Configure.Instance.Container.Get<ICreateFirmContactDialogService>()), "firm", "ContactPersonAdd32")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_NEW_CONTACT"
                                                     },
                                                     new ToolbarButtonViewModel(scope, new DeleteFirmContactCommand(scope, currentUser, sqlExecuter), "firm", "ContactPersonDelete32")
                                                     {
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_DELETE_CONTACT"
                                                     }
                                                 })
                          {
                              Header = Language.GetLang("LANG_CONTACT_PERSONS"),
                              LargeImageSource = IconManager.GetFirmImage("ContactPerson32")
                          });

            // Toggle group built from a list of toggle view models. Each toggle is generic over
            // the pane view model it shows or hides, so the type argument selects the pane. The
            // label is resolved text, and the icon comes from the IconGroup and Icon properties
            // rather than constructor arguments.
            result.Add(new ToolbarGroupViewModel(new List<ToolbarToggleButtonViewModel>
                                                 {
                                                     new TogglePaneButtonViewModel<PropertyPanelViewModel>(scope, Language.GetLang("LANG_PROPERTIES"))
                                                     {
                                                         // Only the properties toggle sets UseLargeIcon; the
                                                         // contact, occurrence and product toggles leave it
                                                         // unset.
                                                         IconGroup = "common",
                                                         Icon = "Properties32",
                                                         UseLargeIcon = true,
                                                         ToolTipConstant = "LANG_TOOLTIP_PROPERTIES"
                                                     },
                                                     new TogglePaneButtonViewModel<FirmContactsListViewModel>(scope, Language.GetLang("LANG_CONTACT_PERSON"))
                                                     {
                                                         IconGroup= "firm",
                                                         Icon = "ContactPerson32",
                                                         ToolTipConstant = "LANG_TOOLTIP_CONTACTS"
                                                     },
                                                     new TogglePaneButtonViewModel<ProductOccurrenceByFirmListViewModel>(scope, Language.GetLang("LANG_OCCURRENCES"))
                                                     {
                                                         IconGroup= "occurrence",
                                                         Icon = "Occurrence32",
                                                         ToolTipConstant = "LANG_TOOLTIP_OCCURRENCES"
                                                     },
                                                     new TogglePaneButtonViewModel<ProductListViewModel>(scope, Language.GetLang("LANG_PRODUCT"))
                                                     {
                                                         IconGroup= "product",
                                                         Icon = "Product32",
                                                         ToolTipConstant = "LANG_TOOLTIP_PRODUCTS"
                                                     }
                                                 })
                          {
                              // Unlike the first two groups, this one sets a header but no large
                              // image.
                              Header = Language.GetLang("LANG_SHOW_HIDE")
                          });

            return result;
        }
    }
}
