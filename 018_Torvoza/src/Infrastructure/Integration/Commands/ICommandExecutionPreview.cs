/*
 * Previews a command run as the requests to execute, alongside any request failures.
 */
using System.Collections.Generic;

namespace Infrastructure.Integration.Commands
{
    public interface ICommandExecutionPreview
    {
        IEnumerable<ICommandRequest> Commands { get; }
        IEnumerable<ICommandRequestFailure> CommandRequestFailures { get; }
    }
}
