/*
 * Reads an unsigned integer attribute value from the native loader through the wrapped handle; the
 * value arrives as a 32-bit C# uint.
 */
using System;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes
{
    class ULongAttribute : Attribute
    {
        public ULongAttribute(IntPtr ptr)
            : base(ptr) { }

        public uint GetValue()
        {
            return Native.Attribute_ULong_GetValue(Ptr);
        }

        class Native
        {
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern uint Attribute_ULong_GetValue(IntPtr ptr);
        }
    }
}
