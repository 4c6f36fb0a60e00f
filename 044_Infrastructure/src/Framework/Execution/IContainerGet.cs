/*
 * Resolves one or all instances of a service, by Type or by generic argument; the single-instance
 * gets also take an optional flag.
 */
using System;
using System.Collections.Generic;

namespace Infrastructure.Framework.Execution
{
    public interface IContainerGet
    {
        T Get<T>();

        T Get<T>(bool optional);

        object Get(Type type);

        object Get(Type type, bool optional);

        IEnumerable<T> GetAll<T>();

        IEnumerable<object> GetAll(Type type);
    }
}
