/*
 * Holds the planned commands and generation failures of a preview, and the outcome of one
 * execution: success, events, exception and error text.
 */
using Domain;
using System;
using System.Collections.Generic;

namespace Infrastructure.Integration.Commands
{
    public interface ICommandExecutionPreview
    {
        IEnumerable<ICommandRequest> Commands { get; }
        IEnumerable<ICommandRequestFailure> CommandRequestFailures { get; }
    }

    public interface ICommandExecutionResult
    {
        bool IsSuccessful { get; }
        IEnumerable<ICommandEvent> Events { get; }
        Exception Exception { get; }
        string ErrorDescription { get; }
    }
}
