/*
 * Reads a string attribute from native code with a size-query-then-fill protocol and decodes the
 * bytes as UTF-8.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes
{
    class StringAttribute : Attribute
    {
        public StringAttribute(IntPtr ptr) 
            : base(ptr) { }

        public string GetString()
        {
            string retVal;

            int[] intBuf = { 0 };

            // A first call with no buffer only reports the needed byte count in intBuf[0].
            Native.Attribute_String_GetValue(Ptr, IntPtr.Zero, intBuf);

            IntPtr intPtr = Marshal.AllocCoTaskMem(intBuf[0]);

            Native.Attribute_String_GetValue(Ptr, intPtr, intBuf);

            if (intBuf[0] == 0)
            {
                retVal = "";
            }
            else
            {
                // The last of the reported bytes is left out: a count of 6 copies 5 bytes.
                byte[] byteBuf = new byte[intBuf[0] - 1];
                Marshal.Copy(intPtr, byteBuf, 0, intBuf[0] - 1);

                retVal = System.Text.Encoding.UTF8.GetString(byteBuf);
            }
            // Freed on both paths, since the block is allocated before the branch.
            Marshal.FreeCoTaskMem(intPtr);

            return retVal;
        }

        class Native
        {
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern void Attribute_String_GetValue(IntPtr enterpriseApplicationPtr,
                IntPtr buffer, [MarshalAs(UnmanagedType.LPArray)] int[] bufferSize);
        }
    }
}
