/*
 * Declares the ole32 hook for installing a COM message filter on the current thread, plus the
 * filter interface that callers implement.
 */
namespace Integration.Excel
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    internal static class NativeMethods
    {
        [DllImport("ole32.dll", EntryPoint = "CoRegisterMessageFilter")]
        internal static extern int CoRegisterMessageFilter(NativeMethods.IComMessageFilter newFilter, out NativeMethods.IComMessageFilter oldFilter);

        [ComImport]
        [Guid("00000016-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IComMessageFilter
        {
            /// <summary>
            /// PreserveSig passes these int results straight to COM; member order must match the
            /// native vtable.
            /// </summary>
            [MethodImpl(MethodImplOptions.PreserveSig)]
            int HandleInComingCall(int dwCallType, nint hTaskCaller, int dwTickCount, nint lpInterfaceInfo);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int RetryRejectedCall(nint hTaskCallee, int dwTickCount, int dwRejectType);

            [MethodImpl(MethodImplOptions.PreserveSig)]
            int MessagePending(nint hTaskCallee, int dwTickCount, int dwPendingType);
        }
    }
}
