/*
 * Chooses which log pane the right-docked wrapper shows for the type that has focus. Each mapped
 * entity type has its own log view model, created on first request through a Lazy and reused
 * afterwards. System and Product go to the legacy log list, log entry types keep whichever pane is
 * current, and any other type gets null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Logs.LogEntryList;
using Desktop.Common.Panes;
using Domain;
using Domain.Services.Logs;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Logs.LogEntries
{
    public class LogWrapperViewModel : WrapperPaneViewModel
    {
        private readonly Lazy<LogEntryListViewModel> oldLogViewModel;
        private readonly Dictionary<Type, Lazy<IPaneViewModel>> logPaneMap;

        /// <summary>
        /// These types are still served by the legacy log list rather than by a per-entity pane.
        /// </summary>
        private static readonly Type[] OldLogPaneTypes = {
            typeof(Domain.System),
            typeof(Product)
        };

        public LogWrapperViewModel(
            Mediator scope,
            Func<ArticleLogViewModel> articleLogViewMaker,
            Func<OccurrenceLogViewModel> occurrenceLogViewMaker,
            Func<RoomLogViewModel> roomLogViewMaker,
            Func<RoomTemplateLogViewModel> roomTemplateLogViewMaker,
            Func<ProjectLogViewModel> projectLogViewMaker,
            Func<RoomLevelLogViewModel> roomFunctionLogViewMaker,
            Lazy<LogEntryListViewModel> oldLogViewModel) : base(scope)
        {
            this.oldLogViewModel = oldLogViewModel;

            var unused = this.oldLogViewModel.Value; //Let the legacy log pane setup its entity changed hook to invoke the first time.

            // The list could be extended to support multiple log panes if new entities emerge
            logPaneMap = new Dictionary<Type, Lazy<IPaneViewModel>>
            {
                {
                    typeof(Article), new Lazy<IPaneViewModel>(() => articleLogViewMaker())
                },
                {
                    typeof(Occurrence), new Lazy<IPaneViewModel>(() => occurrenceLogViewMaker())
                },
                {
                    typeof(Room), new Lazy<IPaneViewModel>(() => roomLogViewMaker())
                },
                {
                    typeof(RoomTemplate), new Lazy<IPaneViewModel>(() => roomTemplateLogViewMaker())
                },
                {
                    typeof(RoomLevel), new Lazy<IPaneViewModel>(() => roomFunctionLogViewMaker())
                },
                {
                    typeof(ProjectEntity), new Lazy<IPaneViewModel>(() => projectLogViewMaker())
                }
            };
        }

        public override PaneDockPosition DefaultPaneDockPosition => PaneDockPosition.Right;

        /// <summary>
        /// Checks run in order: exact dictionary match, then the legacy types, then log entry
        /// types. The dictionary and the array compare exact types, so a subclass of a mapped
        /// entity finds no pane in either.
        /// </summary>
        public override IPaneViewModel GetPaneFor(Type focusedType)
        {
            if (logPaneMap.TryGetValue(focusedType, out var entityLogView))
            {
                return entityLogView.Value;
            }

            if (OldLogPaneTypes.Contains(focusedType))
            {
                return oldLogViewModel.Value;
            }

            // When a log entry type takes focus, the pane already shown is kept instead of
            // switching. Types deriving from LogEntryBase and types implementing ILogEntry are
            // both covered.
            if (typeof(LogEntryBase).IsAssignableFrom(focusedType))
            {
                return CurrentPane;
            }

            if (typeof(ILogEntry).IsAssignableFrom(focusedType))
            {
                return CurrentPane;
            }

            // Any other type gets no pane from this wrapper.
            return null;
        }
    }
}
