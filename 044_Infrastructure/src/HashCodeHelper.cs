/*
 * Combines the hash codes of the non-null arguments, starting at 17 and multiplying by 29 before
 * each addition. Argument order changes the result, and arithmetic overflow wraps.
 */
using System.Linq;

namespace Infrastructure
{
    public static class HashCodeHelper
    {
        public static int Generate(params object[] parameters)
        {
            return parameters.Where(param => param != null)
                             .Aggregate(17, (current, param) => current * 29 + param.GetHashCode());
        }
    }
}
