/*
 * Links a selected Revit element type or instance to articles by opening the article sync dialog,
 * then writes the resulting links back into the shared external selection. Link hands the work to
 * a one-time plugin task. That task checks the user's equipment permission, loads the current
 * article configuration and assembles the repository and configuration providers the view model
 * needs. After the modal dialog closes, the linked articles decide the new selection: for a type,
 * its matching links; for instances, one entry per selected instance paired with its type's
 * article. A missing model name opens the options window instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Common;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Notification;
using Frontend.WPF;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure;
using Infrastructure.DI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.ArticleSync;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.CategoryConfiguration;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.Linking
{
    internal class ArticleElementLinker : IElementLinker
    {
        /// <summary>
        /// The Lazy dependencies are read through Value only inside the queued task. They are
        /// therefore resolved when a link actually runs, not when the linker is built.
        /// </summary>
        private readonly Lazy<IDefaultAttributeConfigurationProvider> defaultAttributeConfigurationProvider;
        private readonly Lazy<IItemCategoryAttributeConfigurationProvider> itemCategoryAttributeConfigurationProvider;
        private readonly Lazy<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory;
        /// <summary>
        /// Mediator whose ExternalSelection channel is read for the current selection and
        /// overwritten with the linked result.
        /// </summary>
        private readonly Mediator scope;
        private readonly IExternalSelectionFactory externalSelectionFactory;
        private readonly IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory;
        private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configurationEditorFactory;
        private readonly Lazy<IUserPermission> userPermissions;

        public ArticleElementLinker(
            Lazy<IDefaultAttributeConfigurationProvider> defaultAttributeConfigurationProvider,
            Lazy<IItemCategoryAttributeConfigurationProvider> itemCategoryAttributeConfigurationProvider,
            Lazy<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory,
            Mediator scope,
            IExternalSelectionFactory externalSelectionFactory,
            IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory,
            Lazy<IAttributeConfigurationEditViewModelFactory> configurationEditorFactory,
            Lazy<IUserPermission> userPermissions
        )
        {
            this.defaultAttributeConfigurationProvider = defaultAttributeConfigurationProvider;
            this.itemCategoryAttributeConfigurationProvider = itemCategoryAttributeConfigurationProvider;
            this.categoryConfigurationGroupFactory = categoryConfigurationGroupFactory;
            this.scope = scope;
            this.externalSelectionFactory = externalSelectionFactory;
            this.classificationEntryColumnBuilderFactory = classificationEntryColumnBuilderFactory;
            this.articleColumnBuilderFactory = articleColumnBuilderFactory;
            this.externalOnlyColumnBuilderFactory = externalOnlyColumnBuilderFactory;
            this.configurationEditorFactory = configurationEditorFactory;
            this.userPermissions = userPermissions;
        }

        public bool CanLink(IExternalItem selection)
        {
            // This compares exact runtime types, so a subclass of either wrapper is rejected. A
            // null selection throws on GetType.
            return new[] {typeof(RevitElementType), typeof(RevitInstance)}.Contains(selection.GetType());
        }

        public void Link(IExternalItem selection)
        {
            if (!CanLink(selection))
            {
                return;
            }
            // The Revit element is taken from the selection now, before queueing, so the task
            // works on the item passed to this call.
            var element = GetSelectedElement(selection);
            // The body runs as a one-time task that receives the UI application, and it uses the
            // document that is active there. Link itself returns right after queueing.
            GaltenixRevitPlugin.EnqueueOneTimeTask(
                ui =>
                {
                    var revitCommandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                    // Permission levels are compared as ordered enum values. Any value ordered
                    // after Editor gets the permission dialog and stops; Editor and values before
                    // it continue.
                    if (userPermissions.Value.EquipmentRights > EquipmentPermission.Editor)
                    {
                        TaskDialog.Show(
                            Language.Language.GetLang("LANG_INSUFICIENT_PERMISSION"),
                            Language.Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION")
                        );
                        return;
                    }
                    var currentArticleConfig =
                        defaultAttributeConfigurationProvider.Value
                            .GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(revitCommandData));
                    // A missing article configuration ends the task without any message from this
                    // method.
                    if (currentArticleConfig == null)
                    {
                        return;
                    }
                    // The write builder, the Revit attribute manager and the repository are
                    // created new for each link, all bound to this task's command data.
                    // MultiConfigStateProvider combines that repository with the category
                    // configuration sources.
                    var builder = ArticleAttributeConfigurationBuilder.GetBuilderWrite();
                    var externalArticleAttributeManager = new RevitExternalArticleAttributeManager(revitCommandData);
                    var articleConfigurationRepository =
                        new ItemAttributeConfigurationRepository(externalArticleAttributeManager, builder);
                    var configProvider = new MultiConfigStateProvider(
                        articleConfigurationRepository,
                        itemCategoryAttributeConfigurationProvider.Value,
                        categoryConfigurationGroupFactory.Value
                    );
                    // The category cache is taken from the global container, not from the
                    // constructor.
                    var documentCategoryCache =
                        Container.Instance
                            .Get<IDocumentCategoryCache>();
                    try
                    {
                        // The using block disposes the view model only after the dialog has closed
                        // and the selection has been rebuilt from its LinkedArticles.
                        using (
                            var vm = new ArticleSyncViewModel(
                                revitCommandData,
                                documentCategoryCache,
                                currentArticleConfig,
                                classificationEntryColumnBuilderFactory,
                                articleColumnBuilderFactory,
                                externalOnlyColumnBuilderFactory,
                                configurationEditorFactory,
                                configProvider
                            )
                        )
                        {
                            // An element type is used as it is; for an instance, its element type
                            // is looked up instead.
                            vm.SelectedRevitFamilySymbol = element as ElementType ?? element.GetElementType();
                            var window = new ArticleSyncWindow {LoadedCommand = vm.LoadedCommand};
                            window.StaticShowModalDialog(vm);
                            // This runs after the modal dialog returns, so the links made in the
                            // dialog drive the new selection.
                            SetSelectionAndFocus(vm.LinkedArticles);
                        }
                    }
                    catch (ModelNameNotSetException)
                    {
                        MessageBox.Show(
                            Language.Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"),
                            Language.Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Exclamation
                        );
                        // Reached when the configuration needs a model name. The user is warned,
                        // the options window opens modally, and the selection is left unchanged.
                        var window = new OptionsWindow();
                        var optionsWindowViewModel = new OptionsWindowViewModel(revitCommandData.Document);
                        window.StaticShowModalDialog(optionsWindowViewModel);
                    }
                },
                EmptyTaskOwner.Instance
            );
        }

        /// <summary>
        /// Returns the wrapped Revit element for the two accepted wrapper types and null for any
        /// other item.
        /// </summary>
        private static Element GetSelectedElement(IExternalItem selectedItem)
        {
            Element revitElement = null;
            switch (selectedItem)
            {
                case RevitElementType revitElementType:
                    revitElement = revitElementType.RevitElement;
                    break;
                case RevitInstance revitInstance:
                    revitElement = revitInstance.RevitElement;
                    break;
            }

            return revitElement;
        }

        /// <summary>
        /// Only the first entry of the current selection decides the mode. An element type
        /// reselects its linked articles, and an instance rebuilds every selected entry. An empty
        /// selection changes nothing.
        /// </summary>
        private void SetSelectionAndFocus(IEnumerable<LinkedItemBase<RevitElementType, Article>> linkedArticles)
        {
            // The links are turned into a list because they are searched once for each selected
            // instance.
            var linkedArticlesAsList = linkedArticles.AsList();
            var selection = scope.For<ExternalSelection>().Selection.Get();
            var linkedItem = selection.FirstOrDefault();
            if (linkedItem == null)
            {
                return;
            }
            switch (linkedItem.Item.ExternalElement)
            {
                case RevitElementType revitElementType1:
                    SelectLinkedElementTypes(revitElementType1, linkedArticlesAsList);
                    break;
                case RevitInstance _:
                    SelectLinkedInstances(selection, linkedArticlesAsList);
                    break;
            }
        }

        /// <summary>
        /// Builds one new selection entry per selected entry, in the same order. Each entry's type
        /// is matched to a link by technical id equality. With a match, the instance is paired with
        /// that article and the type side is the link itself; without one, both sides carry a null
        /// article. For example, two instances of a type linked in the dialog plus one of an
        /// unlinked type give three entries, the last one unlinked.
        /// </summary>
        private void SelectLinkedInstances(
            ReadOnlyCollection<ExternalSelection> selection,
            IList<LinkedItemBase<RevitElementType, Article>> linkedArticlesAsList
        )
        {
            var externalSelections = new List<ExternalSelection>();
            foreach (var externalSelection in selection)
            {
                var foundArticle = linkedArticlesAsList
                    .FirstOrDefault(la => la.ExternalElement.Id.TechnicalEquals(externalSelection.ElementType.ExternalElement.Id));
                ILinkedItem<IExternalItem, IParametricItem> linkedElementType =
                    foundArticle ?? LinkedItemBase.Create<IExternalItem, IParametricItem>(
                        externalSelection.ElementType.ExternalElement,
                        null
                    );
                var externalListViewSelectable = externalSelectionFactory.Create(
                    LinkedItemBase.Create<IExternalItem, IParametricItem>(
                        externalSelection.Item.ExternalElement,
                        foundArticle?.GaltenixItem
                    ),
                    linkedElementType
                );
                externalSelections.Add(externalListViewSelectable);
            }
            // The whole selection is replaced in one call, not entry by entry.
            scope.For<ExternalSelection>().Selection.Set(externalSelections);
        }

        /// <summary>
        /// Keeps only links whose Revit type equals the selected type under Equals. If none match,
        /// the existing selection stays as it was.
        /// </summary>
        private void SelectLinkedElementTypes(
            RevitElementType revitElementType1,
            IList<LinkedItemBase<RevitElementType, Article>> linkedArticlesAsList
        )
        {
            var foundArticles = linkedArticlesAsList
                .Where(la => Equals(revitElementType1, la.ExternalElement))
                .ToList();
            if (foundArticles.Any())
            {
                scope.For<ExternalSelection>().Selection
                    .Set(externalSelectionFactory.Create(foundArticles));
            }
        }
    }
}
