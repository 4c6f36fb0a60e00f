/*
 * Installs a COM message filter on the calling thread for as long as this object lives, so that
 * outgoing COM calls rejected by a busy server are retried instead of failing at once. The
 * constructor switches the thread to STA and registers the inner filter, keeping the filter it
 * replaced. Dispose or the finalizer calls Revoke, which puts that earlier filter back.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace Integration.Excel
{
    internal sealed class ComMessageFilter : IDisposable
    {
        private readonly ComMessageFilterImpl messageFilter;
        /// <summary>
        /// Set only after registration succeeds, so Revoke does nothing when called a second time.
        /// </summary>
        private bool isRegistered;
        private NativeMethods.IComMessageFilter oldFilter;

        public ComMessageFilter(TimeSpan timeout)
        {
            this.messageFilter = new ComMessageFilterImpl(timeout);
            this.Register();
        }

        ~ComMessageFilter()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            this.Dispose(true);
        }

        [Conditional("DEBUG")]
        private static void CheckOldAndNewFilterDifferent(NativeMethods.IComMessageFilter oldFilter, NativeMethods.IComMessageFilter newFilter)
        {
        }

        private void Dispose(bool disposing)
        {
            this.Revoke();
        }

        private void Register()
        {
            // COM message filters are supported only in single-threaded apartments, so the thread
            // is switched before registering.
            Thread.CurrentThread.SetApartmentState(ApartmentState.STA);

            // The replaced filter comes back in oldFilter; a nonzero HRESULT is rethrown with its
            // code.
            int registerResult = NativeMethods.CoRegisterMessageFilter(this.messageFilter, out this.oldFilter);
            if (registerResult != 0)
            {
                throw new COMException("CoRegisterMessageFilter failed", registerResult);
            }

            this.isRegistered = true;
        }

        private void Revoke()
        {
            if (this.isRegistered)
            {
                NativeMethods.IComMessageFilter unregisteredFilter;

                // Reinstalls the filter that was active before Register.
                NativeMethods.CoRegisterMessageFilter(this.oldFilter, out unregisteredFilter);
                this.oldFilter = null;
                this.isRegistered = false;
            }
        }

        private class ComMessageFilterImpl : NativeMethods.IComMessageFilter
        {
            // These constants are documented on MSDN so we can safely inline them.
            private const int SERVERCALL_ISHANDLED = 0;
            private const int SERVERCALL_RETRYLATER = 2;
            private const int PENDINGMSG_WAITDEFPROCESS = 2;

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
                // dwTickCount is the milliseconds elapsed since the call was first made. Only
                // "retry later" rejections are retried, and only inside the timeout: with a 5
                // second timeout, a rejection at 4900 ms is retried and one at 5000 ms is not.
                if ((dwTickCount < this.timeout.TotalMilliseconds) && (dwRejectType == SERVERCALL_RETRYLATER))
                {
                    // Retry until self.timeout.
                    const int MILLISECOND = 100;
                    // A value of 100 or more makes COM wait that many milliseconds and then retry.
                    return MILLISECOND;
                }
                else
                {
                    // -1 makes COM cancel the call, so it fails to the caller.
                    return -1;
                }
            }

            public int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
            {
                return PENDINGMSG_WAITDEFPROCESS;
            }
        }
    }
}
