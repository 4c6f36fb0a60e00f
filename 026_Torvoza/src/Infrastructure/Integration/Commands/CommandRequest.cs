/*
 * Base for all requests: each instance gets a fresh Guid, and Description defaults to the runtime
 * type name. A plain request's BasicRequests yields only the request itself, so it acts as one
 * basic step.
 */
using System;
using System.Collections.Generic;

namespace Infrastructure.Integration.Commands
{
    public abstract class CommandRequest : ICommandRequest
    {
        protected CommandRequest()
        {
            GlobalId = Guid.NewGuid();
            Description = GetType().Name;
        }

        public Guid GlobalId { get; private set; }

        public virtual IEnumerable<ICommandRequest> BasicRequests
        {
            get { yield return this; }
        }

        public string Description { get; set; }
    }
}
