/*
 * Reports a composite command's success, its request and the result of each part.
 */
using System.Collections.Generic;

namespace Infrastructure.Integration.Commands
{
    public interface ICompositeCommandResult
    {
        bool IsSuccessful { get; }
        ICommandRequest Request { get; }
        IEnumerable<ICommandResult> PartResults { get; }
    }
}
