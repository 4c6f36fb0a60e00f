/*
 * Shows the log entries of a single room template. List handling comes from the base class, and
 * this class only supplies the filter that ties entries to the selected room template.
 */
using System.Collections.Generic;
using System.Linq;

using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;

using Domain;

using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Notification;

using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Logs.LogEntries
{
    public class RoomTemplateLogViewModel : LogEntryBaseViewModel<RoomTemplateLogEntry, RoomTemplate>
    {
        /// <summary>
        /// The column builder parameter is named attributeDataProvider here but is passed to the
        /// base class in the same position as columnBuilder in the other log views.
        /// </summary>
        public RoomTemplateLogViewModel( Mediator scope, ParametricItemListConfiguration configuration, IProject project,
            IPerspectiveModule module, IItemPropertyMapper<RoomTemplateLogEntry> itemPropertyMapper, IDbItemBuilderFactory itemMapperBuilderFactory,
            IColumnBuilder<RoomTemplateLogEntry> attributeDataProvider, ITitleGenerationRules titleGenerationRules,
            IParametricItemViewModelFactory<RoomTemplateLogEntry, ParametricItemListItemViewModel<RoomTemplateLogEntry>> viewModelFactory, IListExporter listExporter )
            : base( scope, configuration, project, module, itemPropertyMapper, itemMapperBuilderFactory, attributeDataProvider, titleGenerationRules,
                viewModelFactory, listExporter )
        {
        }

        protected override DbFilter CreateLogEntryFilter( IEnumerable<RoomTemplate> selection )
        {
            // Only the first selected template counts, so with several selected only its entries
            // show. An empty selection makes First throw InvalidOperationException.
            return DbFilter.For<RoomTemplateLogEntry>( f => f.Where( a => a.RoomTemplate.Id ).IsEqualTo( selection.First().Id ) );
        }
    }
}
