/*
 * Asks the Windows shell for the display type name of a file name or extension, and returns null
 * when the call fails.
 */
using System;
using System.Runtime.InteropServices;

namespace Desktop.Common
{
    public static class TypeDescriptionHelper
    {
        public static string GetFileTypeDescription(string fileNameOrExtension)
        {
            var shinfo = new NativeMethods.SHFILEINFO();

            // With SHGFI_USEFILEATTRIBUTES the shell works from the name and the passed
            // attributes, so the file need not exist.
            IntPtr ptr = NativeMethods.SHGetFileInfo(fileNameOrExtension,
                (uint) 0x80, ref shinfo, (uint) Marshal.SizeOf(typeof (NativeMethods.SHFILEINFO)),
                NativeMethods.SHGFI_TYPENAME | NativeMethods.SHGFI_USEFILEATTRIBUTES);

            return ptr == IntPtr.Zero ? null : shinfo.szTypeName;
        }
    }
}
