/*
 * Reads a three-component float vector attribute from the native loader and returns it as a Vec3f.
 */
using System;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes
{
    class FloatVectorAttribute : Attribute
    {
        public FloatVectorAttribute(IntPtr ptr)
            : base(ptr) { }

        public X3DSharp.Vec3f GetValue()
        {
            // Each component is a separate native call, indexed 0, 1 and 2 for x, y and z; no
            // length is queried first.
            float x = Native.Attribute_FloatVector_GetValueAt(Ptr, 0);
            float y = Native.Attribute_FloatVector_GetValueAt(Ptr, 1);
            float z = Native.Attribute_FloatVector_GetValueAt(Ptr, 2);
            return new X3DSharp.Vec3f(x, y, z);
        }

        class Native
        {
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern float Attribute_FloatVector_GetValueAt(IntPtr ptr, int dim);
        }
    }
}
