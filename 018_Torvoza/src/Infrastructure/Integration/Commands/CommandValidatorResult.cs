/*
 * Settable holder for a validation outcome: still-needed and still-valid flags, the command, and
 * error text or exception.
 */
using System;

namespace Infrastructure.Integration.Commands
{
    public class CommandValidatorResult : ICommandValidationResult
    {
        public bool IsStillNeeded { get; set; }

        public bool IsStillValid { get; set; }

        public ICommand Command { get; set; }

        public string ErrorDescription { get; set; }

        public Exception Exception { get; set; }
    }
}
