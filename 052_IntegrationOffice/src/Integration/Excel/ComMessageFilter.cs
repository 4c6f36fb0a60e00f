using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace Integration.Excel
{
    internal sealed class ComMessageFilter : IDisposable
    {
        private readonly ComMessageFilterImpl messageFilter;
        
        private bool isRegistered;
        private NativeMethods.IComMessageFilter oldFilter;

        public ComMessageFilter(TimeSpan timeout)
        {
            messageFilter = new ComMessageFilterImpl(timeout);
            Register();
        }

        ~ComMessageFilter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);

            Dispose(true);
        }

        [Conditional("DEBUG")]
        private static void CheckOldAndNewFilterDifferent(
            NativeMethods.IComMessageFilter oldFilter, NativeMethods.IComMessageFilter newFilter)
        {
#if DEBUG
            if (oldFilter != null && Marshal.IsComObject(oldFilter))
            {
                object oldFilterImpl;
                object newFilterImpl;
                if (Marshal.TryGetComInstance(oldFilter, out oldFilterImpl)
                    && Marshal.TryGetComInstance(newFilter, out newFilterImpl)
                    && ReferenceEquals(oldFilterImpl, newFilterImpl))
                {
                    throw new InvalidOperationException("Same filter registered twice!");
                }
            }
#endif
        }

        private void Dispose(bool disposing)
        {
            Revoke();
        }

        private void Register()
        {
            Thread.CurrentThread.SetApartmentState(ApartmentState.STA);

            var newFilter = messageFilter;

            var hr = NativeMethods.CoRegisterMessageFilter(newFilter, out oldFilter);
            if (hr != 0)
            {
                throw new COMException("CoRegisterMessageFilter failed", hr);
            }

            CheckOldAndNewFilterDifferent(oldFilter, newFilter);

            isRegistered = true;
        }

        private void Revoke()
        {
            if (!isRegistered)
            {
                return;
            }

            NativeMethods.IComMessageFilter disregard;
            NativeMethods.CoRegisterMessageFilter(oldFilter, out disregard);
            oldFilter = null;

            isRegistered = false;
        }

        private class ComMessageFilterImpl : NativeMethods.IComMessageFilter
        {
            private const int SERVERCALL_ISHANDLED = 0x0;
            private const int SERVERCALL_RETRYLATER = 0x2;
            private const int PENDINGMSG_WAITDEFPROCESS = 0x2;

            private readonly TimeSpan timeout;

            public ComMessageFilterImpl(TimeSpan timeout)
            {
                this.timeout = timeout;
            }

            public int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
            {
                return SERVERCALL_ISHANDLED;
            }

            public int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
            {
                if (dwTickCount < timeout.TotalMilliseconds && dwRejectType == SERVERCALL_RETRYLATER)
                {
                    return 100;
                }

                return -1;
            }

            public int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
            {
                return PENDINGMSG_WAITDEFPROCESS;
            }

        }
    }
}
