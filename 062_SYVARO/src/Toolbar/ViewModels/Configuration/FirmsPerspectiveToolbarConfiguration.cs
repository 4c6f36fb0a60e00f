/*
 * Builds the companies ribbon. BuildMenu returns one Firms tab with three groups: companies,
 * contact persons, and show/hide pane toggles. Unlike the documents configuration, it creates its
 * commands directly with new, passing the shared scope mediator. The create commands get dialog
 * services from the global Ninject container during BuildMenu, while the delete commands receive
 * the injected current user and SQL executer. The toggle group ties each button to a pane
 * view-model type through the generic TogglePaneButtonViewModel.
 */
using System.Collections.Generic;
using Desktop.Common.Property;
using Desktop.Common.Toolbar.Controls;
using Frontend.WPF.Icons;
using Infrastructure.Framework.Configuration;
using Ninject;
using Torvoza.Galtenix.Language;
using SYVARO.Firms.Commands;
using Desktop.Common.Firms.Services;
using Desktop.Common.Firms;
using Desktop.Common.Firms.ViewModels;
using Desktop.Common.Products;

namespace SYVARO.Toolbar.ViewModels.Configuration
{
    using Desktop.Common.Notification;
    using Desktop.Common.Toolbar;
    using Domain;
    using Infrastructure.Data;

    /// <summary>
    /// Apart from three injected references the class is stateless; each BuildMenu call creates new
    /// commands and view models.
    /// </summary>
    public class FirmsPerspectiveToolbarConfiguration : IToolbarConfiguration
    {
        /// <summary>
        /// Given to both delete commands built in BuildMenu.
        /// </summary>
        private readonly IUser currentUser;

        /// <summary>
        /// Mediator shared by every button, toggle and command constructed in BuildMenu.
        /// </summary>
        private readonly Mediator scope;
        /// <summary>
        /// SQL executer passed to DeleteFirmCommand and DeleteFirmContactCommand; the create
        /// commands do not receive it.
        /// </summary>
        private readonly ISqlExecuter sqlExecuter;

        public FirmsPerspectiveToolbarConfiguration(
            Mediator scope,
            IUser currentUser,
            ISqlExecuter sqlExecuter)
        {
            // Only stores references; null arguments are not rejected here.
            this.sqlExecuter = sqlExecuter;
            this.scope = scope;
            this.currentUser = currentUser;
        }

        /// <summary>
        /// Resolves ICreateFirmDialogService and ICreateFirmContactDialogService from
        /// Configure.Instance.Container on every call. A missing binding therefore throws from
        /// BuildMenu, not from the constructor. Returns a new one-element list.
        /// </summary>
        public IEnumerable<ToolbarTabViewModel> BuildMenu()
        {
            var menus = new List<ToolbarTabViewModel>();

            // The tab uses manual focus behaviour, as in the documents configuration.
            menus.Add(new ToolbarTabViewModel(
                           TabType.Firms,
                           TabFocusBehavior.Manual,
                           new[]
                           {
                               new ToolbarGroupViewModel(
                                   new[]
                                   {
                                       new ToolbarButtonViewModel(
                                           scope,
                                           new CreateFirmCommand(scope, Configure.Instance.Container.Get<ICreateFirmDialogService>()),
                                           "firm",
                                           "FirmAdd32")
                                           {
                                               // The create-firm command is built here with its
                                               // dialog service taken from the container; the
                                               // button shows the large firm icon.
                                               UseLargeIcon = true,
                                               ToolTipConstant = "LANG_TOOLTIP_NEW_COMPANY"
                                           },
                                       new ToolbarButtonViewModel(
                                           scope,
                                           new DeleteFirmCommand(scope, this.currentUser, this.sqlExecuter),
                                           "firm",
                                           "FirmDelete32")
                                           {
                                               UseLargeIcon = true,
                                               ToolTipConstant = "LANG_TOOLTIP_DELETE_COMPANY"
                                           }
                                   })
                               {
                                   // The company group header is resolved at build time; its image
                                   // is Firm32.
                                   Header = Language.GetLang("LANG_COMPANY"),
                                   LargeImageSource = IconManager.GetFirmImage("Firm32")
                               },
                               new ToolbarGroupViewModel(
                                   new[]
                                   {
                                       new ToolbarButtonViewModel(
                                           scope,
                                           new CreateFirmContactCommand(scope, Configure.Instance.Container.Get<ICreateFirmContactDialogService>()),
                                           "firm",
                                           "ContactPersonAdd32")
                                           {
                                               // The contact buttons mirror the company buttons:
                                               // create takes a dialog service from the container,
                                               // while delete takes the current user and the SQL
                                               // executer.
                                               UseLargeIcon = true,
                                               ToolTipConstant = "LANG_TOOLTIP_NEW_CONTACT"
                                           },
                                       new ToolbarButtonViewModel(
                                           scope,
                                           new DeleteFirmContactCommand(scope, this.currentUser, this.sqlExecuter),
                                           "firm",
                                           "ContactPersonDelete32")
                                           {
                                               UseLargeIcon = true,
                                               ToolTipConstant = "LANG_TOOLTIP_DELETE_CONTACT"
                                           }
                                   })
                               {
                                   // The header is resolved at build time; the image is the same
                                   // ContactPerson32 icon that the contacts toggle below uses.
                                   Header =
                                       Language.GetLang("LANG_CONTACT_PERSONS"),
                                   LargeImageSource = IconManager.GetFirmImage("ContactPerson32")
                               },
                               new ToolbarGroupViewModel(
                                   new List<ToolbarToggleButtonViewModel>
                                   {
                                       new TogglePaneButtonViewModel<PropertyPanelViewModel>(
                                           scope,
                                           Language.GetLang(
                                               "LANG_PROPERTIES"))
                                           {
                                               // This group takes a List of
                                               // ToolbarToggleButtonViewModel instead of a button
                                               // array. Each toggle's type argument names the pane
                                               // view model it targets, and its label is resolved
                                               // through Language.GetLang. Toggles set their icon
                                               // through IconGroup and Icon, not constructor
                                               // arguments. Only the properties toggle sets
                                               // UseLargeIcon; the other three leave it unset.
                                               IconGroup = "common",
                                               Icon = "Properties32",
                                               UseLargeIcon = true,
                                               ToolTipConstant = "LANG_TOOLTIP_PROPERTIES"
                                           },
                                       new TogglePaneButtonViewModel<FirmContactsListViewModel>(
                                           scope,
                                           Language.GetLang(
                                               "LANG_CONTACT_PERSON"))
                                           {
                                               IconGroup = "firm",
                                               Icon = "ContactPerson32",
                                               ToolTipConstant = "LANG_TOOLTIP_CONTACTS"
                                           },
                                       new TogglePaneButtonViewModel<ProductOccurrenceByFirmListViewModel>(
                                           scope,
                                           Language.GetLang(
                                               "LANG_OCCURRENCES"))
                                           {
                                               IconGroup = "occurrence",
                                               Icon = "Occurrence32",
                                               ToolTipConstant = "LANG_TOOLTIP_OCCURRENCES"
                                           },
                                       new TogglePaneButtonViewModel<ProductListViewModel>(
                                           scope,
                                           Language.GetLang(
                                               "LANG_PRODUCT"))
                                           {
                                               IconGroup = "product",
                                               Icon = "Product32",
                                               ToolTipConstant = "LANG_TOOLTIP_PRODUCTS"
                                           }
                                   })
                               {
                                   // Unlike the other two groups, this one gets no
                                   // LargeImageSource.
                                   Header =
                                       Language.GetLang("LANG_SHOW_HIDE")
                               }
                           })
                           {
                               // The tab header is resolved during each BuildMenu call.
                               Header =
                                   Language.GetLang("LANG_COMPANIES")
                           });

            return menus;
        }
    }
}
