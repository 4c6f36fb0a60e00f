/*
 * Wraps a native indexed face set pointer and copies its flags, coordinate indices and points into
 * an X3DSharp IndexedFaceSet, one native call per value. ToX3DIndexedFaceSet leaves an empty
 * Normal node; GenerateAndSetNormals asks the native side to compute normals and replaces that
 * node with them.
 */
using System;
using X3DSharp;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc
{
    class SimpleIndexedFaceSet
    {
        /// <summary>
        /// Passed unchanged to every native call; nothing in this class releases it.
        /// </summary>
        private IntPtr indexedFaceSetPointer;
        
        /// <summary>
        /// The three boolean imports marshal their result as one byte (I1) instead of .NET's
        /// default four-byte BOOL.
        /// </summary>
        [DllImport(IfcImporterNative.IfcLoaderDll)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool IndexedFaceSet_Convex(IntPtr indexedFaceSetPtr);


        [DllImport(IfcImporterNative.IfcLoaderDll)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool IndexedFaceSet_Solid(IntPtr indexedFaceSetPtr);


        [DllImport(IfcImporterNative.IfcLoaderDll)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool IndexedFaceSet_Ccw(IntPtr indexedFaceSetPtr);


        [DllImport(IfcImporterNative.IfcLoaderDll)]
        private static extern float IndexedFaceSet_CreaseAngle(IntPtr indexedFaceSetPtr);


        /// <summary>
        /// CoordIndexCount and CoordIndexAt are used as a pair: the count bounds the index passed
        /// to CoordIndexAt.
        /// </summary>
        [DllImport(IfcImporterNative.IfcLoaderDll)]
        private static extern int IndexedFaceSet_CoordIndexCount(IntPtr indexedFaceSetPtr);


        [DllImport(IfcImporterNative.IfcLoaderDll)]
        private static extern int IndexedFaceSet_CoordIndexAt(IntPtr indexedFaceSetPtr, int index);

        [DllImport(IfcImporterNative.IfcLoaderDll)]
        private static extern int IndexedFaceSet_CoordCount(IntPtr indexedFaceSetPtr);


        /// <summary>
        /// index selects the point and dim the component, 0 to 2 for x, y and z.
        /// </summary>
        [DllImport(IfcImporterNative.IfcLoaderDll)]
        private static extern float IndexedFaceSet_GetVec3fValueAt(IntPtr indexedFaceSetPtr, int index, int dim);

        /// <summary>
        /// Must run before NormalCount and GetVec3fNormalValueAt are read, as GenerateAndSetNormals
        /// does.
        /// </summary>
        [DllImport(IfcImporterNative.IfcLoaderDll)]
        private static extern void IndexedFaceSet_GenerateNormals(IntPtr indexedFaceSetPtr);

        [DllImport(IfcImporterNative.IfcLoaderDll)]
        private static extern int IndexedFaceSet_NormalCount(IntPtr indexedFaceSetPtr);

        [DllImport(IfcImporterNative.IfcLoaderDll)]
        private static extern float IndexedFaceSet_GetVec3fNormalValueAt(IntPtr indexedFaceSetPtr, int index, int dim);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="indexedFaceSetPointer">A pointer to an Ifc::IfcIndexedFaceSet native object.</param>
        public SimpleIndexedFaceSet(IntPtr indexedFaceSetPointer)
        {
            this.indexedFaceSetPointer = indexedFaceSetPointer;
        }

        /// <summary>
        /// Gets the X3D equivalent to the IfcIndexedFaceSet.
        /// </summary>
        /// <returns>The X3D equivalent to the IfcIndexedFaceSet.</returns>
        public IndexedFaceSet ToX3DIndexedFaceSet()
        {
            IndexedFaceSet indexedFaceSet = new IndexedFaceSet();

            indexedFaceSet.Convex = convex();
            indexedFaceSet.Solid = solid();
            indexedFaceSet.Ccw = ccw();
            indexedFaceSet.CreaseAngle = creaseAngle();

            // Index and Coord come from separate loops, so indices refer to points by their
            // position in the Coord list.
            indexedFaceSet.Index = coordIndex();
            indexedFaceSet.Coord = coordinate();
            // A fresh, empty Normal; call GenerateAndSetNormals with this face set to fill it.
            indexedFaceSet.Normal = new Normal();
            return indexedFaceSet;
        }

        /// <summary>
        /// Check this before converting, because the other methods pass the pointer to native code
        /// as is.
        /// </summary>
        public bool IsValid()
        {
            return (indexedFaceSetPointer != IntPtr.Zero);
        }

        private bool convex()
        {
            return IndexedFaceSet_Convex(indexedFaceSetPointer);
        }

        private bool solid()
        {
            return IndexedFaceSet_Solid(indexedFaceSetPointer);
        }

        private bool ccw()
        {
            return IndexedFaceSet_Ccw(indexedFaceSetPointer);
        }

        private float creaseAngle()
        {
            return IndexedFaceSet_CreaseAngle(indexedFaceSetPointer);
        }

        private MFInt32 coordIndex()
        {
            MFInt32 coordinateIndex = new MFInt32();
            int count = IndexedFaceSet_CoordIndexCount(indexedFaceSetPointer);
            for (int i = 0; i < count; i++)
            {
                // Values are copied in native order without checks, so any face separators the
                // native list holds are kept.
                coordinateIndex.Add(IndexedFaceSet_CoordIndexAt(indexedFaceSetPointer, i));
            }
            return coordinateIndex;
        }

        private Coordinate coordinate()
        {
            Coordinate coordinate = new Coordinate();
            MFVec3f point = coordinate.Point;
            int count = IndexedFaceSet_CoordCount(indexedFaceSetPointer);
            // Three native calls per point: 100 points cost 300 calls plus the count.
            for (int index = 0; index < count; index++)
            {
                float x = IndexedFaceSet_GetVec3fValueAt(indexedFaceSetPointer, index, 0);
                float y = IndexedFaceSet_GetVec3fValueAt(indexedFaceSetPointer, index, 1);
                float z = IndexedFaceSet_GetVec3fValueAt(indexedFaceSetPointer, index, 2);

                Vec3f vec3f = new Vec3f(x, y, z);
                point.Add(vec3f);
            }
            return coordinate;
        }

        public void GenerateAndSetNormals(IndexedFaceSet indexedFaceSet)
        {
            Normal normal = new Normal();
            // Normals are generated before the count is read, so the count reflects the freshly
            // generated set.
            IndexedFaceSet_GenerateNormals(indexedFaceSetPointer);
            MFVec3f vector = normal.Vector;
            int count = IndexedFaceSet_NormalCount(indexedFaceSetPointer);
            for (int index = 0; index < count; index++)
            {
                float x = IndexedFaceSet_GetVec3fNormalValueAt(indexedFaceSetPointer, index, 0);
                float y = IndexedFaceSet_GetVec3fNormalValueAt(indexedFaceSetPointer, index, 1);
                float z = IndexedFaceSet_GetVec3fNormalValueAt(indexedFaceSetPointer, index, 2);

                Vec3f vec3f = new Vec3f(x, y, z);
                vector.Add(vec3f);
            }
            // Replaces whatever Normal node the face set had, including the empty one from
            // ToX3DIndexedFaceSet.
            indexedFaceSet.Normal = normal;
        }
    }
}
