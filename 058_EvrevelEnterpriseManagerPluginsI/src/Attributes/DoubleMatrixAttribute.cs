/*
 * Copies a native 4x4 double matrix attribute into a Matrix4d, one element per native call.
 */
using System;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes
{
    class DoubleMatrixAttribute : Attribute
    {
        public DoubleMatrixAttribute(IntPtr ptr)
            : base(ptr) { }

        public X3DSharp.Matrix4d GetValue()
        {
            double[] matrix = new double[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Row-major packing: row i, column j lands at i * 4 + j, so row 1, column 2
                    // goes to index 6; the 16 elements cost 16 native calls.
                    matrix[i * 4 + j] = Native.Attribute_DoubleMatrix_GetValueAt(Ptr, i, j);
                }
            }
            return new X3DSharp.Matrix4d(matrix);
        }

        class Native
        {
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern double Attribute_DoubleMatrix_GetValueAt(IntPtr ptr, int row, int column);
        }
    }
}
