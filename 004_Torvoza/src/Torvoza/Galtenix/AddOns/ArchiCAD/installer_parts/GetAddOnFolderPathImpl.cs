/*
 * Finds an instance's add-on folder by trying three sources in turn and returning the first folder
 * that exists on disk. All path lookups, path joining and existence checks come in as delegates,
 * so the class keeps no state of its own. The home folder lookup is also exposed as
 * GetHomeFolderPath.
 */
using System.Linq;
using Infrastructure.Syntax;
using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts
{
    /// <summary>
    /// Finds an instance's add-on folder: the one the instance's add-on manager names, else the
    /// folder of the instance's language in its home folder, else any add-on folder name there.
    /// </summary>
    public class GetAddOnFolderPathImpl : ICanGetAddOnFolderPath
    {
        /// <summary>
        /// Gives the folder name for one locale and the list of every possible folder name.
        /// </summary>
        private readonly ICanResolveAddOnFolderName folderNames;
        private readonly GetAddOnFolderPathFromRegistry getAddOnFolderPathFromRegistry;
        private readonly GetHomeFolderPathFromRegistry getHomeFolderPathFromRegistry;
        private readonly GetLocalization getLocalization;
        private readonly PathCombine pathCombine;
        private readonly DirectoryExists directoryExists;

        public GetAddOnFolderPathImpl(ICanResolveAddOnFolderName folderNames, GetAddOnFolderPathFromRegistry getAddOnFolderPathFromRegistry, GetHomeFolderPathFromRegistry getHomeFolderPathFromRegistry, GetLocalization getLocalization, PathCombine pathCombine, DirectoryExists directoryExists)
        {
            this.folderNames = folderNames;
            this.getAddOnFolderPathFromRegistry = getAddOnFolderPathFromRegistry;
            this.getHomeFolderPathFromRegistry = getHomeFolderPathFromRegistry;
            this.getLocalization = getLocalization;
            this.pathCombine = pathCombine;
            this.directoryExists = directoryExists;
        }

        public Maybe<string> GetHomeFolderPath(string acInstanceName)
        {
            return getHomeFolderPathFromRegistry(acInstanceName);
        }

        public Result<string> GetAddOnFolderPath(string acInstanceName)
        {
            Maybe<string> fromRegistry = getAddOnFolderPathFromRegistry(acInstanceName);
            // A stored path that no longer exists on disk is ignored, and the search goes on.
            if (fromRegistry.HasValue && directoryExists(fromRegistry.Value))
                return Result.OK(fromRegistry.Value);

            Maybe<string> home = GetHomeFolderPath(acInstanceName);
            // Without a home folder there is nothing to search, so the error names the instance.
            if (!home.HasValue)
                return Result<string>.Error(string.Format("The home folder of \"{0}\" is not in the registry.", acInstanceName));

            Maybe<Locale> locale = getLocalization(acInstanceName);
            // The locale's name comes first, then every possible name, so that name may be checked
            // twice. For example, with the locale name A and all names A, B and C, the home folder
            // is searched for A, A, B, C.
            var candidates = locale.HasValue
                ? new[] { folderNames.GetNameFor(locale.Value) }.Concat(folderNames.AllPossibleNames)
                : folderNames.AllPossibleNames;
            // Candidates are checked lazily, one by one, and the first existing folder wins. If
            // none exists, the result is null, which leads to the error below.
            string folder = candidates.Select(name => pathCombine(home.Value, name)).FirstOrDefault(path => directoryExists(path));
            return folder != null
                ? Result.OK(folder)
                : Result<string>.Error(string.Format("The \"Add-On\" folder was not found in the ArchiCAD home directory (\"{0}\").", home.Value));
        }
    }
}
