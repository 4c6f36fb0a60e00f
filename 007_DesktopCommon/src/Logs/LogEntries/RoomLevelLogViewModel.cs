/*
 * Shows the log entries of a single room level. List handling comes from the base class, and this
 * class only supplies the filter that ties entries to the selected room level.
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
    public class RoomLevelLogViewModel : LogEntryBaseViewModel<RoomLevelLogEntry, RoomLevel>
    {
        public RoomLevelLogViewModel( Mediator scope, ParametricItemListConfiguration configuration, IProject project,
            IPerspectiveModule module, IItemPropertyMapper<RoomLevelLogEntry> itemPropertyMapper, IDbItemBuilderFactory itemMapperBuilderFactory,
            IColumnBuilder<RoomLevelLogEntry> columnBuilder, ITitleGenerationRules titleGenerationRules,
            IParametricItemViewModelFactory<RoomLevelLogEntry, ParametricItemListItemViewModel<RoomLevelLogEntry>> viewModelFactory, IListExporter listExporter )
            : base( scope, configuration, project, module, itemPropertyMapper, itemMapperBuilderFactory, columnBuilder, titleGenerationRules,
                viewModelFactory, listExporter )
        {
        }

        /// <summary>
        /// Matches entries whose linked RoomLevel has the Id of the selected item.
        /// </summary>
        protected override DbFilter CreateLogEntryFilter( IEnumerable<RoomLevel> selection )
        {
            // Only the first selected room level counts, so with several selected only its entries
            // show. An empty selection makes First throw InvalidOperationException.
            return DbFilter.For<RoomLevelLogEntry>( f => f.Where( a => a.RoomLevel.Id ).IsEqualTo( selection.First().Id ) );
        }
    }
}
