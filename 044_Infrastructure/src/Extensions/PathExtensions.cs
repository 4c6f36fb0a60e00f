/*
 * Drops the leading dot, so "a/b.tar.gz" gives "gz"; a null path gives null.
 */
using System.IO;

namespace Infrastructure.Extensions {
    public static class PathExtensions {
        public static string GetExtensionWithoutPunctuation(this string path) {
            return (Path.GetExtension(path))?.TrimStart('.');
        }
    }
}
