/*
 * Shows the log entries of a single occurrence. List, column, title and export behavior all come
 * from the base class, and this class only supplies the filter that ties entries to the selected
 * occurrence.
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
    public class OccurrenceLogViewModel : LogEntryBaseViewModel<OccurrenceLogEntry, Occurrence>
    {
        /// <summary>
        /// Passes each dependency to the base class unchanged. The generic arguments fix the entry
        /// type and the selected entity type.
        /// </summary>
        public OccurrenceLogViewModel( Mediator scope, ParametricItemListConfiguration configuration, IProject project,
            IPerspectiveModule module, IItemPropertyMapper<OccurrenceLogEntry> itemPropertyMapper, IDbItemBuilderFactory itemMapperBuilderFactory,
            IColumnBuilder<OccurrenceLogEntry> columnBuilder, ITitleGenerationRules titleGenerationRules,
            IParametricItemViewModelFactory<OccurrenceLogEntry, ParametricItemListItemViewModel<OccurrenceLogEntry>> viewModelFactory, IListExporter listExporter )
            : base( scope, configuration, project, module, itemPropertyMapper, itemMapperBuilderFactory, columnBuilder, titleGenerationRules,
                viewModelFactory, listExporter )
        {
        }

        protected override DbFilter CreateLogEntryFilter( IEnumerable<Occurrence> selection )
        {
            // Only the first selected occurrence is used, so with several selected only its
            // entries match. An empty selection makes First throw InvalidOperationException.
            return DbFilter.For<OccurrenceLogEntry>( f => f.Where( a => a.Occurrence.Id ).IsEqualTo( selection.First().Id ) );
        }
    }
}
