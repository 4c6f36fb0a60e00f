/*
 * Treats assemblies as equal when their full names match; a null FullName hashes to 0, consistent
 * with two nulls comparing equal.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Infrastructure.TypeDiscovery
{
    public class AssemblyComparer : IEqualityComparer<Assembly>
    {
        public bool Equals(Assembly x, Assembly y)
        {
            return x.FullName == y.FullName;
        }

        public int GetHashCode(Assembly obj)
        {
            return obj.FullName?.GetHashCode() ?? 0;
        }
    }
}
