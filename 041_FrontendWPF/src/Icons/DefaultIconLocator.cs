/*
 * Looks up the Windows shell icon for a file name and returns it as a frozen WPF image.
 * FindIconForFilename keeps one cache for small icons and one for large, keyed by the name's
 * extension. Only on a cache miss does IconReader ask SHGetFileInfo for the icon. The icon is then
 * converted to a BitmapSource and its native handles are released. The shell is told to use the
 * given attributes, so the file need not exist.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Frontend.WPF.Icons
{
    public static class DefaultIconLocator
    {
        public static ImageSource FindIconForFilename(string fileName, bool large)
        {
            var ext = System.IO.Path.GetExtension(fileName);
            // Path.GetExtension gives null only for a null name; a name without an extension gives
            // an empty string, so all such names share one cache entry.
            if (ext == null)
                return null;

            // Both caches ignore case, so "Report.PDF" and "notes.pdf" share the ".pdf" entry, and
            // whichever name arrives first decides the icon.
            var cache = large
                ? LargeIconCache
                : SmallIconCache;

            // A new Lazy is built on every call, but only the one stored by GetOrAdd is ever
            // evaluated, so concurrent callers for one extension share a single shell lookup; a
            // null result is cached as well.
            var iconLoader = new Lazy<ImageSource>(() => DoGetFileIcon(fileName, large));

            return cache
                .GetOrAdd(ext, iconLoader)
                .Value;
        }

        private static ImageSource DoGetFileIcon(string fileName, bool large)
        {
            ImageSource source = null;
            var icon = IconReader.GetFileIcon(fileName, large ? IconReader.IconSize.Large : IconReader.IconSize.Small, false);
            if (icon != null)
            {
                source = icon.ToImageSource();
                icon.Dispose();
            }

            return source;
        }

        private static ImageSource ToImageSource(this System.Drawing.Icon icon)
        {
            // Int32Rect.Empty takes the whole icon; freezing makes the bitmap read-only so it can
            // be shared from the cache across threads.
            var bs = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            if (bs.CanFreeze)
                bs.Freeze();

            return bs;
        }

        private static readonly ConcurrentDictionary<string, Lazy<ImageSource>> SmallIconCache = new ConcurrentDictionary<string, Lazy<ImageSource>>(StringComparer.OrdinalIgnoreCase);
        private static readonly ConcurrentDictionary<string, Lazy<ImageSource>> LargeIconCache = new ConcurrentDictionary<string, Lazy<ImageSource>>(StringComparer.OrdinalIgnoreCase);

        private static class IconReader
        {
            public enum IconSize
            {
                Large = 0,
                Small
            }

            public static System.Drawing.Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
            {
                var shfi = new NativeMethods.SHFILEINFO();

                // The flags are combined by adding; the bits are distinct, and SHGFI_LARGEICON is
                // zero, so adding it leaves the value unchanged and large is the default.
                var flags = NativeMethods.SHGFI_ICON |
                             NativeMethods.SHGFI_USEFILEATTRIBUTES;

                if (linkOverlay)
                    flags += NativeMethods.SHGFI_LINKOVERLAY;

                var fileAttributes = NativeMethods.FILE_ATTRIBUTE_NORMAL;

                if (IconSize.Small == size)
                {
                    flags += NativeMethods.SHGFI_SMALLICON;
                }
                else
                {
                    flags += NativeMethods.SHGFI_LARGEICON;
                }

                // Success needs both a non-zero return and an icon handle; otherwise null is
                // returned and DoGetFileIcon yields null.
                if (NativeMethods.SHGetFileInfo(name, fileAttributes, ref shfi, (uint)Marshal.SizeOf(shfi), flags) != IntPtr.Zero
                    && shfi.hIcon != IntPtr.Zero)
                {
                    // Icon.FromHandle does not own the handle, so a clone is kept and the shell's
                    // handle is destroyed right after.
                    var icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(shfi.hIcon).Clone();
                    NativeMethods.DestroyIcon(shfi.hIcon);
                    return icon;
                }

                return null;
            }
        }

        private static class NativeMethods
        {
            // ReSharper disable InconsistentNaming
            public const uint SHGFI_ICON = 0x000000100;  // get icon
            public const uint SHGFI_LINKOVERLAY = 0x000008000;  // put a link overlay on icon
            public const uint SHGFI_LARGEICON = 0x000000000;  // get large icon
            public const uint SHGFI_SMALLICON = 0x000000001;  // get small icon
            public const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;
            public const int MAX_PATH = 260;
            private const int NAMESIZE = 80;

            public const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;

	// ReSharper restore InconsistentNaming
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SHFILEINFO
            {
                public readonly IntPtr hIcon;
                private readonly int iIcon;
                private readonly uint dwAttributes;
                /// <summary>
                /// The inline buffer sizes make Marshal.SizeOf match the native structure whose
                /// size is passed as cbFileInfo.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
                private readonly string szDisplayName;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NAMESIZE)]
                private readonly string szTypeName;
            };

            /// <summary>
            /// The Unicode CharSet binds the wide-character entry point, matching the struct's
            /// Unicode strings.
            /// </summary>
            [DllImport("Shell32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo,
                                                      uint uFlags);

            [DllImport("User32.dll")]
            public static extern int DestroyIcon(IntPtr hIcon);
        }
    }
}
