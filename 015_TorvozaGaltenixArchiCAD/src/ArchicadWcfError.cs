/*
 * Shared callback that throws AddOnException with the given error, or a restart hint when the
 * error is null.
 */
using System.Windows;

namespace Torvoza.Galtenix.ArchiCAD
{
    public static class ArchicadWcfError
    {
        public static System.Action<string> Action { get; } = new System.Action<string>((error) => { throw new AddOnException(error == null ? "galteNix is not responding. Try to restart it." : error as string); });
    }
}
