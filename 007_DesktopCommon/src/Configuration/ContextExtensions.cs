using System;
using Ninject.Activation;

namespace Desktop.Common.Configuration
{
    public static class ContextExtensions
    {
        /// <summary>
        /// The service of the outermost request the resolution belongs to (e.g. the view model that
        /// asked, through its dependencies, for what is being resolved); the context's own service
        /// when it has no parent request.
        /// </summary>
        public static Type GetOuterMostParentRequestService(this IContext context)
        {
            var request = context.Request;
            while (request.ParentRequest != null)
            {
                request = request.ParentRequest;
            }

            return request.Service;
        }
    }
}
