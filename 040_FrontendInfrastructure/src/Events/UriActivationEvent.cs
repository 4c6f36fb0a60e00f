/*
 * Carries an activation URI, whether it parsed (true unless set otherwise), an error message and
 * an optional deferred action.
 */
using System;

namespace Frontend.Infrastructure.Events
{
    public class UriActivationEvent
    {
        public string Uri { get; set; }

        public bool UriParsedOk { get; set; } = true;

        public string ErrorMsg { get; set; }

        public bool DelayedExecution { get; set; }

        public Action DelayedExecutionAction { get; set; }
    }
}
