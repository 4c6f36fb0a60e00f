/*
 * Shows the change log for one selected article. It passes its dependencies unchanged to the
 * shared log list base and supplies only the filter that picks that article's log entries, while
 * the base decides when the filter is built and loaded.
 */
using Domain;
using System.Linq;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Logs.LogEntries
{
    using Desktop.Common.MainViews;
    using Desktop.Common.PaneTitles;
    using Frontend.Controls.WPF.Lists;

    public class ArticleLogViewModel : 
        LogEntryBaseViewModel<ArticleLogEntry, Article>
    {
        public ArticleLogViewModel(Mediator scope,
            ParametricItemListConfiguration configuration, IProject project, 
            IPerspectiveModule module, 
            IItemPropertyMapper<ArticleLogEntry> itemPropertyMapper,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            IColumnBuilder<ArticleLogEntry> columnBuilder, 
            ITitleGenerationRules titleGenerationRules, 
            IParametricItemViewModelFactory<ArticleLogEntry, ParametricItemListItemViewModel<ArticleLogEntry>> viewModelFactory,
            IListExporter listExporter
            )
            : base(scope, configuration, project, module, itemPropertyMapper, itemMapperBuilderFactory, 
                columnBuilder, titleGenerationRules, viewModelFactory, listExporter)
        {
        }

        protected override DbFilter CreateLogEntryFilter(System.Collections.Generic.IEnumerable<Article> selection)
        {
            // Only the first item is read. The base calls this only when exactly one article is
            // selected, so First never sees an empty sequence on that path. Entries match when
            // their Article reference has the same Id as the selected article.
            return DbFilter.For<ArticleLogEntry>(f => f.Where(a => a.Article.Id).IsEqualTo(selection.First().Id));
        }
    }
}
