/*
 * Reports one command execution: a success flag, the events it produced, and any exception with
 * its error description.
 */
using System;
using System.Collections.Generic;

namespace Infrastructure.Integration.Commands
{
    public interface ICommandExecutionResult
    {
        bool IsSuccessful { get; }
        IEnumerable<ICommandEvent> Events { get; }
        Exception Exception { get; }
        string ErrorDescription { get; }
    }
}
