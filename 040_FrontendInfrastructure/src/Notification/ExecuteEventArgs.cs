/*
 * Event data that carries the items being processed. Handlers can queue callbacks that take
 * OperationInfo, to be run after the operation.
 */
namespace Frontend.Infrastructure.Notification {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class ExecuteEventArgs<TITem> : OperationInfo {
        private readonly List<Action<OperationInfo>> afterEvents = new List<Action<OperationInfo>>();

        public ExecuteEventArgs(IEnumerable<TITem> items) {
            this.Items = items;
        }

        public IEnumerable<Action<OperationInfo>> AfterEvents
        {
            // Returns a copy, so a caller can enumerate the list while handlers go on adding
            // events without a collection-modified error.
            get { return this.afterEvents.ToList(); }
        }

        public IEnumerable<TITem> Items { get; }

        public void AddAfterEvent(Action<OperationInfo> afterEvent) {
            this.afterEvents.Add(afterEvent);
        }
    }
}
