/*
 * Generic wrappers that turn a type parameter into a Type argument for the IGenericFileService
 * permission checks. The EditorBrowsable attribute hides them from IntelliSense listings.
 */
using System.ComponentModel;

namespace Domain.Services.Files
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class GenericFileServiceExtensions
    {
        public static bool CanAccessFilesFor<TSupportFileType>(this IGenericFileService self,
            IUserPermission userPermission) where TSupportFileType : ISupportFile
        {
            return self.CanAccessFilesFor(typeof(TSupportFileType), userPermission);
        }

        public static bool CanReadFilesOfType<TFileType>(this IGenericFileService self, IUserPermission userPermission)
            where TFileType : File
        {
            return self.CanReadFilesOfType(typeof(TFileType), userPermission);
        }

        /// <summary>
        /// The singular-named method forwards to CanEditFilesOfType.
        /// </summary>
        public static bool CanEditFileOfType<TFileType>(this IGenericFileService self, IUserPermission userPermission)
            where TFileType : File
        {
            return self.CanEditFilesOfType(typeof(TFileType), userPermission);
        }

    }
}
