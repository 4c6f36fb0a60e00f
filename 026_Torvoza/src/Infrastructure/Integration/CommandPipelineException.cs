/*
 * Exception carrying only a message, raised when the command pipeline cannot proceed.
 */
using System;

namespace Infrastructure.Integration {
    public class CommandPipelineException : ApplicationException {
        public CommandPipelineException(string message) : base(message) {
        }
    }
}
