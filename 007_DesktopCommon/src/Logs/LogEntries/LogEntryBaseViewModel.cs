/*
 * Drives a log list pane that follows the selection of one entity type. When exactly one TEntity
 * is selected, the derived class builds a filter for that entity's log entries and the list loads
 * them, newest first. Selection changes and edits of that type reach the pane through mediator
 * handlers added in OnSubscribeToEvents and removed in OnUnsubscribeFromEvents. Making the pane
 * visible replays the current selection, and derived classes supply only CreateLogEntryFilter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Logs.LogEntries
{
    public abstract class LogEntryBaseViewModel<TLogEntry, TEntity> :
        ListViewModelBase<TLogEntry>
        where TLogEntry : LogEntryBase, new()
        where TEntity : DbParametricItem
    {
        private readonly IItemPropertyMapper<TLogEntry> itemPropertyMapper;
        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;

        protected LogEntryBaseViewModel(Mediator scope, ParametricItemListConfiguration configuration,
            IProject project, IPerspectiveModule module, IItemPropertyMapper<TLogEntry> itemPropertyMapper,
            IDbItemBuilderFactory itemMapperBuilderFactory, IColumnBuilder<TLogEntry> columnBuilder,
            ITitleGenerationRules titleGenerationRules,
            IParametricItemViewModelFactory<TLogEntry, ParametricItemListItemViewModel<TLogEntry>> viewModelFactory, IListExporter listExporter)
            : base(scope, configuration, project, module, columnBuilder, titleGenerationRules, viewModelFactory, listExporter)
        {
            this.itemPropertyMapper = itemPropertyMapper;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            // The list starts with a filter that matches nothing, so it stays empty until a single
            // entity is selected and Load replaces the filter.
            NavigationFilter = DbFilter.NoMatch;
        }

        public override string PaneName => Languages.Language.GetLang("LANG_LOG");

        public override void OnIsVisibleChanged()
        {
            // Hidden panes skip the reload. When the pane turns visible, it reads the selection
            // from the mediator so the list matches what is selected at that moment.
            if (IsPaneVisible)
            {
                OnSelectedEntityChanged(Scope.For<TEntity>().Selection.Get());
            }
        }

        protected override DbItemBuilder<TLogEntry> GetBuilder()
        {
            return itemMapperBuilderFactory.Get<TLogEntry>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The list is ordered by Time descending, with ties broken by Id descending and then
            // by Field ascending. The property mapper turns each lambda into the string id that a
            // SortDescription needs.
            SortDescription = new SortDescriptionCollection
            {
                new SortDescription(itemPropertyMapper.GetProperty<DateTime>(x => x.Time).StringId, ListSortDirection.Descending),
                new SortDescription(itemPropertyMapper.GetProperty<int>(x => x.Id).StringId, ListSortDirection.Descending),
                new SortDescription(itemPropertyMapper.GetProperty<string>(x => x.Field).StringId, ListSortDirection.Ascending)
            };
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            Scope.For<TEntity>().Selection.Changed.After += OnSelectedEntityChanged;
            // Any edit of an entity of this type reloads the whole list, whichever entity was
            // edited, so an open log also picks up entries created by the edit.
            Scope.For<TEntity>().Edit.After += _ => ReloadAll();
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            Scope.For<TEntity>().Selection.Changed.After -= OnSelectedEntityChanged;
            // The edit handler is an anonymous lambda, and a -= with a new lambda would not match
            // it. It is therefore removed by owner with RemoveHandlerFor(this).
            Scope.For<TEntity>().Edit.After.RemoveHandlerFor(this);
        }

        protected override void SetInitialDefaultColumns(IColumnBuilder<TLogEntry> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(x => x.Time, 80);
            columnBuilder.SetDefaultColumn("action_field");
            columnBuilder.SetDefaultColumn(x => x.OldValue);
            columnBuilder.SetDefaultColumn(x => x.NewValue);
            // User and ChangeList are references, so the second argument picks the text shown: the
            // user's FullName and the change list's Name. The Time column is given width 80, and
            // the action column is set by its string id.
            columnBuilder.SetDefaultColumn(x => x.User, u => u.FullName);
            columnBuilder.SetDefaultColumn(x => x.Note);
            columnBuilder.SetDefaultColumn(x => x.ChangeList, d => d.Name);
        }

        private void OnSelectedEntityChanged(IEnumerable<TEntity> newSelection)
        {
            // A selection of zero or several entities leaves the current list as it is. This guard
            // also guarantees that CreateLogEntryFilter always receives exactly one item.
            if (newSelection.Count() != 1)
            {
                return;
            }

            DbFilter logEntryFilter = CreateLogEntryFilter(newSelection);
            Load(logEntryFilter);

            // The title is updated after Load, so it names the entity whose log was just
            // requested.
            TitleController.UpdateSelectionTitleBasedOn(newSelection);
        }

        /// <summary>
        /// Receives a selection of exactly one entity and returns the filter that selects its log
        /// entries.
        /// </summary>
        protected abstract DbFilter CreateLogEntryFilter(IEnumerable<TEntity> selection);
    }
}
