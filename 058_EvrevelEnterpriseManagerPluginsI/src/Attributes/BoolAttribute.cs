/*
 * Reads and writes a boolean attribute value through the native loader, passing the wrapped handle
 * on each call.
 */
using System;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes
{
    class BoolAttribute : Attribute
    {
        public BoolAttribute(IntPtr ptr)
            : base(ptr) { }

        public bool GetValue()
        {
            return Native.Attribute_Bool_GetValue(Ptr);
        }

        public void SetValue(bool value)
        {
            Native.Attribute_Bool_SetValue(Ptr, value);
        }

        class Native
        {
            /// <summary>
            /// I1 marshals the value as one byte rather than .NET's default four-byte BOOL; the
            /// setter below uses the same size.
            /// </summary>
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            public static extern bool Attribute_Bool_GetValue(IntPtr ptr);

            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern void Attribute_Bool_SetValue(IntPtr ptr, [MarshalAs(UnmanagedType.I1)] bool value);
        }
    }
}
