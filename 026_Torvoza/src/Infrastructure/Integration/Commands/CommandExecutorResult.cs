/*
 * Outcome of one command execution. By default it is unsuccessful, with empty error text, an empty
 * event list and no exception, so Events is non-null unless set to null.
 */
using System;
using System.Collections.Generic;

namespace Infrastructure.Integration.Commands
{
    public class CommandExecutorResult : ICommandExecutionResult {
        public CommandExecutorResult() {
            ErrorDescription = string.Empty;
            Events = new List<ICommandEvent>();
        }
        public bool IsSuccessful { get; set; }
        public IEnumerable<ICommandEvent> Events { get; set; }
        public string ErrorDescription { get; set; }
        public Exception Exception { get; set; }
    }
}
