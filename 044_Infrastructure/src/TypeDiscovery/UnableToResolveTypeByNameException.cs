/*
 * An argument exception whose message quotes the type name that could not be resolved.
 */
using System;

namespace Infrastructure.TypeDiscovery
{
    [Serializable]
    public class UnableToResolveTypeByNameException : ArgumentException
    {
        public UnableToResolveTypeByNameException(string typeName)
            : base($"Unable to resolve '{typeName}'.")
        {

        }
    }
}
