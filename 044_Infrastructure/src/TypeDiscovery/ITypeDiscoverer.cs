using System;
using System.Collections.Generic;

namespace Infrastructure.TypeDiscovery
{
    /// <summary>
    /// Finds the classes of the program's assemblies that implement a type.
    /// </summary>
    public interface ITypeDiscoverer
    {
        IEnumerable<Type> FindMultiple<T>();

        IEnumerable<Type> FindMultiple(Type type);

        /// <summary>The one implementing type, or null when there is none.</summary>
        Type FindSingle(Type type);
    }
}
