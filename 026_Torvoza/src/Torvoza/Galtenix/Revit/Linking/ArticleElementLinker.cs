/*
 * Links a selected Revit element type or instance to a Galtenix article by opening an article-sync
 * dialog, then reselects the linked items. CanLink admits only the exact wrapper types
 * RevitElementType and RevitInstance, and Link checks this again before it resolves the underlying
 * Revit element. The dialog work is deferred to a one-time task handed to GaltenixRevitPlugin.
 * That task receives the UI application and builds the command data, the configuration repository
 * and the view model. After the dialog call returns, the linked articles go to
 * SetSelectionAndFocus, which rewrites the ExternalSelection held in the shared Mediator scope,
 * either as linked types or as instance and type pairs.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Common;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common.AttributeConfiguration;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Frontend.WPF.View;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Model;
using Languages;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.ArticleSync;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.CategoryConfiguration;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.Wrappers;
using ArticleAttributeConfigurationBuilder = Torvoza.Galtenix.Revit.Classes.ArticleAttributeConfigurationBuilder;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;

#endregion

namespace Torvoza.Galtenix.Revit.Linking
{
    using Language = Languages.Language;
    /// <summary>
    /// The Lazy dependencies are resolved inside the deferred task or passed on unresolved, so
    /// nothing behind them is created until a link actually runs.
    /// </summary>
    internal class ArticleElementLinker : IElementLinker
    {
        private readonly Lazy<IDefaultAttributeConfigurationProvider> _defaultAttributeConfigurationProvider;
        private readonly Lazy<IItemCategoryAttributeConfigurationProvider> _itemCategoryAttributeConfigurationProvider;
        private readonly Lazy<ICategoryConfigurationGroupFactory> _categoryConfigurationGroupFactory;
        /// <summary>
        /// Mediator whose ExternalSelection channel is read to decide how to reselect, and then
        /// overwritten with the linked entries.
        /// </summary>
        private readonly Mediator scope;
        /// <summary>
        /// Builds the ExternalSelection entries that replace the current selection once the dialog
        /// is done.
        /// </summary>
        private readonly IExternalSelectionFactory _externalSelectionFactory;
        private readonly IInjectionFactory<IColumnBuilder<ClassificationEntry>> _classificationEntryColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder<Article>> _articleColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder> _externalOnlyColumnBuilderFactory;
        private readonly Lazy<IAttributeConfigurationEditViewModelFactory> _configurationEditorFactory;
        private readonly IUserPreferenceService _userPreferenceService;
        private readonly IDbItemBuilderFactory _itemMapperBuilderFactory;
        private readonly Lazy<IUserPermission> _userPermissions;
        private readonly IItemPropertyMapperFactory _itemPropertyMapperFactory;
        private readonly IListExporter _listExporter;

        public ArticleElementLinker(Lazy<IDefaultAttributeConfigurationProvider> defaultAttributeConfigurationProvider, Lazy<IItemCategoryAttributeConfigurationProvider> itemCategoryAttributeConfigurationProvider, Lazy<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory, Mediator scope, IExternalSelectionFactory externalSelectionFactory, IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory, IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory, IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory, Lazy<IAttributeConfigurationEditViewModelFactory> configurationEditorFactory, IUserPreferenceService userPreferenceService, IDbItemBuilderFactory itemMapperBuilderFactory, Lazy<IUserPermission> userPermissions, IItemPropertyMapperFactory itemPropertyMapperFactory, IListExporter listExporter)
        {
            _defaultAttributeConfigurationProvider = defaultAttributeConfigurationProvider;
            _itemCategoryAttributeConfigurationProvider = itemCategoryAttributeConfigurationProvider;
            _categoryConfigurationGroupFactory = categoryConfigurationGroupFactory;
            this.scope = scope;
            _externalSelectionFactory = externalSelectionFactory;
            _classificationEntryColumnBuilderFactory = classificationEntryColumnBuilderFactory;
            _articleColumnBuilderFactory = articleColumnBuilderFactory;
            _externalOnlyColumnBuilderFactory = externalOnlyColumnBuilderFactory;
            _configurationEditorFactory = configurationEditorFactory;
            _userPreferenceService = userPreferenceService;
            _itemMapperBuilderFactory = itemMapperBuilderFactory;
            _userPermissions = userPermissions;
            _itemPropertyMapperFactory = itemPropertyMapperFactory;
            _listExporter = listExporter;
        }

        /// <summary>
        /// The runtime type is compared exactly, so subclasses of RevitElementType or RevitInstance
        /// are rejected, and a null selection throws on GetType.
        /// </summary>
        public bool CanLink(IExternalItem selection)
        {
            return new[] { typeof(RevitElementType), typeof(RevitInstance) }.Contains(selection.GetType());
        }

        public void Link(IExternalItem selection)
        {
            // This guard is what lets GetSelectedElement assume one of the two known wrapper
            // types, so it never hands back null here.
            if (!CanLink(selection))
            {
                return;
            }

            // The element is resolved before the task is enqueued, so the task captures the Revit
            // Element rather than the wrapper.
            Element element = GetSelectedElement(selection);

            // The body runs later with the UI application, and Link returns without waiting for
            // it.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                RevitIdlingCommandData commandData = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);
                if (_userPermissions.Value.EquipmentRights > Domain.PermissionLevel.ReadOnly)
                {
                    TaskDialog.Show(Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                    return;
                }
                // A null configuration ends the task silently, without showing any dialog.
                IAttributeConfigurationExtended attributeConfiguration = _defaultAttributeConfigurationProvider.Value.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(commandData));
                if (attributeConfiguration == null)
                {
                    return;
                }

                // These objects are built from command data taken at task time, so the dialog
                // works against the document that is active when the task runs, not when Link was
                // called.
                IArticleAttributeConfigurationBuilder currentBuilder = ArticleAttributeConfigurationBuilder.GetBuilderWrite();
                RevitExternalArticleAttributeManager revitExternalArticleAttributeManagerWrite = new RevitExternalArticleAttributeManager(commandData);
                ItemAttributeConfigurationRepository attributeConfigurationRepositoryWrite = new ItemAttributeConfigurationRepository(revitExternalArticleAttributeManagerWrite, currentBuilder);
                MultiConfigStateProvider configStateProvider = new MultiConfigStateProvider(attributeConfigurationRepositoryWrite, _itemCategoryAttributeConfigurationProvider.Value, _categoryConfigurationGroupFactory.Value);
                IDocumentCategoryCache documentCategoryCache = Container.Instance.Get<IDocumentCategoryCache>();
                try
                {
                    // The using block disposes the view model only after the dialog has returned
                    // and LinkedArticles has been read to update the selection.
                    using (ArticleSyncViewModel current = new ArticleSyncViewModel(commandData, documentCategoryCache, attributeConfiguration, _classificationEntryColumnBuilderFactory, _articleColumnBuilderFactory, _externalOnlyColumnBuilderFactory, _configurationEditorFactory, _userPreferenceService, _itemMapperBuilderFactory, configStateProvider, _itemPropertyMapperFactory, new MessageBoxService(), _listExporter))
                    {
                        // An instance is replaced by its ElementType through GetElementType, so
                        // the dialog always starts from an ElementType, e.g. picking a wall
                        // instance opens the sync for that wall's type.
                        current.SelectedRevitFamilySymbol = element as ElementType ?? element.GetElementType();
                        ArticleSyncWindow child = new ArticleSyncWindow
                        {
                            LoadedCommand = current.LoadedCommand
                        };
                        DialogHelper.StaticShowModalDialog(child, current);
                        // Runs after the dialog call returns, so the selection reflects whatever
                        // links the user made in the dialog.
                        SetSelectionAndFocus(current.LinkedArticles);
                    }
                }
                catch (ModelNameNotSetException)
                {
                    // This path does no linking: the user is told that a model name is required
                    // and is taken to the options window to set one.
                    MessageBox.Show(Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"), Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    DialogHelper.StaticShowModalDialog(new OptionsWindow(), new OptionsWindowViewModel(commandData.Document));
                }
            });
        }

        /// <summary>
        /// Returns null for any other wrapper type; Link only calls this after CanLink has passed.
        /// </summary>
        private static Element GetSelectedElement(IExternalItem selectedItem)
        {
            Element selectedElement = null;
            //only Types and Instances can be children
            if (selectedItem is RevitElementType selectedElementType)
            {
                selectedElement = selectedElementType.RevitElement;
            }
            else if (selectedItem is RevitInstance revitInstance)
            {
                selectedElement = revitInstance.RevitElement;
            }
            return selectedElement;
        }

        /// <summary>
        /// Only the first selection entry decides the mode. An element type leads to reselecting
        /// the matching linked articles, an instance leads to rebuilding every entry, and an empty
        /// selection leaves everything unchanged.
        /// </summary>
        private void SetSelectionAndFocus(IEnumerable<LinkedItemBase<RevitElementType, Article>> linkedArticles)
        {
            // Materialised once, because it is searched again for each selection entry.
            var linkedArticlesAsList = linkedArticles.AsList();
            //validate selection and select all linked Elements
            ReadOnlyCollection<ExternalSelection> selection = scope.For<ExternalSelection>().Selection.Get();
            ExternalSelection firstSelection = selection.FirstOrDefault();
            if (firstSelection == null)
            {
                return;
            }
            if (firstSelection.Item.ExternalElement is RevitElementType revitElementType1)
            {
                SelectLinkedElementTypes(revitElementType1, linkedArticlesAsList);
            }
            else if (firstSelection.Item.ExternalElement is RevitInstance)
            {
                SelectLinkedInstances(selection, linkedArticlesAsList);
            }
        }

        /// <summary>
        /// Each selected instance is matched through its element type, e.g. three instances of one
        /// linked type all pick up that type's article. The new selection pairs each instance with
        /// that article's item, or with no item when none matched.
        /// </summary>
        private void SelectLinkedInstances(ReadOnlyCollection<ExternalSelection> selection, IList<LinkedItemBase<RevitElementType, Article>> linkedArticlesAsList)
        {
            List<ExternalSelection> externalSelections = new List<ExternalSelection>();
            foreach (ExternalSelection externalSelection in selection)
            {
                //find linked element
                LinkedItemBase<RevitElementType, Article> linkedArticle = linkedArticlesAsList.FirstOrDefault(la => la.ExternalElement.Id.TechnicalEquals(externalSelection.ElementType.ExternalElement.Id));
                // When no article matched, the element type is wrapped as an unlinked item, so
                // each new entry still carries its type.
                ILinkedItem<IExternalItem, IParametricItem> linkedElementType = linkedArticle != null
                    ? linkedArticle
                    : LinkedItemBase.Create<IExternalItem, IParametricItem>(externalSelection.ElementType.ExternalElement);
                //create new Selection
                externalSelections.Add(_externalSelectionFactory.Create(LinkedItemBase.Create<IExternalItem, IParametricItem>(externalSelection.Item.ExternalElement, linkedArticle?.GaltenixItem), linkedElementType));
            }
            //select them
            scope.For<ExternalSelection>().Selection.Set(externalSelections);
        }

        private void SelectLinkedElementTypes(RevitElementType revitElementType1, IList<LinkedItemBase<RevitElementType, Article>> linkedArticlesAsList)
        {
            // Static object.Equals tolerates null on either side, and only entries whose external
            // element equals the selected type are kept.
            var selectionToSet = linkedArticlesAsList.Where(la => Equals(revitElementType1, la.ExternalElement)).ToList();
            // When no linked entry matches, the previous selection is left as it was.
            if (selectionToSet.Any())
            {
                scope.For<ExternalSelection>().Selection.Set(_externalSelectionFactory.Create(selectionToSet));
            }
        }
    }
}
