/*
 * Wraps a failure during command execution, keeping its cause as inner exception.
 */
using System;

namespace Infrastructure.Integration {
    public class CommandExecutionException : ApplicationException {
        public CommandExecutionException(string msg, Exception innerException) : base(msg, innerException) {
        }
    }
}
