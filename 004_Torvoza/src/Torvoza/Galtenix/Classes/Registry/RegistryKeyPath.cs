/*
 * Represents a registry key path as a chain of nodes linked from leaf to root. Create builds the
 * chain from a backslash-separated string and checks that the topmost node is one of
 * RootNodeNames, returning a Result with the error text instead of throwing. FullPath joins the
 * chain back into the backslash-separated form.
 */
namespace Torvoza.Galtenix.Classes.Registry
{
    using System.Collections.Generic;
    using System.Linq;
    using Infrastructure.Syntax;

    public partial class RegistryKeyPath
    {
        /// <summary>
        /// Contains compares these names case-sensitively, so a root written as "hkey_current_user"
        /// is rejected.
        /// </summary>
        public static string[] RootNodeNames = new[] { "HKEY_CURRENT_USER", "HKEY_CLASSES_ROOT", "HKEY_LOCAL_MACHINE", "HKEY_USERS", "HKEY_CURRENT_CONFIG" };
        private RegistryKeyPath()
        {
        }

        public string RegistryKey { get; private set; }

        public Maybe<RegistryKeyPath> Parent { get; private set; }

        /// <summary>
        /// Recurses up through Parent; the root node has no parent and returns just its own name.
        /// </summary>
        public string FullPath => Parent.Take(x => x.FullPath + @"\" + RegistryKey).Else(() => RegistryKey);

        /// <summary>
        /// Parses recursively from the last backslash, so "HKEY_CURRENT_USER\Software\galtenix"
        /// yields galtenix -&gt; Software -&gt; HKEY_CURRENT_USER; any failure in an ancestor is
        /// returned unchanged.
        /// </summary>
        public static Result<RegistryKeyPath> Create(string fullPath)
        {
            var lastSlashPosition = fullPath.LastIndexOf('\\');
            // A leading backslash ends up at index 0 of some ancestor string, which is then not
            // treated as a separator and fails the root check.
            if (lastSlashPosition > 0)
            {
                var parent = Create(fullPath.Substring(0, lastSlashPosition));
                if (!parent.HasValue)
                {
                    return Result<RegistryKeyPath>.Error(parent.Exception);
                }

                return Result<RegistryKeyPath>.OK(new RegistryKeyPath
                                                      {
                                                          RegistryKey = fullPath.Substring(lastSlashPosition + 1, fullPath.Length - lastSlashPosition - 1),
                                                          Parent = Maybe.AThing(parent.Value)
                                                      });
            }

            if (!RootNodeNames.Contains(fullPath))
            {
                return Result<RegistryKeyPath>.Error($"The root key should be one of the following:\n{string.Join(", ", RootNodeNames)}");
            }

            return Result.OK(new RegistryKeyPath
                                 {
                                     RegistryKey = fullPath,
                                     Parent = Maybe<RegistryKeyPath>.Nothing
                                 });
        }

        /// <summary>
        /// Yields the nodes of x starting from the root, followed by this node.
        /// </summary>
        private IEnumerable<RegistryKeyPath> AppendSelfTo(RegistryKeyPath x) => x.StartingFromRoot.Concat(this.Yield());
    }
}
