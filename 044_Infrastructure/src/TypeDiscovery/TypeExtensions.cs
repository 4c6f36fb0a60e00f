using System;
using System.Linq;

namespace Infrastructure.TypeDiscovery
{
    public static class TypeExtensions
    {
        /// <summary>True when the type implements the interface (an open generic one in any closed form).</summary>
        public static bool HasInterface(this Type type, Type interfaceType) =>
            type.GetInterfaces().Any(i => i == interfaceType || (interfaceType.IsGenericTypeDefinition && i.IsGenericType && i.GetGenericTypeDefinition() == interfaceType));
    }
}
