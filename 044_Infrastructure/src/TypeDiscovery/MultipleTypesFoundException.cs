/*
 * Derives from ArgumentException, so handlers for ArgumentException also catch it.
 */
using System;

namespace Infrastructure.TypeDiscovery
{
    [Serializable]
    public class MultipleTypesFoundException : ArgumentException
    {
        public MultipleTypesFoundException()
        {
        }

        public MultipleTypesFoundException(string message)
            : base(message)
        {
        }
    }
}
