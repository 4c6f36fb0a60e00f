/*
 * Loads ExistingEquipment rows into the list base class, always filtered by the current project
 * and, when an article is selected, by that article as well. At first load it uses the article
 * already selected in the scope; after that, each article selection event reloads the list.
 * Handlers are added in OnSubscribeToEvents and removed in OnUnsubscribeFromEvents. The context
 * menu is rebuilt from the selected rows each time it is read.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Common.ExistingEquipments
{
    /// <summary>
    /// The existing equipment pane (shown by CreateExistingEquipmentCommand in the articles
    /// perspective): the project's existing equipment of the selected article, or all of it when no
    /// article is selected; equipment added, edited or deleted elsewhere is shown at once. Its
    /// context menu opens or deletes the selected equipment.
    /// </summary>
    public class ExistingEquipmentListViewModel : ListViewModel<ExistingEquipment>
    {
        private readonly ExistingEquipmentListViewModelContextMenuItemsProvider contextMenuItemsProvider;

        public ExistingEquipmentListViewModel(Mediator scope, ParametricItemListConfiguration configuration, IPerspectiveModule module, IProject project,
            IColumnBuilder<ExistingEquipment> columnBuilder, ITitleGenerationRules titleGenerationRules, IDbItemBuilderFactory itemMapperBuilderFactory, IListExporter listExporter,
            ExistingEquipmentListViewModelContextMenuItemsProvider contextMenuItemsProvider)
            : base(scope, configuration, project, module, itemMapperBuilderFactory, columnBuilder, titleGenerationRules,
                new ParametricItemViewModelFactory<ExistingEquipment, ParametricItemListItemViewModel<ExistingEquipment>>(), listExporter)
        {
            this.contextMenuItemsProvider = contextMenuItemsProvider;
        }

        public override IList<ContextMenuItemViewModel> ContextMenuItems => contextMenuItemsProvider.GetMenuItems(Selection.SelectedItems).ToList();

        public override string PaneName => Language.GetLang("LANG_EXISTING_EQUIPMENT");

        protected override void OnInitialDataLoad()
        {
            base.OnInitialDataLoad();
            // Only the first selected article counts; with none selected, FirstOrDefault gives
            // null and all of the project's equipment is loaded.
            ShowEquipmentOf(Scope.For<Article>().Selection.Get().FirstOrDefault());
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            SelectionEventHandler.Add<Article>(OnArticleSelected);
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            // Removes every Article handler, not just OnArticleSelected.
            SelectionEventHandler.RemoveAllHandlersFor<Article>();
        }

        protected override void SetInitialDefaultColumns(IColumnBuilder<ExistingEquipment> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(x => x.Name);
            columnBuilder.SetDefaultColumn(x => x.Code);
            columnBuilder.SetDefaultColumn(x => x.RegistrationNumber);
            columnBuilder.SetDefaultColumn(x => x.CurrentRoom);
            columnBuilder.SetDefaultColumn(x => x.Status);
        }

        private void OnArticleSelected(IList<Article> selectedArticles)
        {
            // With several articles selected, only the first one filters the list.
            ShowEquipmentOf(selectedArticles.FirstOrDefault());
        }

        private void ShowEquipmentOf(Article article)
        {
            // The title is updated first, so it follows the selection even when the list is then
            // cleared.
            TitleController.UpdateSelectionTitleBasedOn(new List<Article> { article });
            // The project restriction is always applied; with a null article it is the whole
            // filter.
            var filter = DbFilter.For<ExistingEquipment>(f => f.Where(x => x.ProjectId).IsEqualTo(Project.Id));
            if (article != null)
            {
                // A new article has no stored equipment yet.
                if (article.IsNew)
                {
                    ClearList();
                    return;
                }
                // Combined with And; e.g. project 7 and article A give only A's equipment within
                // project 7.
                filter = filter.And(DbFilter.For<ExistingEquipment>(f => f.Where(x => x.Article).IsEqualTo(article)));
            }
            Load(filter);
        }
    }
}
