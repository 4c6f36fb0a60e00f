/*
 * Holds the raw native pointer that subclasses pass to their native calls, plus the DLL name their
 * DllImport declarations share.
 */
using System;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc
{
    class BaseObject
    {
        protected const string IfcLoaderDll = "Ifc.Native.dll";

        public IntPtr Ptr
        {
            get { return ptr; }
            set { this.ptr = value; }
        }
        private IntPtr ptr = IntPtr.Zero;

        public BaseObject(IntPtr ptr)
        {
            this.ptr = ptr;
        }
    }
}
