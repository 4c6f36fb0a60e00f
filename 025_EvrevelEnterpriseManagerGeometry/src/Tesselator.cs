/*
 * Converts an X3D indexed face set into an indexed triangle set. It packs the geometry into a flat
 * byte buffer that starts with a header, passes that buffer to functions loaded from a native
 * library, and reads back an output buffer that begins with the same header layout. SetUpDll must
 * run first, because it binds the five native exports into static delegates that every instance
 * shares. ConvertToIndexedTriangleSet checks the indices, creates a native tesselator, fills the
 * buffer at the offsets from FillBinaryHeader, runs the plain or the cutout tesselation, copies
 * coordinates, normals and indices out, and then destroys the native object.
 */
using System;
using System.Runtime.InteropServices;
using Evrevel.Enterprise.Manager.Common;
using X3DSharp;

namespace Evrevel.Enterprise.Manager.Geometry
{
    /// <summary>
    /// This class is used to convert from X3D-style indexed face sets, to
    /// triangle sets. It works by calling out to a native DLL, that does the
    /// grunt work.
    /// </summary>
    public class Tesselator
    {
        /// <summary>
        /// A module handle to a dynamically loaded DLL.
        /// </summary>
        static IntPtr dllHandle;

        /// <summary>
        /// A pointer to a block of memory allocated within the native tesselator
        /// library.
        /// </summary>
        IntPtr ptr;

        /// <summary>
        /// These delegate fields are null until SetUpNativeMethods assigns them, so any instance
        /// call made before SetUpDll fails on a null delegate.
        /// </summary>
        delegate IntPtr CreateTesselatorMethod();
        static CreateTesselatorMethod CreateTesselator;

        delegate void DestroyTesselatorMethod(IntPtr tesselator);
        static DestroyTesselatorMethod DestroyTesselator;

        /// <summary>
        /// The buffer is the packed header plus coordinate, normal, texture and index data, laid
        /// out at the offsets FillBinaryHeader computes.
        /// </summary>
        delegate void TesselateMethod(
            IntPtr tesselator,
            [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)] byte[] buffer,
            float creaseAngle
            );
        static TesselateMethod Tesselate;

        /// <summary>
        /// Same as Tesselate plus boundaryOnly, which is forwarded unchanged from
        /// ConvertToIndexedTriangleSet.
        /// </summary>
        delegate void TesselateCutoutsMethod(
            IntPtr tesselator,
            [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)] byte[] buffer,
            float creaseAngle,
            bool boundaryOnly
            );
        static TesselateCutoutsMethod TesselateCutouts;

        /// <summary>
        /// Returns a pointer to a buffer held by the native side, beginning with a
        /// GeometryHeader_2_2_0_10; a zero pointer is treated as failure.
        /// </summary>
        delegate IntPtr OutputMethod(IntPtr tesselator);
        static OutputMethod Output;


        /// <summary>
        /// This function sets up a DLL for use with this class. This MUST be
        /// called before any other methods.
        /// </summary>
        public static void SetUpDll(string dllName)
        {
            // The handle from LoadLibrary is not checked here and goes straight to
            // SetUpNativeMethods.
            dllHandle = NativeCode.LoadLibrary(dllName);
            SetUpNativeMethods(dllHandle);
        }

        /// <summary>
        /// Builds the header that describes the buffer: the coordinates start after the header (its
        /// marshalled size less 6 bytes), then come the normals at 3 floats each, the texture
        /// parameters at 1 float each, and the indices at 4 bytes each. For example, 4 points, no
        /// normals or texture and 5 indices with a header part of H bytes give coordOffset H,
        /// normal, texture and index offsets all at H+48, and size H+68.
        /// </summary>
        public static GeometryHeader_2_2_0_10 FillBinaryHeader(X3DComposedGeometryNode geometry)
        {
            GeometryHeader_2_2_0_10 header = new GeometryHeader_2_2_0_10();
            // Matching is on the runtime type's full name, so any other type, including a
            // subclass, falls through and leaves nodeType and indexCount at their default of zero.
            switch (geometry.GetType().ToString())
            {
                case "X3DSharp.IndexedFaceSet":
                    header.nodeType = (int)NodeType.TYPE_INDEXEDFACESET;
                    header.indexCount = (uint)((IndexedFaceSet)geometry).Index.Count;
                    break;
                case "X3DSharp.IndexedTriangleSet":
                    header.nodeType = (int)NodeType.TYPE_INDEXEDTRIANGLESET;
                    header.indexCount = (uint)((IndexedTriangleSet)geometry).Index.Count;
                    break;
                case "X3DSharp.IndexedTriangleStripSet":
                    header.nodeType = (int)NodeType.TYPE_INDEXEDTRIANGLESTRIPSET;
                    header.indexCount = (uint)((IndexedTriangleStripSet)geometry).Index.Count;
                    break;
            }
            header.coordCount = (uint)((Coordinate)geometry.Coord).Point.Count;
            header.coordOffset = (uint)(Marshal.SizeOf(typeof(GeometryHeader_2_2_0_10)) - 6);
            header.normalCount = (uint)(geometry.Normal != null ? ((Normal)geometry.Normal).Vector.Count : 0);
            header.normalOffset = (uint)header.coordOffset + header.coordCount * 3 * (uint)Marshal.SizeOf(typeof(float));
            // Texture data is counted as TextureCoordinateGenerator parameters, one float each,
            // unlike coordinates and normals, which take three floats each.
            header.texCoordCount = (uint)(geometry.TexCoord != null ? ((TextureCoordinateGenerator)geometry.TexCoord).Parameter.Count : 0);
            header.texCoordOffset = (uint)header.normalOffset + header.normalCount * 3 * (uint)Marshal.SizeOf(typeof(float));
            header.indexOffset = (uint)header.texCoordOffset + header.texCoordCount * (uint)Marshal.SizeOf(typeof(float));
            header.ccw = geometry.Ccw;
            header.solid = geometry.Solid;
            // Recomputes the total from scratch; the result equals indexOffset plus the index
            // bytes, so the two must change together.
            uint headerSize = (uint)(Marshal.SizeOf(typeof(GeometryHeader_2_2_0_10)) - 6);
            headerSize += (header.coordCount * 3) * (uint)Marshal.SizeOf(typeof(float));
            headerSize += (header.normalCount * 3) * (uint)Marshal.SizeOf(typeof(float));
            headerSize += (header.texCoordCount) * (uint)Marshal.SizeOf(typeof(float));
            headerSize += (header.indexCount) * (uint)Marshal.SizeOf(typeof(int));
            header.size = headerSize;

            return header;
        }

        /// <summary>
        /// Convert from an IndexedFaceSet to an IndexedTriangleSet. The
        /// result may be null if something went wrong (e.g. the native dll isn't
        /// registered).
        /// </summary>
        public static IndexedTriangleSet ConvertToIndexedTriangleSet(IndexedFaceSet indexedFaceSet, bool isProfile, bool boundaryOnly)
        {
            // -1 is accepted as the X3D face terminator; any other negative index, or one at or
            // past the point count, rejects the whole set before a native object is created.
            foreach (int i in indexedFaceSet.Index)
            {
                if (i < -1 || i >= ((Coordinate)indexedFaceSet.Coord).Point.Count)
                {
                    Console.Error.WriteLine("FaceSet index out of range");
                    return null;
                }
            }

            Tesselator tesselator = CreateNativeTesselator();
            if (tesselator == null) { return null; }

            GeometryHeader_2_2_0_10 header = FillBinaryHeader(indexedFaceSet);
            byte[] buffer = new byte[header.size];
            unsafe
            {
                fixed (byte* p = &buffer[0])
                {
                    // The header struct is marshalled into the start of the buffer, where the
                    // native side reads it.
                    Marshal.StructureToPtr(header, (IntPtr)p, false);
                }
            }

            if (header.coordCount > 0)
            {
                unsafe
                {
                    // Each point contributes three values, and the offset steps 12 bytes, the size
                    // of three floats, so the points sit packed back to back from coordOffset.
                    fixed (byte* ptr = &buffer[header.coordOffset])
                    {
                        int offset = 0;
                        foreach (Vec3f point in ((Coordinate)indexedFaceSet.Coord).Point)
                        {
                            Marshal.Copy(
                                point.ToArray(),
                                0,
                                (IntPtr)(ptr + offset),
                                3);
                            offset += 3 * 4;
                        }
                    }
                }
            }

            if (header.normalCount > 0)
            {
                unsafe
                {
                    fixed (byte* ptr = &buffer[header.normalOffset])
                    {
                        int offset = 0;
                        foreach (Vec3f normal in ((Normal)indexedFaceSet.Normal).Vector)
                        {
                            Marshal.Copy(
                                normal.ToArray(),
                                0,
                                (IntPtr)(ptr + offset),
                                3);
                            offset += 3 * 4;
                        }
                    }
                }
            }

            if (header.texCoordCount > 0)
            {
                unsafe
                {
                    fixed (byte* ptr = &buffer[header.texCoordOffset])
                    {
                        // The parameter list is copied in a single call because each entry is one
                        // float, with no per-element stride.
                        Marshal.Copy(
                            ((TextureCoordinateGenerator)indexedFaceSet.TexCoord).Parameter.ToArray(),
                            0,
                            (IntPtr)ptr,
                            ((TextureCoordinateGenerator)indexedFaceSet.TexCoord).Parameter.Count);
                    }
                }
            }

            if (header.indexCount > 0)
            {
                unsafe
                {
                    fixed (byte* ptr = &buffer[header.indexOffset])
                    {
                        // Indices are copied verbatim, -1 separators included, for the native side
                        // to split into faces.
                        Marshal.Copy(
                            indexedFaceSet.Index.ToArray(),
                            0,
                            (IntPtr)ptr,
                            indexedFaceSet.Index.Count);
                    }
                }
            }

            // isProfile chooses the cutout variant; boundaryOnly has an effect only on that
            // branch.
            if (isProfile)
            {
                tesselator.TesselateCutoutsNative(buffer, indexedFaceSet.CreaseAngle, boundaryOnly);
            }
            else
            {
                tesselator.TesselateNative(buffer, indexedFaceSet.CreaseAngle);
            }
            IntPtr outputBuffer = tesselator.OutputNative();
            if (outputBuffer == IntPtr.Zero) { return null; }
            // The header variable is reused for the output header, so the offsets and counts below
            // refer to outputBuffer, not to the input buffer.
            header = (GeometryHeader_2_2_0_10)Marshal.PtrToStructure(outputBuffer, typeof(GeometryHeader_2_2_0_10));

            IndexedTriangleSet result = new IndexedTriangleSet();
            result.Coord = new Coordinate();
            result.Normal = new Normal();
            result.Solid = indexedFaceSet.Solid;

            unsafe
            {
                // Output is read only if there is at least one coordinate and at least three
                // indices, enough for one triangle; otherwise the result comes back with empty
                // Coord and Normal and no indices.
                if (header.coordCount > 0 && header.indexCount >= 3)
                {
                    // The float pointer walks the coordinates three at a time from coordOffset,
                    // one Vec3f per output point.
                    float* p = (float*)((byte*)outputBuffer + (int)header.coordOffset);
                    for (long i = 0; i < header.coordCount; i++)
                    {
                        ((Coordinate)result.Coord).Point.Add(new Vec3f(p[0], p[1], p[2]));
                        p += 3;
                    }
                    // Normals are read from their own offset; a normalCount of zero skips the loop
                    // and leaves Normal empty.
                    p = (float*)((byte*)outputBuffer + (int)header.normalOffset);
                    for (long i = 0; i < header.normalCount; i++)
                    {
                        ((Normal)result.Normal).Vector.Add(new Vec3f(p[0], p[1], p[2]));
                        p += 3;
                    }
                    int[] indices = new int[header.indexCount];
                    // Indices are copied in bulk from indexOffset into a managed array before
                    // being appended.
                    Marshal.Copy((IntPtr)((byte*)outputBuffer + header.indexOffset), indices, 0, (int)header.indexCount);
                    result.Index.AddRange(indices);
                }
            }

            // The native object is destroyed only after all output has been copied into managed
            // lists, since outputBuffer came from it.
            tesselator.Destroy();
            return result;
        }


        /// <summary>
        /// PRIVATE CONSTRUCTOR.
        /// This class has a static method to construct it, that does error
        /// checking in case of trying to construct from a unregistered DLL.
        /// </summary>
        Tesselator(IntPtr ptr)
        {
            // Holds the native tesselator pointer that every instance wrapper passes to the shared
            // delegates.
            this.ptr = ptr;
        }

        /// <summary>
        /// A zero pointer from CreateTesselator yields null, which ConvertToIndexedTriangleSet
        /// passes on as its own null result.
        /// </summary>
        static Tesselator CreateNativeTesselator()
        {
            IntPtr ptr = CreateTesselator();
            if (ptr == IntPtr.Zero) { return null; }
            return new Tesselator(ptr);
        }

        void Destroy()
        {
            DestroyTesselator(ptr);
        }

        /// <summary>
        /// The instance wrappers below pass this object's native pointer as the first argument to
        /// the matching static delegate.
        /// </summary>
        void TesselateNative(byte[] buffer, float creaseAngle)
        {
            Tesselate(ptr, buffer, creaseAngle);
        }

        void TesselateCutoutsNative(byte[] buffer, float creaseAngle, bool boundaryOnly)
        {
            TesselateCutouts(ptr, buffer, creaseAngle, boundaryOnly);
        }

        IntPtr OutputNative()
        {
            return Output(ptr);
        }


        public static void SetUpNativeMethods(IntPtr dllHandle)
        {
            IntPtr funcPtr;
            // Each export is looked up by name and wrapped as a delegate of the matching
            // signature; calling this again rebinds all five delegates for every instance.
            funcPtr = NativeCode.GetProcAddress(dllHandle, "CreateTesselator");
            CreateTesselator = (CreateTesselatorMethod)Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(CreateTesselatorMethod));
            funcPtr = NativeCode.GetProcAddress(dllHandle, "DestroyTesselator");
            DestroyTesselator = (DestroyTesselatorMethod)Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(DestroyTesselatorMethod));
            funcPtr = NativeCode.GetProcAddress(dllHandle, "Tesselate");
            Tesselate = (TesselateMethod)Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(TesselateMethod));
            funcPtr = NativeCode.GetProcAddress(dllHandle, "TesselateCutouts");
            TesselateCutouts = (TesselateCutoutsMethod)Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(TesselateCutoutsMethod));
            funcPtr = NativeCode.GetProcAddress(dllHandle, "Output");
            Output = (OutputMethod)Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(OutputMethod));
        }
    }
}
