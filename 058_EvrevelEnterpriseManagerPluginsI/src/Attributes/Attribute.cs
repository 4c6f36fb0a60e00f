/*
 * Wraps a native attribute handle and fetches its type from the native loader lazily, caching it
 * so later reads need no native call; subclasses add typed value access.
 */
using System;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes
{
    class Attribute : BaseObject
    {
        public ATTRIBUTE_TYPE AttributeType
        {
            get
            {
                // A native result of ATTRIBUTE_TYPE_NONE is not cached, so such a handle is
                // queried again on each read.
                if (_attributeType == ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_NONE)
                {
                    _attributeType = Native.Attribute_GetType(Ptr);
                }
                return _attributeType;
            }
        }

        private ATTRIBUTE_TYPE _attributeType = 0;

        public static int X = 0;
        public static int Y = 1;
        public static int Z = 2;
        public static int R = 3;

        public Attribute(IntPtr ptr)
            : base(ptr) { }

        class Native
        {
            [DllImport(IfcLoaderDll, CallingConvention = CallingConvention.Cdecl)]
            public static extern ATTRIBUTE_TYPE Attribute_GetType(IntPtr ptr);
        }
    }
}
