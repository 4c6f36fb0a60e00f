/*
 * Mutable holder for one validation outcome. CommandHandlerBasicResult reads IsStillValid to
 * decide success and ErrorDescription to build its message.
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
