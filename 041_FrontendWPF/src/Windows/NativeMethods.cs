/*
 * Wraps Win32 GetWindowPlacement and SetWindowPlacement, so a window's state and position can be
 * saved as ten comma-separated integers and restored from them. GetPlacement writes the fields in
 * struct order, and SetPlacement reads them back by the same positions, so the two orders must
 * stay in step.
 */
namespace Frontend.WPF.Windows
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;

    internal static class NativeMethods
    {
        /// <summary>
        /// Reads and writes a window's placement (state and normal position) as a string of the
        /// WINDOWPLACEMENT fields separated by commas.
        /// </summary>
        internal static class WindowPlacement
        {
            public static string GetPlacement(IntPtr windowHandle)
            {
                // Win32 requires length to hold the struct size before the call. A failed call
                // yields null instead of text.
                var placement = new WINDOWPLACEMENT { length = Marshal.SizeOf(typeof(WINDOWPLACEMENT)) };
                if (!GetWindowPlacement(windowHandle, ref placement))
                    return null;

                var values = new[]
                {
                    placement.flags, placement.showCmd,
                    placement.minPosition.X, placement.minPosition.Y, placement.maxPosition.X, placement.maxPosition.Y,
                    placement.normalPosition.Left, placement.normalPosition.Top, placement.normalPosition.Right, placement.normalPosition.Bottom
                };
                // With flags 0, showCmd 1, both points at (-1,-1) and a normal rectangle of
                // 100,100,900,700, the text is "0,1,-1,-1,-1,-1,100,100,900,700". The invariant
                // culture keeps the format the same on every locale.
                return string.Join(",", values.Select(v => v.ToString(CultureInfo.InvariantCulture)));
            }

            /// <summary>
            /// A string that is not a saved placement is ignored. A minimized window is restored
            /// to normal instead.
            /// </summary>
            public static void SetPlacement(IntPtr windowHandle, string placementText)
            {
                var parts = (placementText ?? string.Empty).Split(',');
                // Null turns into one empty part and so fails the count of ten. Any wrong count or
                // non-integer part leaves the window untouched.
                if (parts.Length != 10 || !parts.All(p => int.TryParse(p, NumberStyles.Integer, CultureInfo.InvariantCulture, out _)))
                    return;

                var v = parts.Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                // The saved flags at index 0 are not used; flags is set to 0.
                var placement = new WINDOWPLACEMENT
                {
                    length = Marshal.SizeOf(typeof(WINDOWPLACEMENT)),
                    flags = 0,
                    showCmd = v[1] == SW_SHOWMINIMIZED ? SW_SHOWNORMAL : v[1],
                    minPosition = new POINT { X = v[2], Y = v[3] },
                    maxPosition = new POINT { X = v[4], Y = v[5] },
                    normalPosition = new RECT { Left = v[6], Top = v[7], Right = v[8], Bottom = v[9] }
                };
                SetWindowPlacement(windowHandle, ref placement);
            }

            /// <summary>
            /// Win32 show-command values: 1 shows a window normally and 2 shows it minimized.
            /// </summary>
            private const int SW_SHOWNORMAL = 1;
            private const int SW_SHOWMINIMIZED = 2;

            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            private static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

            /// <summary>
            /// Field order and int sizes must match the Win32 WINDOWPLACEMENT layout, because the
            /// struct is marshalled in sequence. The text format follows this order too.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            private struct WINDOWPLACEMENT
            {
                public int length;
                public int flags;
                public int showCmd;
                public POINT minPosition;
                public POINT maxPosition;
                public RECT normalPosition;
            }

            [StructLayout(LayoutKind.Sequential)]
            private struct POINT
            {
                public int X;
                public int Y;
            }

            [StructLayout(LayoutKind.Sequential)]
            private struct RECT
            {
                public int Left;
                public int Top;
                public int Right;
                public int Bottom;
            }
        }
    }
}
