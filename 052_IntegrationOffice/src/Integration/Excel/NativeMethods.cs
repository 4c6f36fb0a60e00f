/*
 * Interop declarations for installing a COM message filter on the current thread. They cover the
 * ole32 registration call and the managed form of the filter interface, whose three callbacks
 * answer incoming calls, rejected outgoing calls and pending messages.
 */
using System;
using System.Runtime.InteropServices;

namespace Integration.Excel
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Returns an HRESULT, zero on success, and hands back the previously installed filter so
        /// it can be restored later.
        /// </summary>
        [DllImport("ole32.dll")]
        internal static extern int CoRegisterMessageFilter(
            IComMessageFilter newFilter, out IComMessageFilter oldFilter);

        [ComImport()]
        [Guid("00000016-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IComMessageFilter
        {
            /// <summary>
            /// PreserveSig returns the int as it is instead of turning a failure HRESULT into an
            /// exception, because these callbacks return codes, not errors.
            /// </summary>
            [PreserveSig]
            int HandleInComingCall(
                int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo);


            [PreserveSig]
            int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType);


            [PreserveSig]
            int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType);
        }
    }
}
