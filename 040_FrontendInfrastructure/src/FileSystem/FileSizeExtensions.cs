/*
 * Formats a byte count as whole megabytes, truncating, so 1572864 gives "1 MB".
 */
namespace Frontend.Infrastructure.FileSystem
{
    public static class FileSizeExtensions
    {
        public static string BytesToMegaBytes(int bytes)
        {
            return (bytes / 1024 / 1024) + " MB";
        }
    }
}
