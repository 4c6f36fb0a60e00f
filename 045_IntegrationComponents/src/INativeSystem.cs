/*
 * Native system with a discipline and its instances, comparable for equality with other native
 * systems.
 */
using System;
using System.Collections.Generic;
using Integration.Components.Concepts;
using Integration.Concepts.Model;

namespace Integration.Components
{
    public interface INativeSystem : INativeBase, IEquatable<INativeSystem>
    {
        Discipline Discipline { get; }
        IEnumerable<INativeInstance> GetInstances();
    }
}
