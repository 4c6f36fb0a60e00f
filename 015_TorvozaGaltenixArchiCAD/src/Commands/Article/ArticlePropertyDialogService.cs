/*
 * Shows a modal property dialog for an article linked to an external item. Show defers the work
 * through ArchiCADContext.Proxy.ExecuteOnNextContextEntry. The internal method then loads the
 * shared properties provider with the article/item pair and builds a PropertyControlViewModel from
 * that provider's groups and definitions. It opens the dialog and afterwards fires the article
 * edit notification through the mediator scope. The one provider instance is reused and reloaded
 * on every call, so its state always reflects the most recently shown article.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Desktop.Common.Dialogs;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Article
{
    class ArticlePropertyDialogService
    {
        private readonly Mediator scope;
        /// <summary>
        /// Injected once and reused by every dialog; Load replaces its contents each time, so two
        /// dialogs must not rely on it at the same time.
        /// </summary>
        private readonly AcLinkedArticleDisplayablePropertiesProvider propertiesProvider;
        private readonly ILinkedItemDisplayablePropertySaver saver;

        public ArticlePropertyDialogService(Mediator scope, AcLinkedArticleDisplayablePropertiesProvider propertiesProvider, ILinkedItemDisplayablePropertySaver saver)
        {
            this.scope = scope;
            this.propertiesProvider = propertiesProvider;
            this.saver = saver;
        }

        public void Show(Domain.Article article, IExternalItem externalItem)
        {
            // The dialog is not built here; it is queued to run on the next context entry, so Show
            // returns before the dialog appears.
            ArchiCADContext.Proxy.ExecuteOnNextContextEntry(() =>
            {
                ShowArticlePropertyDialogInternal(article, externalItem);
            });
        }

        private void ShowArticlePropertyDialogInternal(Domain.Article article, IExternalItem externalItem)
        {
            // SizeToContent.Manual lets the fixed 700 by 800 size apply; with SaveSize set, the
            // dialog is asked to keep the size the user leaves it at.
            SimplePropertyDialog propertyDialog = new SimplePropertyDialog
            {
                WindowStyle = System.Windows.WindowStyle.SingleBorderWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                SizeToContent = System.Windows.SizeToContent.Manual,
                SaveSize = true,
                Width = 700,
                Height = 800
            };

            // Loading must come before the group collection is read and before LoadItem, because
            // both read from this provider's current item.
            propertiesProvider.Load(LinkedItemBase.Create(externalItem, article));
            var viewModel = new Desktop.Common.Property.PropertyControlViewModel(false);
            var defCol = propertiesProvider.GetDisplayablePropertiesGroupCollection();
            viewModel.ElementsGroups = new Desktop.Common.Property.Model.ElementGroupBuilder().GetGroups(defCol.Groups);
            viewModel.Definitions = defCol.Definitions.ToList();
            // Only definitions that implement IRefreshValueOptions are touched; each is given a
            // one-element array with the article so its value choices match it.
            viewModel.Definitions.OfType<IRefreshValueOptions>().ForEach(d => d.RefreshValueOptions(new []{article}));

            viewModel.LoadItem(new List<IDisplayablePropertiesProvider>{propertiesProvider});

            viewModel.Saved += OnSaved;

            // Clicking save closes the dialog; the Saved handler is wired separately above.
            viewModel.SaveButtonClicked += () => { propertyDialog.Close(); };

            SimplePropertyDialogViewModel dialogViewModel = new SimplePropertyDialogViewModel(propertyDialog, viewModel);

            DialogHelper.ShowDialog(propertyDialog, dialogViewModel, setOwner: true);

            // Fired on every call once ShowDialog returns, with no check on whether anything was
            // saved.
            scope.For<Infrastructure.ORM.IParametricItem>().Edit.FireAfter(article);
        }
        
        private void OnSaved(Desktop.Common.Property.PropertyControlViewModelSaveEventArgs eventArg)
        {
            var updateCachedItems = eventArg.Items
                .Select(g => new{ g, y = g as ILinkedItemDisplayablePropertiesProvider })
                .Where(a => a.y != null)
                .Select(a => a.y.LinkedItem);
        }
    }
}
