/*
 * Identifies a command request by a global id and a description, and lists the basic requests it
 * is made of.
 */
using System;
using System.Collections.Generic;
using Integration.Import.InitialState;

namespace Infrastructure.Integration.Commands
{
    public interface ICommandRequest
    {
        Guid GlobalId { get; }
        IEnumerable<ICommandRequest> BasicRequests { get; }
        string Description { get; }
    }
}
