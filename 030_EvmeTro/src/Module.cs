/*
 * Declares managed entry points into a native imaging DLL, plus a few managed helpers around them.
 * Almost every member is an extern P/Invoke declaration whose managed name can differ from the
 * native export named in its EntryPoint. Images, multi-page documents, window handles and
 * device-context handles all travel as untyped void* pointers, so the compiler cannot tell one
 * kind from another. DIBCreateFromResource is the only method that chains calls: it loads a GDI
 * bitmap, passes it to DIBCreateFromHBitmap and then deletes the GDI handle. Module.RunInitProcs
 * forwards to Functions.InitProcs, and the four bool helpers all return true.
 */
using System;
using System.Runtime.InteropServices;

using global::Vulcan;
using global::Vulcan.VO;
using global::Vulcan.__VOWin32APILibrary;

/// <summary>
/// Sits in the global namespace, outside EvmeTro, and holds only the RunInitProcs hook, so it
/// reaches Functions through its namespace-qualified name.
/// </summary>
internal class Module
{

    /// <summary>
    /// RunInitProcs carries SpecialName and does no work of its own; any startup work belongs in
    /// Functions.InitProcs, which it calls.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static void RunInitProcs()
    {
         // This call is the whole body, and InitProcs has an empty body, so running this hook has
         // no effect beyond the call itself.
         EvmeTro.Functions.InitProcs();
    }

}
namespace EvmeTro
{
    using global::Vulcan;
    using global::Vulcan.VO;
    using global::Vulcan.__VOWin32APILibrary;
    using global::System;
    using global::System.Diagnostics;
    using global::System.Runtime.CompilerServices;
    
    using global::Vulcan.Internal;
    
    /// <summary>
    /// Functions is sealed and its only constructor is private, so it is used only through static
    /// members. CompilerGlobalScope marks the class as one whose members are treated as global. The
    /// CharSet on StructLayout plays no part in the bindings below, because each DllImport sets its
    /// own CharSet and the class has no fields.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), System.Runtime.CompilerServices.CompilerGlobalScope]
    public sealed class Functions
    {
        /// <summary>
        /// Every import repeats one attribute pattern. ExactSpelling = true makes the runtime bind
        /// only the export named in EntryPoint, without trying A or W suffixed names, so
        /// CharSet.Auto never redirects a call to another export. SetLastError = true has the
        /// marshaller save the thread's Win32 last error for Marshal.GetLastWin32Error.
        /// SuppressUnmanagedCodeSecurity skips the code-access security stack walk on each call.
        /// This setter takes only a ushort level, with no image pointer, and returns a ushort.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSetPNGCompressionLevel", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern ushort DIBSetPNGCompressionLevel(ushort PNGLevel);
        
        /// <summary>
        /// The managed name differs from the export: CAPaintLastErrorMsg binds to
        /// FabPaintLastErrorMsg. Renaming the C# method keeps the binding, while editing EntryPoint
        /// changes it. The result is a raw __Psz pointer rather than a marshalled managed string,
        /// so the caller reads the text through that pointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabPaintLastErrorMsg", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern __Psz CAPaintLastErrorMsg();
        
        /// <summary>
        /// NewXSize and NewYSize are signed ints forwarded unchecked, so a negative size reaches
        /// the native side as is. Nothing is returned, so the caller learns the outcome only
        /// through pWinBmp or the library's last-error imports.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBResizeBilinear", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBResizeBilinear(void* pWinBmp, int NewXSize, int NewYSize);
        
        /// <summary>
        /// The file name is an IntPtr tagged ActualType(__Psz). The marshaller passes an IntPtr
        /// unchanged, so CharSet.Auto converts nothing here. The caller's buffer must already be
        /// zero-terminated and must stay valid for the whole call. wQuality is a 16-bit unsigned
        /// value, so an int cast to it wraps: (ushort)70000 becomes 4464.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSaveAsJPEGEx", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBSaveAsJPEGEx(void* pWinBmp, [ActualType(typeof(__Psz))] IntPtr pszFName, ushort wQuality);
        
        /// <summary>
        /// The page count comes back as an int. These declarations do not show whether page numbers
        /// start at 0 or 1, so confirm the base before looping over the nPage arguments of the
        /// other Multi imports.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabMultiPageCount", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int MultiPageCount(void* pMultiPage);
        
        /// <summary>
        /// Returns the library's own int error code. This is a separate channel from the Win32 last
        /// error that SetLastError = true saves for Marshal.GetLastWin32Error.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabPaintLastError", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern int CAPaintLastError();
        
        /// <summary>
        /// pTagShortName is a buffer supplied by the caller, and dwTagPos selects the tag. The
        /// managed side forwards the pointer and MaxSize untouched and compares neither, so MaxSize
        /// has to be kept consistent with the memory actually allocated behind the pointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBEXIFGetTagShortName", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int DIBEXIFGetTagShortName(void* pWinBmp, uint dwTagPos, [ActualType(typeof(__Psz))] IntPtr pTagShortName, int MaxSize);
        
        /// <summary>
        /// Has the same shape as DIBSetPNGCompressionLevel: a ushort in, a ushort out, and no image
        /// pointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSetTIFFCompressionLevel", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern ushort DIBSetTIFFCompressionLevel(ushort TIFFLevel);
        
        /// <summary>
        /// No new pointer comes back. To keep an unchanged image alongside the result, make a copy
        /// with DIBCreateCopy before calling this.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBMakeGrayscale", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBMakeGrayscale(void* pWinBmp);
        
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBDelete", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBDelete(void* pWinBmp);
        
        /// <summary>
        /// A C# bool parameter is marshalled by default as a 4-byte Win32 BOOL, so true arrives as
        /// a nonzero int and false as 0.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabPaintShowErrors", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern void CAPaintShowErrors(bool lShow);
        
        /// <summary>
        /// bOffset is a byte and so covers only 0 through 255. A larger int must be cast and wraps,
        /// so 300 becomes 44. rContrast passes through as a double.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBContrast", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBContrast(void* pWinBmp, double rContrast, byte bOffset);
        
        /// <summary>
        /// The DefaultParameterValue attribute on BitPerPixel records 0. The parameter is not
        /// optional in C#, so C# callers still pass a value explicitly.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBCreateCopy", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void* DIBCreateCopy(void* pWinBmp, [DefaultParameterValue(0, 0)] int BitPerPixel);
        
        /// <summary>
        /// Takes a device-context handle where DIBStretch takes a window handle. Both are void*, so
        /// the compiler cannot catch one passed for the other. Width and height are uint, so a
        /// negative int cast to them becomes huge: (uint)-1 is 4294967295.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBStretchDC", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBStretchDC(void* pWinBmp, void* hDC, uint dwWidth, uint dwHeight, double r8Factor);
        
        /// <summary>
        /// Check the returned pointer before passing it on. A failed load raises no exception
        /// through this P/Invoke, and the caller otherwise sees a failure only through
        /// CAPaintLastError.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBCreateFromFile", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void* DIBCreateFromFile([ActualType(typeof(__Psz))] IntPtr pszFName);
        
        /// <summary>
        /// DIBCreateFromResource calls this with a GDI bitmap from LoadBitmap and deletes that
        /// bitmap right after this call returns.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBCreateFromHBitmap", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void* DIBCreateFromHBitmap(void* hBitmap);
        
        /// <summary>
        /// Uses the same buffer contract as DIBEXIFGetTagShortName: dwTagPos picks the tag,
        /// pTagValue is the caller's buffer, and MaxSize is forwarded unchecked.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBEXIFGetTagValue", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int DIBEXIFGetTagValue(void* pWinBmp, uint dwTagPos, [ActualType(typeof(__Psz))] IntPtr pTagValue, int MaxSize);
        
        /// <summary>
        /// Window-handle counterpart of DIBStretchDC, with the same uint sizes and double r8Factor.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBStretch", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBStretch(void* pWinBmp, void* hWnd, uint dwWidth, uint dwHeight, double r8Factor);
        
        /// <summary>
        /// Takes a different kind of handle from DIBCreateFromHBitmap, yet both parameters are
        /// void*. A GDI bitmap passed here, or a DIB handle passed there, compiles without
        /// complaint.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBCreateFromHDib", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void* DIBCreateFromHDib(void* hDIB);
        
        /// <summary>
        /// pbImage is a raw byte* and nSize is its byte count as an int. No marshalling copies the
        /// data, so the caller must keep that memory fixed for the whole call, for example with a
        /// fixed statement over a byte array.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBCreateFromPTR", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void* DIBCreateFromPTR(byte* pbImage, int nSize);
        
        /// <summary>
        /// pDib goes onto the multi-page handle. MultiInsPage is the variant that also takes a page
        /// position.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabMultiAddPage", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void MultiAddPage(void* pMultiPage, void* pDib);
        
        /// <summary>
        /// The Box, Gaussian and Hamming resizers share one signature: DIBResizeBilinear's
        /// arguments plus a double NewRadius. Switching among them means changing only the method
        /// name.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBResizeBox", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBResizeBox(void* pWinBmp, int NewXSize, int NewYSize, double NewRadius);
        
        /// <summary>
        /// The bool argument and the bool result both cross as 4-byte Win32 BOOLs. DIBGetUseGDI
        /// takes the same pWinBmp and returns a bool.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSetUseGDI", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe bool DIBSetUseGDI(void* pWinBmp, bool lUseGDI);
        
        /// <summary>
        /// Arguments come in axis order, not corner order. A region from (10, 20) to (110, 220) is
        /// passed as 10, 110, 20, 220, while DIBCopyScreenToBitmap takes the same corners as 10,
        /// 20, 110, 220.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBCrop", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBCrop(void* pWinBmp, int XMin, int XMax, int YMin, int YMax);
        
        /// <summary>
        /// Returns a pointer into native memory rather than a marshalled struct, so reading the
        /// _WINBITMAPINFO fields needs an unsafe dereference.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBGetInfo", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe _WINBITMAPINFO* DIBGetInfo(void* pWinBmp);
        
        /// <summary>
        /// Three tuning values pass straight through: a double intensity, a byte offset limited to
        /// 0 through 255, and a double exponent.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBIntensity", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBIntensity(void* pWinBmp, double rIntensity, byte bOffset, double rExponent);
        
        /// <summary>
        /// Takes only the image pointer and returns nothing, like DIBMakeGrayscale.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBInvert", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBInvert(void* pWinBmp);
        
        /// <summary>
        /// pFunc is an untyped function pointer. A managed method such as FabResizeCallBack cannot
        /// be passed as is. It must first be wrapped in a delegate and converted with
        /// Marshal.GetFunctionPointerForDelegate, and that delegate must stay referenced for as
        /// long as the native side may call it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSetResizeCallBack", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBSetResizeCallBack(void* pWinBmp, void* pFunc);
        
        /// <summary>
        /// The result is a Win32 BOOL marshalled to bool. The DefaultParameterValue of 2 on
        /// dwFormat is not a C# default, so C# callers pass the format themselves.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBFromClipboard", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe bool DIBFromClipboard(void* pWinBmp, [DefaultParameterValue(2, 0)] uint dwFormat);
        
        /// <summary>
        /// Same signature as DIBResizeBox; only the EntryPoint differs.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBResizeGaussian", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBResizeGaussian(void* pWinBmp, int NewXSize, int NewYSize, double NewRadius);
        
        /// <summary>
        /// Same signature as DIBResizeBox; only the EntryPoint differs.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBResizeHamming", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBResizeHamming(void* pWinBmp, int NewXSize, int NewYSize, double NewRadius);
        
        /// <summary>
        /// DIBRotate and DIBRotateDeg have identical signatures but bind different exports, so
        /// calling one in place of the other compiles and runs a different native routine. color is
        /// a uint passed unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBRotate", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBRotate(void* pWinBmp, double angle, uint color);
        
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBGetHandle", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void* DIBGetHandle(void* pWinBmp);
        
        /// <summary>
        /// Generic save that takes only a file name. The JPEG, PNG and TIFF variants below differ
        /// in EntryPoint, and the Ex forms add a trailing ushort.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSaveAs", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBSaveAs(void* pWinBmp, [ActualType(typeof(__Psz))] IntPtr pszFName);
        
        /// <summary>
        /// Same arguments as DIBSaveAs; only the EntryPoint differs.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSaveAsJPEG", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBSaveAsJPEG(void* pWinBmp, [ActualType(typeof(__Psz))] IntPtr pszFName);
        
        /// <summary>
        /// Same arguments as DIBSaveAs. DIBSaveAsPNGEx adds a per-call ushort level.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSaveAsPNG", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBSaveAsPNG(void* pWinBmp, [ActualType(typeof(__Psz))] IntPtr pszFName);
        
        /// <summary>
        /// Same arguments as DIBSaveAs. DIBSaveAsTIFFEx adds a per-call ushort level.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSaveAsTIFF", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBSaveAsTIFF(void* pWinBmp, [ActualType(typeof(__Psz))] IntPtr pszFName);
        
        /// <summary>
        /// Takes only a control handle and no image pointer, so this setting is made independently
        /// of any pWinBmp.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSetProgressControl", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBSetProgressControl(void* hCtrl);
        
        /// <summary>
        /// DIBShow, DIBShowEx and DIBShowFitToWindow take a window handle, while the DC variants
        /// take a device context. All are void*, so the handle kind must be checked by hand.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBShow", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBShow(void* pWinBmp, void* hWnd);
        
        /// <summary>
        /// x, y, w and h are signed ints giving position and size, unlike DIBStretchDC, which takes
        /// uint width and height plus a factor.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBStretchDrawDC", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBStretchDrawDC(void* pWinBmp, void* hDC, int x, int y, int w, int h);
        
        /// <summary>
        /// Window-handle counterpart of DIBStretchDrawDC, with the same four signed ints.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBStretchDraw", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBStretchDraw(void* pWinBmp, void* hWnd, int x, int y, int w, int h);
        
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBToClipboard", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBToClipboard(void* pWinBmp);
        
        /// <summary>
        /// XPos and YPos are signed ints, so negative offsets pass without a cast.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBShowEx", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBShowEx(void* pWinBmp, void* hWnd, int XPos, int YPos);
        
        /// <summary>
        /// The _winRECT* arguments are raw pointers. They must point at memory that cannot move
        /// during the call, such as unsafe locals or fixed fields. DIBStretchExDC takes the same
        /// pointers with a device context instead of a window.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBStretchEx", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBStretchEx(void* pWinBmp, void* hWnd, _winRECT* pRectDest, _winRECT* pRectSrc);
        
        /// <summary>
        /// nPage is an int page position on the multi-page handle, and nothing is returned to
        /// confirm the removal.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabMultiDelPage", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void MultiDelPage(void* pMultiPage, int nPage);
        
        /// <summary>
        /// Same signature as DIBRotate but bound to a different export.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBRotateDeg", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBRotateDeg(void* pWinBmp, double angle, uint color);
        
        /// <summary>
        /// Device-context form of DIBShow.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBShowDC", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBShowDC(void* pWinBmp, void* hDC);
        
        /// <summary>
        /// Device-context form of DIBShowEx, with the same signed XPos and YPos.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBShowExDC", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBShowExDC(void* pWinBmp, void* hDC, int XPos, int YPos);
        
        /// <summary>
        /// Takes a window handle only. DIBShowFitToWindowInDC adds a device context after it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBShowFitToWindow", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBShowFitToWindow(void* pWinBmp, void* hWnd);
        
        /// <summary>
        /// Takes both a window handle and a device context, in that order. Both are void*, so
        /// swapping them still compiles.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBShowFitToWindowInDC", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBShowFitToWindowInDC(void* pWinBmp, void* hWnd, void* hDC);
        
        /// <summary>
        /// The screen rectangle comes as left, top, right and bottom ints, the corner order that
        /// DIBCrop does not use.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBCopyScreenToBitmap", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void* DIBCopyScreenToBitmap(int nLeft, int nTop, int nRight, int nBottom);
        
        /// <summary>
        /// iLightness is a single signed int forwarded unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBLightness", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBLightness(void* pWinBmp, int iLightness);
        
        /// <summary>
        /// This declaration binds its own FabDIBSaveAsJPEGEx2 export, which takes the two uint
        /// arguments that DIBSaveAsJPEGEx's three-argument export lacks. Keep the EntryPoint string
        /// and the argument list in line with whatever the native export actually accepts.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSaveAsJPEGEx2", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBSaveAsJPEGEx2(void* pWinBmp, [ActualType(typeof(__Psz))] IntPtr pszFName, ushort wQuality, uint uiX, uint uiY);
        
        /// <summary>
        /// Device-context form of DIBStretchEx, with the same _winRECT* pointer requirements.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBStretchExDC", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBStretchExDC(void* pWinBmp, void* hDC, _winRECT* pRectDest, _winRECT* pRectSrc);
        
        /// <summary>
        /// The BOOL result is marshalled to a C# bool.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBGetUseGDI", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe bool DIBGetUseGDI(void* pWinBmp);
        
        /// <summary>
        /// The DefaultParameterValue attributes record 16 by 16 pixels, 8 bits per pixel and no
        /// alpha channel. These are not C# optional parameters, so C# callers pass all four.
        /// BitsPerPixel is a ushort, and bAlphaChannel crosses as a 4-byte BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBCreate", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void* DIBCreate([DefaultParameterValue(16, 0)] int Width, [DefaultParameterValue(16, 0)] int Height, [DefaultParameterValue(8, 0)] ushort BitsPerPixel, [DefaultParameterValue(false, 0)] bool bAlphaChannel);
        
        /// <summary>
        /// Returns an int. DIBEXIFGetSizeEx is the same call with an extra int Model forwarded
        /// unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBEXIFGetSize", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int DIBEXIFGetSize(void* pWinBmp);
        
        /// <summary>
        /// Looks a tag up by short name instead of by dwTagPos. pTagValue is void* rather than a
        /// string pointer, and MaxSize is forwarded unchecked.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBEXIFGetTagCommon", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int DIBEXIFGetTagCommon(void* pWinBmp, [ActualType(typeof(__Psz))] IntPtr pTagShortName, void* pTagValue, int MaxSize);
        
        /// <summary>
        /// Same buffer contract as the other dwTagPos readers: a caller buffer plus an unchecked
        /// MaxSize.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBEXIFGetTagDescription", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int DIBEXIFGetTagDescription(void* pWinBmp, uint dwTagPos, [ActualType(typeof(__Psz))] IntPtr pTagDescription, int MaxSize);
        
        /// <summary>
        /// Passes the PNG level with each save, whereas DIBSetPNGCompressionLevel takes a level
        /// without a file.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSaveAsPNGEx", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBSaveAsPNGEx(void* pWinBmp, [ActualType(typeof(__Psz))] IntPtr pszFName, ushort PNGLevel);
        
        /// <summary>
        /// TIFF counterpart of DIBSaveAsPNGEx, taking a per-call ushort level.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBSaveAsTIFFEx", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void DIBSaveAsTIFFEx(void* pWinBmp, [ActualType(typeof(__Psz))] IntPtr pszFName, ushort TIFFLevel);
        
        /// <summary>
        /// Create and ReadOnly cross as two separate 4-byte BOOLs in that order. Swapping the two
        /// arguments compiles silently and changes the request.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabMultiCreateFromFile", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void* MultiCreateFromFile([ActualType(typeof(__Psz))] IntPtr pszFName, bool Create, bool ReadOnly);
        
        /// <summary>
        /// MultiClose and MultiDelete have the same shape, so the compiler cannot stop one being
        /// called where the other is meant.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabMultiClose", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void MultiClose(void* pMultiPage);
        
        /// <summary>
        /// Returns a void*, the same pointer kind that MultiAddPage and MultiInsPage accept as
        /// pDib.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabMultiGetPage", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void* MultiGetPage(void* pMultiPage, int nPage);
        
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabMultiDelete", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void MultiDelete(void* pMultiPage);
        
        /// <summary>
        /// nPage comes last, after pDib, so the image and position cannot be confused by type,
        /// since one is void* and the other int.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabMultiInsPage", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void MultiInsPage(void* pMultiPage, void* pDib, int nPage);
        
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBEXIFGetSizeEx", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int DIBEXIFGetSizeEx(void* pWinBmp, int Model);
        
        /// <summary>
        /// Adds an int Model to DIBEXIFGetTagCommon's arguments, forwarded unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBEXIFGetTagCommonEx", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int DIBEXIFGetTagCommonEx(void* pWinBmp, [ActualType(typeof(__Psz))] IntPtr pTagShortName, void* pTagValue, int MaxSize, int Model);
        
        /// <summary>
        /// Adds an int Model after MaxSize, with the same buffer contract as
        /// DIBEXIFGetTagShortName.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBEXIFGetTagShortNameEx", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int DIBEXIFGetTagShortNameEx(void* pWinBmp, uint dwTagPos, [ActualType(typeof(__Psz))] IntPtr pTagShortName, int MaxSize, int Model);
        
        /// <summary>
        /// Adds an int Model after MaxSize, with the same buffer contract as
        /// DIBEXIFGetTagDescription.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBEXIFGetTagDescriptionEx", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int DIBEXIFGetTagDescriptionEx(void* pWinBmp, uint dwTagPos, [ActualType(typeof(__Psz))] IntPtr pTagDescription, int MaxSize, int Model);
        
        /// <summary>
        /// Adds an int Model after MaxSize, with the same buffer contract as DIBEXIFGetTagValue.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabDIBEXIFGetTagValueEx", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int DIBEXIFGetTagValueEx(void* pWinBmp, uint dwTagPos, [ActualType(typeof(__Psz))] IntPtr pTagValue, int MaxSize, int Model);
        
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabMultiClonePage", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void* MultiClonePage(void* pMultiPage, int nPage);
        
        /// <summary>
        /// Returns a void* for page nPage, the kind of image pointer that MultiUnlockPage takes as
        /// its second argument.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabMultiLockPage", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void* MultiLockPage(void* pMultiPage, int nPage);
        
        /// <summary>
        /// Arguments are the multi-page handle, an image pointer and bApplyChange, which crosses as
        /// a 4-byte BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("fabpaint.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "FabMultiUnlockPage", ExactSpelling = true, SetLastError = true),  System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe void MultiUnlockPage(void* pMultiPage, void* pWinBmp, bool bApplyChange);
        
        

        /// <summary>
        /// Private and empty, so Functions cannot be instantiated.
        /// </summary>
        private Functions()
        {
        }
        
        
        /// <summary>
        /// Returns true on every call without touching the native library. A missing DLL surfaces
        /// instead as DllNotFoundException when the first import is called.
        /// </summary>
        public static bool CAPaintIsLoaded()
        {
            return true;
        }
        
        
        /// <summary>
        /// Takes a byte percentage and returns true for every value from 0 to 255 without reading
        /// it.
        /// </summary>
        public static bool FabResizeCallBack(byte bPercentComplete)
        {
        	return true;
        }
        
        
        /// <summary>
        /// Loads a bitmap resource from hInst and wraps it in a native image pointer, then frees
        /// the intermediate GDI bitmap, so the caller receives only the wrapper pointer.
        /// </summary>
        public unsafe static void* DIBCreateFromResource(void* hInst, __Psz pszRes)
        {
            
            void* result;
            // If LoadBitmap fails it returns null, and that null is still passed to the next call,
            // because no check sits between the two.
            void* hBmp = global::Vulcan.__VOWin32APILibrary.Functions.LoadBitmap(hInst, pszRes);
            // Must run before DeleteObject below because it receives hBmp; reversing the two would
            // hand it an already deleted handle.
            void* hWinBmp = DIBCreateFromHBitmap(hBmp);
            // The BOOL from DeleteObject is discarded with the discard, so the method returns
            // hWinBmp whether or not the delete succeeds.
            _ = global::Vulcan.__VOWin32APILibrary.Functions.DeleteObject(hBmp);
            
            result = hWinBmp;
            return result;
        }
        
        
        /// <summary>
        /// Returns true on every call and performs no setup. The runtime loads the DLL on its own
        /// when the first import is called.
        /// </summary>
        public static bool InitializeCAPaint()
        {
        	return true;
        }
        
        
        /// <summary>
        /// Returns true on every call and makes no native call, so nothing is freed here.
        /// </summary>
        public static bool FreeCAPaint()
        {
        	return true;
        }
        

        /// <summary>
        /// Module.RunInitProcs calls this, so any work placed in this empty body runs whenever that
        /// hook runs.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static void InitProcs()
        {
        }
        
    }
}
