/*
 * Shows a modal property dialog for an article paired with a Revit element type and saves edits
 * through the Revit saver. Show only queues the work as a one-time plugin task. That task resolves
 * the element type, loads the shared article provider and builds the property view model. It then
 * shows the dialog through the dialog helper and raises the article edit event. Saved items go to
 * the saver together with the UI application the task received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Autodesk.Revit.UI;
using Desktop.Common.Dialogs;
using Desktop.Common.Property;
using Desktop.Common.Property.Model;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    internal class ShowArticlePropertyDialog : IShowArticlePropertyDialog
    {
        private readonly Mediator scope;
        /// <summary>
        /// One provider instance serves every dialog, and each call loads it with the current
        /// article before reading definitions from it.
        /// </summary>
        private readonly RevitArticleDisplayablePropertiesProvider propertiesProvider;
        private readonly IDialogHelper dialogHelper;
        private readonly RevitItemDisplayablePropertySaver saver;

        public ShowArticlePropertyDialog(Mediator scope, RevitArticleDisplayablePropertiesProvider propertiesProvider,
            IDialogHelper dialogHelper, RevitItemDisplayablePropertySaver saver)
        {
            this.scope = scope;
            this.propertiesProvider = propertiesProvider;
            this.dialogHelper = dialogHelper;
            this.saver = saver;
        }

        public void Show(Article article, Integration.Concepts.Model.IExternalItem externalItem)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui => { ShowArticlePropertyDialogInternal(ui, article, externalItem); },
                EmptyTaskOwner.Instance, null, false);
        }

        private void ShowArticlePropertyDialogInternal(UIApplication ui, Article article, Integration.Concepts.Model.IExternalItem externalItem)
        {
            // An instance is reduced to its element type, so the dialog always edits type-level
            // properties. The cast throws if the instance's ElementType is not a RevitElementType,
            // and any other external item kind throws ArgumentException.
            RevitElementType revitElementType;
            if (externalItem is RevitInstance)
            {
                revitElementType = (RevitElementType)((RevitInstance)externalItem).ElementType;
            }
            else
            {
                if (externalItem is RevitElementType)
                    revitElementType = (RevitElementType)externalItem;
                else
                    throw new ArgumentException();
            }

            var propertyDialog = new SimplePropertyDialog
            {
                WindowStyle = System.Windows.WindowStyle.SingleBorderWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                SizeToContent = System.Windows.SizeToContent.Manual,
                SaveSize = true,
                Width = 700,
                Height = 800
            };
            propertiesProvider.Load(LinkedItemBase.Create(revitElementType, article));
            var propertyControlViewModel = new PropertyControlViewModel(false);
            var definitions = propertiesProvider.GetDisplayablePropertiesGroupCollection();
            propertyControlViewModel.ElementsGroups =
                new ElementGroupBuilder().GetGroups(definitions.Groups);
            propertyControlViewModel.Definitions = definitions.Definitions.ToList();
            // Definitions that carry value options are refreshed with just this article, so their
            // choices match it before the item is loaded.
            propertyControlViewModel.Definitions.OfType<IRefreshValueOptions>().ForEach(d =>
            {
                d.RefreshValueOptions(new[] {article});
            });
            propertyControlViewModel.LoadItem(new List<IDisplayablePropertiesProvider> {propertiesProvider});
            propertyControlViewModel.Saved += eventArgs => OnSaved(eventArgs, ui);
            // Clicking save closes the dialog window.
            propertyControlViewModel.SaveButtonClicked += () => { propertyDialog.Close(); };

            var pdvm = new SimplePropertyDialogViewModel(propertyDialog, propertyControlViewModel);
            dialogHelper.ShowModalDialogWithoutFadeBackground(propertyDialog, pdvm);
            // Fires the edit-after event for the article once the dialog helper call returns, with
            // no check on whether anything was saved.
            scope.For<IParametricItem>().Edit.FireAfter(article);
        }

        /// <summary>
        /// Keeps only the saved items that are linked-item providers and takes their linked items.
        /// It then hands that list, the event args and the UI application to the saver's idle-save
        /// routine.
        /// </summary>
        private void OnSaved(PropertyControlViewModelSaveEventArgs eventArg, UIApplication ui)
        {
            var linkedItems =
                eventArg.Items.Select(x => new {x, y = x as ILinkedItemDisplayablePropertiesProvider})
                    .Where(a => a.y != null)
                    .Select(a => a.y.LinkedItem);
            saver.OnIdleSaved(ui, linkedItems.ToList(), eventArg);
        }
    }
}
