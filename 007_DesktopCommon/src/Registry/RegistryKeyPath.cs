/*
 * Parses a backslash-separated registry path into a chain of nodes, each holding one key name and
 * an optional parent, with the top node restricted to the five hive names. Create works from the
 * last separator leftward; FullPath and StartingFromRoot walk the chain back to rebuild the text
 * and the root-first order.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using System.Linq;
using Infrastructure.Syntax;

namespace Desktop.Common.Registry
{
    [UsedImplicitly]
    public class RegistryKeyPath
    {
        public static string[] RootNodeNames { get; } =
        {
            "HKEY_CURRENT_USER",
            "HKEY_CLASSES_ROOT",
            "HKEY_LOCAL_MACHINE",
            "HKEY_USERS",
            "HKEY_CURRENT_CONFIG"
        };

        /// <summary>
        /// Private so instances come only from Create, which validates the root.
        /// </summary>
        private RegistryKeyPath ()
        {
        }

        public string RegistryKey { get; private set; }
        public Maybe<RegistryKeyPath> Parent { get; private set; }

        public string FullPath => Parent.Take(x => x.FullPath + @"\" + RegistryKey).Else(() => RegistryKey);

        /// <summary>
        /// The path's nodes from the root key down to this one.
        /// </summary>
        public IEnumerable<RegistryKeyPath> StartingFromRoot =>
            Parent.Take(x => x.StartingFromRoot.Concat(new[] { this })).Else(() => new[] { this });

        /// <summary>
        /// For HKEY_USERS\A\B it splits at the last backslash, creates HKEY_USERS\A the same way
        /// and then HKEY_USERS, which has no separator and is checked as a root; any error is
        /// passed back up. A trailing backslash yields a node with an empty key name.
        /// </summary>
        public static Result<RegistryKeyPath> Create (string fullPath)
        {
            var slashIndex = fullPath.LastIndexOf('\\');

            if (slashIndex > 0) // use (slashIndex > 0) instead of (slashIndex >= 0) because the root key nodes don't have a parent and are placed alone
            {
                var parent = Create(fullPath.Substring(0, slashIndex));
                if (!parent.HasValue)
                    return Result<RegistryKeyPath>.Error(parent.Exception);
                return Result<RegistryKeyPath>.OK(new RegistryKeyPath
                {
                    RegistryKey = fullPath.Substring(slashIndex + 1, fullPath.Length - slashIndex - 1),
                    Parent = Maybe.AThing(parent.Value)
                });
            }

            // The comparison is exact and case-sensitive, so hkey_users is rejected.
            if (!RootNodeNames.Contains(fullPath))
            {
                return
                    Result<RegistryKeyPath>.Error("The root key should be one of the following:\n" +
                                                  String.Join(", ", RootNodeNames));
            }
            return
                Result<RegistryKeyPath>.OK(new RegistryKeyPath
                {
                    RegistryKey = fullPath,
                    Parent = Maybe<RegistryKeyPath>.Nothing
                });
        }
    }
}
