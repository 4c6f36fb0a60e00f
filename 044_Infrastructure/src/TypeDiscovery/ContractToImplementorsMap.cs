/*
 * Indexes concrete classes under every contract they satisfy. Feed walks each class's interfaces
 * and its base chain up to, but not including, object, adds the open definition of each generic
 * contract, and files the class under each one; a lookup returns a copy of one entry. TypeFinder
 * chooses one or many results from that lookup. Feed and lookup lock the same dictionary, so they
 * may run on different threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.TypeDiscovery
{
    /// <summary>
    /// For each base class and interface (a generic one also under its open definition), the
    /// concrete classes fed in that derive from or implement it.
    /// </summary>
    public class ContractToImplementorsMap
    {
        /// <summary>
        /// Each contract maps to a set, so a class fed twice is still filed only once per contract.
        /// </summary>
        private readonly Dictionary<Type, HashSet<Type>> implementors = new Dictionary<Type, HashSet<Type>>();

        public void Feed(IEnumerable<Type> types)
        {
            lock (implementors)
            {
                foreach (var type in types.Where(t => t != null && t.IsClass && !t.IsAbstract))
                {
                    foreach (var contract in ContractsOf(type))
                    {
                        if (!implementors.TryGetValue(contract, out var set))
                        {
                            implementors[contract] = set = new HashSet<Type>();
                        }

                        set.Add(type);
                    }
                }
            }
        }

        public IEnumerable<Type> GetImplementorsFor(Type contract)
        {
            lock (implementors)
            {
                // The set is copied under the lock, so callers can enumerate it while a later Feed
                // adds to it; an unknown contract gives an empty list, not null.
                return implementors.TryGetValue(contract, out var set) ? set.ToList() : new List<Type>();
            }
        }

        private static IEnumerable<Type> ContractsOf(Type type)
        {
            var contracts = type.GetInterfaces().ToList();
            for (var baseType = type.BaseType; baseType != null && baseType != typeof(object); baseType = baseType.BaseType)
            {
                contracts.Add(baseType);
            }

            // Example: class C : Base<int> yields both Base<int> and Base<>, so C is found under
            // either; Distinct drops contracts reached twice.
            return contracts.Concat(contracts.Where(c => c.IsGenericType).Select(c => c.GetGenericTypeDefinition())).Distinct();
        }
    }

    /// <summary>
    /// Looks implementors up in a map.
    /// </summary>
    public class TypeFinder
    {
        public IEnumerable<Type> FindMultiple(Type type, ContractToImplementorsMap map) => map.GetImplementorsFor(type);

        /// <summary>The one implementor, or null; more than one throws MultipleTypesFoundException.</summary>
        public Type FindSingle(Type type, ContractToImplementorsMap map)
        {
            var found = map.GetImplementorsFor(type).ToList();
            if (found.Count > 1)
            {
                throw new MultipleTypesFoundException($"More than one type implements {type.FullName}: {string.Join(", ", found.Select(t => t.FullName))}");
            }

            return found.FirstOrDefault();
        }
    }
}
