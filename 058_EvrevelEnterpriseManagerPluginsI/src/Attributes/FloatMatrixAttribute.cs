/*
 * Copies a native 4x4 float matrix attribute into a Matrix4f, one element per native call.
 */
using System;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes
{
    class FloatMatrixAttribute : Attribute
    {
        public FloatMatrixAttribute(IntPtr ptr)
            : base(ptr) { }

        public X3DSharp.Matrix4f GetValue()
        {
            float[] matrix = new float[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Elements are packed by row: row i, column j goes to index i * 4 + j, for
                    // example row 3, column 0 to index 12.
                    matrix[i * 4 + j] = Native.Attribute_FloatMatrix_GetValueAt(Ptr, i, j);
                }
            }
            return new X3DSharp.Matrix4f(matrix);
        }

        class Native
        {
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern float Attribute_FloatMatrix_GetValueAt(IntPtr ptr, int row, int column);
        }
    }
}
