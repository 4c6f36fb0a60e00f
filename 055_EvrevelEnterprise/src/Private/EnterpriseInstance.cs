/*
 * Wraps a native handle and tracks whether it has been disposed. Dispose zeroes the handle once
 * and sets the flag, and later calls do nothing. After that, VerifiedPtr throws
 * InvalidModelException, while Ptr returns the zeroed value without any check.
 */
using System;

namespace Evrevel.Enterprise
{
    internal class EnterpriseInstance : IDisposable
    {
        #region Private Data

        IntPtr ptr;
        bool disposed;

        #endregion

        #region Public Properties

        public IntPtr VerifiedPtr
        {
            get
            {
                // The check looks only at the pointer, so a wrapper constructed with IntPtr.Zero
                // fails here just like a disposed one.
                if (this.ptr == IntPtr.Zero)
                    throw new InvalidModelException("Cannot access a disposed model");
                return this.ptr;
            }
        }

        public IntPtr Ptr
        {
            get { return this.ptr; }
        }

        #endregion

        #region Construction

        public EnterpriseInstance(IntPtr ptr)
        {
            this.ptr = ptr;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.ptr = IntPtr.Zero;
                this.disposed = true;
            }
        }

        #endregion
    }
}
