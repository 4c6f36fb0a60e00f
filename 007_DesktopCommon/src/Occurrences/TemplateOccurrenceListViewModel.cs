/*
 * Lists the template occurrences of the currently selected article. An article selection, or an
 * initial selection found at first data load, goes to ShowTemplateOccurrences. That method updates
 * the pane title. It clears the list for no article or a new article, and skips reloading when the
 * same article id is already shown. Otherwise it loads rows filtered by that article. The
 * selectedArticle field is the shared state behind that skip. Article selection handlers are added
 * in the constructor and on subscribe, and all of them are removed on unsubscribe. Rows sort by
 * room template function number by default.
 */
using Desktop.Common.MainViews;
using Desktop.Common.Lists;
using Desktop.Common.PaneTitles;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Desktop.Common.Occurrences
{
    public class TemplateOccurrenceListViewModel : ListViewModel<TemplateOccurrence>
    {
        /// <summary>
        /// The article whose occurrences were last requested. It is null after clearing, and it is
        /// compared only by Id.
        /// </summary>
        private Article selectedArticle;

        public TemplateOccurrenceListViewModel(Mediator scope, ParametricItemListConfiguration configuration, IPerspectiveModule module, IProject project, IColumnBuilder<TemplateOccurrence> columnBuilder, ITitleGenerationRules titleGenerationRules, Infrastructure.ORM.IDbItemBuilderFactory itemMapperBuilderFactory, IListExporter listExporter)
            : base(scope, configuration, project, module, itemMapperBuilderFactory, columnBuilder, titleGenerationRules, new ParametricItemViewModelFactory<TemplateOccurrence, ParametricItemListItemViewModel<TemplateOccurrence>>(), listExporter)
        {
            // Used only to resolve the string id of the nested sort property below.
            IItemPropertyMapper<TemplateOccurrence> templateOccurrenceMapper = LegacyItemPropertyMapperFactory.Create<TemplateOccurrence>();

            SelectionEventHandler.Add<Article>(OnArticleSelected);

            SortDescriptionCollection sortDescriptions = new SortDescriptionCollection();
            // The default sort is ascending by RoomTemplate.RoomFunctionNumber, keyed by the
            // mapper's StringId for that related property.
            sortDescriptions.Add(new SortDescription(templateOccurrenceMapper.GetRelatedMapper<RoomTemplate>(x => x.RoomTemplate).GetProperty(y => y.RoomFunctionNumber).StringId, ListSortDirection.Ascending));
            SortDescription = sortDescriptions;
        }

        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // A new empty list on each read, so this pane offers no context menu entries.
                return new List<ContextMenuItemViewModel>();
            }
        }

        public override string PaneName
        {
            get
            {
                return Language.GetLang("LANG_STD_OCCURENCES");
            }
        }

        protected override void OnInitialDataLoad()
        {
            base.OnInitialDataLoad();
            // Picks up an article that was already selected before this list loaded; only the
            // first selected one counts. This local shadows the field, which
            // ShowTemplateOccurrences sets itself.
            var selectedArticle = Scope.For<Article>().Selection.Get().FirstOrDefault();
            if (selectedArticle != null)
                ShowTemplateOccurrences(selectedArticle);
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            SelectionEventHandler.Add<Article>(OnArticleSelected);
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            // Removes every Article handler registered here, including the one added in the
            // constructor.
            SelectionEventHandler.RemoveAllHandlersFor<Article>();
        }

        protected override void SetInitialDefaultColumns(IColumnBuilder<TemplateOccurrence> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(x => x.RoomTemplate, y => y.RoomFunctionNumber);
            columnBuilder.SetDefaultColumn(x => x.RoomTemplate, y => y.Name);
            columnBuilder.SetDefaultColumn(x => x.Quantity);
            columnBuilder.SetDefaultColumn(x => x.EquipmentListType, y => y.Name);
        }

        private void OnArticleSelected(IList<Article> selectedArticles)
        {
            // Only the first of a multi-selection is shown. An empty selection yields null, which
            // clears the list.
            var selectedArticle = selectedArticles.FirstOrDefault();
            ShowTemplateOccurrences(selectedArticle);
        }

        private void ShowTemplateOccurrences(Article article)
        {
            // The title is updated before any early return, even for a null article or an
            // unchanged one.
            TitleController.UpdateSelectionTitleBasedOn(new List<Article> { article });

            if (article == null)
            {
                this.selectedArticle = null;
                this.ClearContextFilter();
                this.ClearList();
                return;
            }

            // Reselecting the article already shown, for example id 12 while 12 is displayed, does
            // not reload.
            if (this.selectedArticle != null && this.selectedArticle.Id == article.Id)
                return;

            this.selectedArticle = article;

            // An unsaved article has no stored occurrences to query. The field is still set, so
            // selecting it again returns at the Id check above.
            if (this.selectedArticle.IsNew)
            {
                this.ClearContextFilter();
                this.ClearList();
                return;
            }

            // Loads only template occurrences whose Article equals the stored selection.
            DbFilter filter = DbFilter.For<TemplateOccurrence>(f => f.Where(o => o.Article).IsEqualTo(selectedArticle));

            this.Load(filter);
        }
    }
}
