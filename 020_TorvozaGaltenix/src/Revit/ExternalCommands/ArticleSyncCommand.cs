/*
 * Opens the article sync dialog for the active Revit document, then adjusts the shared external
 * selection to the article links the dialog left behind. Execute checks the user's equipment
 * rights, loads the current article attribute configuration, gets the view model's collaborators
 * from the container, preselects the type of the first selected element and shows the window
 * modally. After the window closes, SetSelectionAndFocus routes to one of two handlers. These read
 * and replace the selection through the mediator and the selection factory that Execute stored in
 * fields, so the handlers depend on Execute having run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using AddIns.Frontend.WPF;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Infrastructure;
using Infrastructure.DI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Classes;
using IExternalItem = Integration.Concepts.Model.IExternalItem;
using Article = Domain.Article;
using Torvoza.Galtenix.Revit.ArticleSync;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.CategoryConfiguration;
using Torvoza.Galtenix.Revit.Extensions;
using Torvoza.Galtenix.Revit.RevitServices;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.Addins.Syncing;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.Language;
using Container = Frontend.Infrastructure.DI.Container;


namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ArticleSyncCommand : GaltenixCommand
    {
        /// <summary>
        /// Set in Execute and read by the selection handlers after the dialog closes; both fields
        /// stay null until Execute gets past the configuration check.
        /// </summary>
        private Mediator scope;
        private IExternalSelectionFactory selectionFactory;
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // The comparison relies on lower enum values meaning higher rights. Any level
            // numerically above Read is refused, and it returns Succeeded so Revit shows
            // no error.
            if ((int)ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > (int)Domain.PermissionLevel.Read)
            {
                TaskDialog.Show(Language.Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                return Result.Succeeded;
            }

            IDefaultAttributeConfigurationProvider provider = Container.Instance.Get<IDefaultAttributeConfigurationProvider>();
            // The configuration is resolved from the current command data; without one, the
            // command returns Failed before any window opens.
            IAttributeConfigurationExtended actle = provider.GetCurrentArticleAttributeConfiguration(new Wrappers.RevitCommandDataWrapper(data));

            if (actle == null)
            {
                return Result.Failed;
            }
            IItemCategoryAttributeConfigurationProvider itemConfigProvider = Container.Instance.Get<IItemCategoryAttributeConfigurationProvider>();
            IArticleAttributeConfigurationBuilder configBuilderWrite = ArticleAttributeConfigurationBuilder.GetBuilderWrite();
            RevitExternalArticleAttributeManager manager =
                new RevitExternalArticleAttributeManager(data);
            ItemAttributeConfigurationRepository repository =
                    new ItemAttributeConfigurationRepository(manager, configBuilderWrite);
            ICategoryConfigurationGroupFactory factory = Container.Instance.Get<ICategoryConfigurationGroupFactory>();
            // Item category settings come from a repository that reads through a
            // RevitExternalArticleAttributeManager for this command data, combined with the
            // container's provider and group factory.
            var itemTypeAttributeConfigProvider = new MultiConfigStateProvider(repository, itemConfigProvider, factory);

            var classificationEntryColumnBuilderFactory = Container.Instance.Get<Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<ClassificationEntry>>>();
            var categoryAttributeColumnBuilderFactory = Container.Instance.Get<Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Article>>>();

            scope = Container.Instance.Get<Mediator>();
            selectionFactory = Container.Instance.Get<IExternalSelectionFactory>();

            var documentCategoryCache = Container.Instance.Get<IDocumentCategoryCache>();
            var updateColumnBuilderFactory = Container.Instance.Get<Frontend.Infrastructure.IInjectionFactory<IColumnBuilder>>();
            var attributeConfigurationEditViewModelFactory =
                Container.Instance.Get<System.Lazy<IAttributeConfigurationEditViewModelFactory>>();
            try
            {
                using (var vm = new ArticleSyncViewModel(data,
                    documentCategoryCache,
                    actle,
                    classificationEntryColumnBuilderFactory,
                    categoryAttributeColumnBuilderFactory,
                    updateColumnBuilderFactory,
                    attributeConfigurationEditViewModelFactory,
                    Container.Instance.Get<Infrastructure.Preferences.IUserPreferenceService>(),
                    Container.Instance.Get<Infrastructure.ORM.IDbItemBuilderFactory>(),
                    itemTypeAttributeConfigProvider,
                    Container.Instance.Get<Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory>(),
                    Container.Instance.Get<Frontend.WPF.Services.IMessageBoxService>(),
                    Container.Instance.Get<Frontend.Controls.WPF.Lists.IListExporter>()))
                {
                    // Only the first selected object counts; with nothing selected,
                    // SelectedRevitFamilySymbol is left unset.
                    var familyInstance = RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).FirstOrDefault();
                    if (familyInstance != null)
                    {
                        vm.SelectedRevitFamilySymbol = familyInstance.GetElementType();
                    }
                    ArticleSyncWindow wnd = new ArticleSyncWindow { LoadedCommand = vm.LoadedCommand };
                    // The dialog is modal, so the next line runs only after the window closes.
                    DialogHelper.ShowDialog(wnd, vm, true);

                    // Runs inside the using block, so LinkedArticles is read before the view model
                    // is disposed.
                    SetSelectionAndFocus(vm.LinkedArticles);
                }

            }
            catch (Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.ModelNameNotSetException)
            {
				// When a configuration needs a model name, the options window opens with the
				// active document after this warning, and the command still returns Succeeded.
				System.Windows.MessageBox.Show(Language.Language.GetLang("LANG_THE_CONFIGURATION_YOU_ARE_USING_REQUIRES_A_MODEL"), Language.Language.GetLang("LANG_MODEL_NAME_IS_REQUIRED"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                DialogHelper.StaticShowModalDialog(new OptionsWindow(), new ViewModel.OptionsWindowViewModel(commandData.Application.ActiveUIDocument.Document));
            }
            return Result.Succeeded;
        }

        private void SetSelectionAndFocus(IEnumerable<LinkedItemBase<RevitElementType, Article>> linkedArticles)
        {
            // An empty selection leaves everything unchanged. If every entry is linked,
            // HandleLinkedSelection runs; any unlinked entry, even in a mixed selection, sends it
            // to HandleNonLinkedSelection.
            var selection = Scope.For<ExternalSelection>().Selection.Get();
            if (selection.Empty())
                return;

            if (selection.All(sel => sel.IsLinked))
            {
                HandleLinkedSelection(linkedArticles);
                return;
            }

            HandleNonLinkedSelection(linkedArticles);
        }

        private void HandleNonLinkedSelection(IEnumerable<LinkedItemBase<RevitElementType, Article>> linkedArticles)
        {
            List<RevitElementType> selectedElementTypes = new List<RevitElementType>();
            ReadOnlyCollection<ExternalSelection> extSelection = scope.For<ExternalSelection>().Selection.Get();

            // Only the first entry is used. A type entry is taken as it is and an instance
            // contributes its element type; any other element leaves the list empty, so nothing
            // matches and the selection stays as it was.
            ExternalSelection selection = extSelection.First();
            if (selection.Item.ExternalElement is RevitElementType revitElementType)
            {
                selectedElementTypes.Add(revitElementType);
            }
            else if (selection.Item.ExternalElement is RevitInstance instance)
            {
                selectedElementTypes.Add((RevitElementType)instance.ElementType);
            }

            // Find the matching linked items
            List<LinkedItemBase<RevitElementType, Article>> linkedArt = linkedArticles.Where(la => selectedElementTypes.Contains(la.ExternalElement)).ToList();
            if (linkedArt.Any())
            { // When there are linked items then reset the selection so that all linked instances appear selected
                // The new selection is built from every linked article whose external element is
                // that type. For example, one type linked to two articles gives a selection
                // covering both links.
                scope.For<ExternalSelection>().Selection.Set(selectionFactory.Create(linkedArt));
            }
        }

        private void HandleLinkedSelection(IEnumerable<LinkedItemBase<RevitElementType, Article>> linkedArticles)
        {
            var linkedArts = linkedArticles.AsList();
            var selection = scope.For<ExternalSelection>().Selection.Get();
            var currentExtSelection = selection.FirstOrDefault();
            if (currentExtSelection == null)
                return;
            // For an instance whose element type is not found in the linked list, the selection is
            // rebuilt from the instance plus a new linked item made from the type's external
            // element. A type that is already linked leaves the selection as it is.
            if (currentExtSelection.IsInstanceSelection())
            {
                if (!linkedArts.Contains(currentExtSelection.ElementType))
                {
                    var linkedItem = LinkedItemBase.Create<IExternalItem, IParametricItem>(currentExtSelection.ElementType.ExternalElement);
                    var extSelection = selectionFactory.Create(currentExtSelection.Item.ExternalElement, linkedItem);

                    scope.For<ExternalSelection>().Selection.Set(extSelection);
                }
            }
            else if (currentExtSelection.IsElementTypeSelection())
            {
                // For a type selection that is not among the linked articles, the selection is
                // replaced by one made from the external element alone; a linked type is left
                // unchanged.
                if (!linkedArts.Contains(currentExtSelection.Item))
                {
                    var extSelection = selectionFactory.Create(currentExtSelection.Item.ExternalElement);

                    scope.For<ExternalSelection>().Selection.Set(extSelection);
                }
            }
        }
    }
}
