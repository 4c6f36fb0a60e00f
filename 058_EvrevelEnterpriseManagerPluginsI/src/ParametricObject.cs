using System;
using System.Collections.Generic;
using Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc
{
    /// <summary>
    /// A node of the imported object tree held in native memory, with children and named
    /// attributes.
    /// </summary>
    class ParametricObject : BaseObject
    {
        /// <summary>
        /// Both ids are stored on the native object, so reads and writes go through the native
        /// library every time.
        /// </summary>
        public int XmpId
        {
            get { return Native.ParametricObject_GetXmpId(Ptr); }
            set { Native.ParametricObject_SetXmpId(Ptr, value); }
        }

        public int GeometryId
        {
            get { return Native.ParametricObject_GetGeometryId(Ptr); }
            set { Native.ParametricObject_SetGeometryId(Ptr, value); }
        }

        public ParametricObject(IntPtr ptr)
            : base(ptr) { }

        public uint GetChildCount()
        {
            return Native.ParametricObject_GetChildCount(Ptr);
        }

        /// <summary>
        /// Releases the native object once and zeroes the pointer, so a second call returns 0
        /// without calling native code.
        /// </summary>
        public uint Clear()
        {
            uint retVal = 0;

            if (Ptr != IntPtr.Zero)
            {
                retVal = Native.ParametricObject_Clear(Ptr);

                Ptr = IntPtr.Zero;
            }

            return retVal;
        }

        /// <summary>
        /// The child index must be below GetChildCount; no range check is done here.
        /// </summary>
        public ParametricObject GetChild(uint child)
        {
            return new ParametricObject(Native.ParametricObject_GetChild(Ptr, child));
        }

        /// <summary>
        /// Builds a new list and new wrappers on every access; cache the result when iterating more
        /// than once.
        /// </summary>
        public List<ParametricObject> Children
        {
            get
            {
                List<ParametricObject> children = new List<ParametricObject>();
                uint count = GetChildCount();
                for (uint i = 0; i < count; i++)
                {
                    children.Add(GetChild(i));
                }
                return children;
            }
        }

        /// <summary>
        /// Returns null when the attribute is missing or its type has no wrapper class here.
        /// </summary>
        public Attributes.Attribute GetAttribute(ATTRIBUTE_TYPE attributeType, string attributeName)
        {
            IntPtr attributePtr = Native.ParametricObject_GetAttribute(Ptr, attributeType, attributeName);
            if (attributePtr == IntPtr.Zero)
            {
                return null;
            }
            // The wrapper is chosen from the requested type, not from the type the native
            // attribute reports.
            switch (attributeType)
            {
                case ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING:
                    return new StringAttribute(attributePtr);
                case ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_ULONG:
                    return new ULongAttribute(attributePtr);
                case ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_BOOL:
                    return new BoolAttribute(attributePtr);
                case ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_FLOAT_VECTOR:
                    return new FloatVectorAttribute(attributePtr);
                case ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_FLOAT_MATRIX:
                    return new FloatMatrixAttribute(attributePtr);
                case ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_DOUBLE_MATRIX:
                    return new DoubleMatrixAttribute(attributePtr);
            }
            return null;
        }

        class Native
        {
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern uint ParametricObject_Clear(IntPtr ptr);

            /// <summary>
            /// Get the count of children of a parametric object.
            /// </summary>
            /// <param name="ptr">Pointer to the native parametric object instance.</param>
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern uint ParametricObject_GetChildCount(IntPtr ptr);

            /// <summary>
            /// Gets the parametric object of child of a parametric object at given index.
            /// </summary>
            /// <param name="ptr">Pointer to the native parametric object instance.</param>
            /// <param name="child">Index of the child object.</param>
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr ParametricObject_GetChild(IntPtr ptr, uint child);

            /// <summary>
            /// Gets an attribute of the parametric object.
            /// </summary>
            /// <param name="ptr">Pointer to the native parametric object instance.</param>
            /// <param name="atributeType">The type of the attribute.</param>
            /// <param name="attributeName">The name of the attribute.</param>
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr ParametricObject_GetAttribute(IntPtr ptr, ATTRIBUTE_TYPE atributeType, string attributeName);

            /// <summary>
            /// Gets the XMP id of a parametric object.
            /// </summary>
            /// <param name="ptr">Pointer to a ParametricObject</param>
            /// <returns>XMP id</returns>
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern int ParametricObject_GetXmpId(IntPtr ptr);
            /// <summary>
            /// Sets the XMP id of a parametric object.
            /// </summary>
            /// <param name="ptr">Pointer to a ParametricObject</param>
            /// <param name="xmpId">XMP id value</param>
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern void ParametricObject_SetXmpId(IntPtr ptr, int xmpId);

            /// <summary>
            /// Gets the geometryId of a parametric object.
            /// </summary>
            /// <param name="ptr">Pointer to a ParametricObject</param>
            /// <returns>GeometryId</returns>
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern int ParametricObject_GetGeometryId(IntPtr ptr);
            /// <summary>
            /// Sets the geometryId of a parametric object.
            /// </summary>
            /// <param name="ptr">Pointer to a ParametricObject</param>
            /// <param name="xmpId">GeometryId value</param>
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern void ParametricObject_SetGeometryId(IntPtr ptr, int xmpId);
        }
    }
}
