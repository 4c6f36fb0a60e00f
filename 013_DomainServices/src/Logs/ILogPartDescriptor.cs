/*
 * Internal source of log entries for one integer id, read through the given ISqlExecuter.
 */
namespace Domain.Services.Logs {
    using Domain;
    using Infrastructure.Data;
    using global::System.Collections.Generic;

    internal interface ILogPartDescriptor {
        IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer);
    }
}
