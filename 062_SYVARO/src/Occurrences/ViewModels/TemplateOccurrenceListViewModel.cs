/*
 * Lists the template occurrences of the selected article. The constructor sorts by room template
 * function number in ascending order, subscribes to article selection changes, and then
 * initializes the list. OnShown loads the list for whatever article is selected at that moment,
 * and later selection changes arrive through OnArticleSelected. Both paths go to
 * ShowTemplateOccurrences. It keeps the last loaded article to skip reloading the same id, clears
 * the list for a null or unsaved article, and otherwise loads the list filtered by that article.
 */
using Desktop.Common.Lists;
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Torvoza.Galtenix.Library;
using System.Windows;
using Frontend.Controls.WPF.ContextMenu;
using SYVARO.Mappers;
using Language = Torvoza.Galtenix.Language.Language;
using Article = Domain.Article;

namespace SYVARO.Occurrences.ViewModels
{
    public class TemplateOccurrenceListViewModel : ListViewModel<TemplateOccurrence>
    {
        /// <summary>
        /// Holds the article whose occurrences are shown, compared by Id to avoid reloading the
        /// same one.
        /// </summary>
        private Article selectedArticle;

        #region Constructor

        public TemplateOccurrenceListViewModel(Mediator scope, ParametricItemListConfiguration configuration)
            : base(scope, configuration, ProjectBase.CurrentInstance, new SqlExecuter(ErrorHandling.MidafenUserMessage))
        {
            ItemPropertyMapper<TemplateOccurrence> itemPropertyMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<TemplateOccurrence>();

            // This handler is removed by OnUnsubscribeFromEvents, which drops every Article
            // handler on SelectionEventHandler.
            SelectionEventHandler.Add<Article>(OnArticleSelected);

            // The sort key is the StringId of the RoomFunctionNumber property, reached through the
            // RoomTemplate mapper.
            var sortDescription = new SortDescriptionCollection
            {
                new SortDescription(itemPropertyMapper.GetRelatedMapper(x => x.RoomTemplate)
                    .GetProperty(y => y.RoomFunctionNumber).StringId, ListSortDirection.Ascending)
            };

            SortDescription = sortDescription;

            Initialize();
        }

        #endregion

        #region Properties

        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            // A new empty list is returned on each read, so the pane shows no context menu
            // entries.
            get { return new List<ContextMenuItemViewModel>(); }
        }

        public override string PaneName
        {
            get { return Language.GetLang("LANG_STD_OCCURENCES"); }
        }

        #endregion

        #region Methods

        protected override DbItemBuilderCommon<TemplateOccurrence> GetBuilder()
        {
            return new TemplateOccurrenceMapperBuilder();
        }

        protected override void OnShown()
        {
            base.OnShown();

            // This local variable hides the field of the same name. If nothing is selected on
            // show, the list is left as it was rather than cleared.
            var selectedArticle = Scope.For<Article>().Selection.Get().FirstOrDefault();

            if (selectedArticle != null)
            {
                ShowTemplateOccurrences(selectedArticle);
            }
        }

        protected override void OnUnsubscribeFromEvents()
        {
            SelectionEventHandler.RemoveAllHandlersFor<Article>();
        }

        protected override void SetInitialDefaultColumns(Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<TemplateOccurrence> columnBuilder)
        {
            // The default columns appear in this order: room function number, room name, quantity,
            // equipment list type name.
            columnBuilder.SetDefaultColumn(x => x.RoomTemplate, y => y.RoomFunctionNumber);

            columnBuilder.SetDefaultColumn(x => x.RoomTemplate, y => y.Name);

            columnBuilder.SetDefaultColumn(x => x.Quantity);

            columnBuilder.SetDefaultColumn(x => x.EquipmentListType, y => y.Name);
        }

        private void OnArticleSelected(IList<Article> selectedArticles)
        {
            // Only the first article of a multi-selection is used. An empty selection gives null,
            // which clears the list.
            var selectedArticle = selectedArticles.FirstOrDefault();
            ShowTemplateOccurrences(selectedArticle);
        }

        private void ShowTemplateOccurrences(Article article)
        {
            // The title is updated before any early return, including with a list that holds a
            // null article.
            TitleController.UpdateTitleBasedOn(new List<Article> { article });
            // The cached article is reset on null, so reselecting the same article after a clear
            // loads its occurrences again.
            if (article == null)
            {
                selectedArticle = null;
                ClearContextFilter();
                ClearList();
                return;
            }

            // Example: selecting article 7 and then article 7 again loads the list only once.
            if (selectedArticle != null && selectedArticle.Id == article.Id)
            {
                return;
            }

            selectedArticle = article;

            // An unsaved article is still kept as the current one, so selecting it again returns
            // early at the id check above.
            if (selectedArticle.IsNew)
            {
                ClearContextFilter();
                ClearList();
                return;
            }

            // The list is loaded with only the occurrences whose Article equals the selected
            // article.
            var filter = DbFilter.For<TemplateOccurrence>(f => f.Where(o => o.Article).IsEqualTo(selectedArticle));
            Load(filter);
        }

        #endregion
    }
}
