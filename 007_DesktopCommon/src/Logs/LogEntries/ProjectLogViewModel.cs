/*
 * Shows the log entries of a single project entity. List handling comes from the base class, and
 * this class only supplies the filter that ties entries to the selected project entity.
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
    public class ProjectLogViewModel : LogEntryBaseViewModel<ProjectLogEntry, ProjectEntity>
    {
        public ProjectLogViewModel( Mediator scope, ParametricItemListConfiguration configuration, IProject project,
            IPerspectiveModule module, IItemPropertyMapper<ProjectLogEntry> itemPropertyMapper, IDbItemBuilderFactory itemMapperBuilderFactory,
            IColumnBuilder<ProjectLogEntry> columnBuilder, ITitleGenerationRules titleGenerationRules,
            IParametricItemViewModelFactory<ProjectLogEntry, ParametricItemListItemViewModel<ProjectLogEntry>> viewModelFactory, IListExporter listExporter )
            : base( scope, configuration, project, module, itemPropertyMapper, itemMapperBuilderFactory, columnBuilder, titleGenerationRules,
                viewModelFactory, listExporter )
        {
        }

        /// <summary>
        /// Matches entries whose linked ProjectEntity has the Id of the selected item.
        /// </summary>
        protected override DbFilter CreateLogEntryFilter( IEnumerable<ProjectEntity> selection )
        {
            // First takes only the first selected item, so any further items are ignored. An empty
            // selection throws InvalidOperationException and a null one throws
            // ArgumentNullException.
            return DbFilter.For<ProjectLogEntry>( p => p.Where( a => a.ProjectEntity.Id ).IsEqualTo( selection.First().Id ) );
        }
    }
}
