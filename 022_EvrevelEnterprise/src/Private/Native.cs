/*
 * Exposes a native rendering and model engine to managed code through P/Invoke declarations on one
 * library, and prepares that library before its first use. Initialize writes the library from an
 * embedded resource into a per-version folder under the user's local application data. It then
 * loads the library from there by full path, so the imports, which name only the bare file,
 * resolve to the module already in the process. CreateFramework returns the application pointer
 * that most other calls take first, while models, objects, attributes and browsers are passed as
 * Int32 ids and tools as IntPtr handles. None of the engine imports sets CharSet, so their string
 * and char arguments are marshaled as ANSI.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;

namespace Evrevel.Enterprise.Private
{
	internal static class Native
	{
		#region constants

		/// <summary>
		/// Resource title handed to ResourceExtractor.ToFile; it names the embedded copy, while
		/// _dllName below is the file name written to disk.
		/// </summary>
		private const string _dllTitle = "EDMviewer.Native";
		/// <summary>
		/// Used both as the DllImport target of every engine call and as the file name Initialize
		/// writes and loads. The two uses must stay equal, because the imports find the library by
		/// matching this module name against the one LoadLibrary has already brought into the
		/// process.
		/// </summary>
		private const string _dllName = "EDMviewer.Native.dll";

		#endregion

		#region static accessors

		internal static string ApplicationPath
		{
			get
			{
				// Reads the file version from the assembly that contains Native. The assembly must
				// declare AssemblyFileVersionAttribute, since the cast result is dereferenced on
				// the return line without a null check.
				AssemblyFileVersionAttribute fileVersion = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(Assembly.GetAssembly(typeof(Native)), typeof(AssemblyFileVersionAttribute));
				string localDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				// The version string is the last path segment, so each file version extracts into
				// its own folder and leaves the libraries of other versions untouched.
				return Path.Combine(Path.Combine(Path.Combine(localDataPath, "Evrevel"), "Enterprise"), fileVersion.Version);
			}
		}
		#endregion

		#region dll import

		/// <summary>
		/// With CharSet.Auto, the runtime binds the Unicode LoadLibraryW on current Windows, so the
		/// full path in Initialize reaches the loader without ANSI conversion.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr LoadLibrary(String filename);

		#region start and stop

		/// <summary>
		/// Returns the engine instance pointer used as the application argument throughout this
		/// class; nothing here checks it against IntPtr.Zero.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr CreateFramework();

		/// <summary>
		/// U1 makes the marshaler read a one-byte result, as a native bool, instead of the
		/// four-byte Win32 BOOL it assumes for bool by default. The same applies to every U1 or I1
		/// return below. configFile and applicationPath go across as ANSI strings.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool Framework_PreInitialize(IntPtr application,
			String configFile,
			bool useSolibriNavigation, String applicationPath);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool Enterprise_Initialise(IntPtr application);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_SetDeveloperKey(IntPtr intPtr,
		String developer, String key);

		/// <summary>
		/// The int array is passed as a pointer to its first element, and noOfFeatures is sent
		/// separately rather than taken from the array. Passing { 4, 9 } therefore needs
		/// noOfFeatures = 2.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_EnableFeatures(IntPtr application, int[] features, int noOfFeatures);

		/// <summary>
		/// Touches no managed state: _isInitialized stays true and the loaded library stays in the
		/// process.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Close(IntPtr application);

		/// <summary>
		/// Gets the file name of the temporary file that is created when a model is loaded.
		/// </summary>
		/// <param name="application">The EnterpriseApplication pointer.</param>
		/// <param name="buffer">A buffer to write the file name to.</param>
		/// <param name="bufferSize">The size of the buffer.</param>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_GetLastRegisteredTempFileName(IntPtr application,IntPtr buffer, [MarshalAs(UnmanagedType.LPArray)] int[] bufferSize);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_DestroyStreamingManagers(IntPtr application);

		#endregion

		#region window and settings

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_InitializeEmptyModel(IntPtr application);

		/// <summary>
		/// hwnd is a native window handle, such as Control.Handle. The result is a one-byte bool.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool Enterprise_InitRenderingAPI(IntPtr application, IntPtr hwnd);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_CloseRenderingAPI(IntPtr application);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_RepaintWindows(IntPtr application, IntPtr hwnd);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Resize(IntPtr application, int width, int height);

		#endregion

		#region model loading

		/// <summary>
		/// The file name, its folder and the format are separate ANSI string arguments.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool Enterprise_LoadModel(IntPtr application,
		String filename, String path, String format, bool addToHistory);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool Enterprise_MergeModel(IntPtr application,
		String filename,String path, String format, bool addToHistory);

		/// <summary>
		/// The only model-loading call without an application pointer, so it needs no instance from
		/// CreateFramework, though Initialize must still have loaded the library.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool Enterprise_UrlEqual(String url1, String url2);

		/// <summary>
		/// Identifies the model by the same file name and path pair given to Enterprise_LoadModel,
		/// not by an id.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool Enterprise_ReleaseModel(IntPtr application,
		String filename, String path);

		#endregion

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SetModelLoaderTargetDir(IntPtr application, String targetDir);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void EnableDrawBoundingBox(IntPtr application, bool enable);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void EnableDrawNormals(IntPtr application, bool enable);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool TakeScreenshot(IntPtr application, uint width, uint height);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool SaveScreenshot(IntPtr application, String filename, uint width, uint height);

		/// <summary>
		/// buffer is a raw pointer that the marshaler passes unchanged and whose size it never
		/// checks. The caller allocates and frees it and must size it for the width and height
		/// passed.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool FillScreenShotBuffer(IntPtr application, IntPtr buffer, uint width, uint height);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void ReleaseScreenshot(IntPtr application);


		#region everything else

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void AvatarRotateRoll(IntPtr application, float angle);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Set3DActive(IntPtr application);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Set2DActive(IntPtr application);
		/// <summary>
		/// Returns a one-byte bool, the query counterpart of the two setters above.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool Enterprise_Is3DActive(IntPtr application);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void UseWideCameraInsideSceneBB(IntPtr application, bool use);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void EAZoomToGroupOfObjects(IntPtr application, bool align);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void EABeginUpdateContainer(IntPtr application);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void EAAddParametricObjectToContainer(IntPtr application, int id);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void EAEndUpdateContainer(IntPtr application);
		/// <summary>
		/// The getter returns a plain Int32, and the setter below takes the same kind of value as
		/// percent.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_GetMemoryCanUse(IntPtr application);
		[DllImport(_dllName, CallingConvention=CallingConvention.Cdecl)]
		internal static extern void Enterprise_SetMemoryCanUse(IntPtr application, int percent);
		/// <summary>
		/// This bool return is marshalled as one byte, like the one-byte returns elsewhere.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool Enterprise_GetAntiAliasingEnabled(IntPtr application);
		/// <summary>
		/// enable has no MarshalAs, so it travels as a four-byte value, unlike the one-byte result
		/// of the getter above.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_SetAntiAliasingEnabled(IntPtr application, bool enable);
		#endregion


		#region tools interface

		/// <summary>
		/// toolId is marshaled as an ANSI string; the success result is one byte.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		internal static extern bool Enterprise_SetActiveTool(IntPtr application, string toolId);


		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_GetActiveMode( IntPtr application);

		/// <summary>
		/// Returns an opaque tool handle; the Enterprise_Tool_* imports below take it in place of
		/// the application pointer.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Enterprise_GetActiveTool(IntPtr application);

		/// <summary>
		/// Returns a raw native string pointer. The marshaler neither copies nor frees it, so
		/// conversion, for example with Marshal.PtrToStringAnsi, is left to the caller; the two
		/// text getters below work the same way.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Enterprise_Tool_GetName(IntPtr tool);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Enterprise_Tool_GetText(IntPtr tool);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Enterprise_Tool_GetToolTipText(IntPtr tool);

		/// <summary>
		/// Int32 return; the meaning of the index is not fixed by the signature.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Tool_GetIconIndex(IntPtr tool);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Tool_Activate(IntPtr tool);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Tool_SelectedObject(IntPtr tool);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Tool_SetSelectedObject(IntPtr tool, Int32 id);

		/// <summary>
		/// The MethodInvoker is turned into a native function pointer that stays valid only while
		/// the delegate object is reachable. The caller must keep a reference for as long as native
		/// code may invoke it, or the call lands on a collected thunk. data is passed through as an
		/// untouched pointer.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Tool_SetAcceptCallback(IntPtr tool,
		MethodInvoker acceptEvent, IntPtr data);

		/// <summary>
		/// Same delegate lifetime rule as the accept callback above.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Tool_SetCancelCallback(IntPtr tool,
		MethodInvoker cancelEvent, IntPtr data);

		/// <summary>
		/// The index is an Int32 with no managed bounds check; Enterprise_GetToolCount below gives
		/// the number of tools.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Enterprise_GetToolAtIndex(IntPtr application, int i);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Enterprise_GetToolById(IntPtr application, string id);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_GetToolCount(IntPtr application);

		/// <summary>
		/// The UpdateCallback instance is subject to the same rule: hold a reference while native
		/// code may call it.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_SetUpdateToolsCallback(IntPtr application, UpdateCallback cb);

		#endregion
		#region selection

		/// <summary>
		/// This import sets no CallingConvention, so the call uses the platform default (stdcall on
		/// 32-bit Windows), unlike the Cdecl Enterprise_SetUpdateToolsCallback that takes the same
		/// delegate type. The delegate's own convention is set by its type, not by this attribute.
		/// </summary>
		[DllImport(_dllName)]
		internal static extern void Enterprise_SetUpdateSelectedCallback(IntPtr application, UpdateCallback cb);
		#endregion

		#region model

		/// <summary>
		/// All three def calls take a model id and an ANSI name; AddDef also pairs that name with
		/// an object id.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern int Enterprise_Model_GetDef(IntPtr ApplicationPtr, int modelId, string defName);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Model_AddDef(IntPtr ApplicationPtr, int modelId, string defName, Int32 objectId);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Model_RemoveDef(IntPtr ApplicationPtr, int modelId, string defName);
		#endregion

		#region selection

		/// <summary>
		/// Uses explicit StdCall, unlike the Cdecl imports around it. On 32-bit Windows a
		/// convention that does not match the native export leaves the stack unbalanced after the
		/// call.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void Enterprise_SetBeforeSelectHandler(IntPtr application, Parametric.BeforeSelectCallback callback, IntPtr data);

		[DllImport(_dllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void Enterprise_SetAfterSelectHandler(IntPtr application, Parametric.AfterSelectCallback callback, IntPtr data);

		#endregion

		#region input

		/// <summary>
		/// x and y are plain ints passed together with the target window handle.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseMove(IntPtr application, IntPtr hwnd, int x, int y);

		/// <summary>
		/// MouseButtons crosses as the Int32 value of the Windows Forms flag enum, not as a Win32
		/// button code; the pressed and released calls below do the same.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseButtonDoubleClicked(IntPtr application, IntPtr hwnd, int x, int y, MouseButtons button);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseButtonPressed(IntPtr application, IntPtr hwnd, int x, int y, MouseButtons button);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseButtonReleased(IntPtr application, IntPtr hwnd, int x, int y, MouseButtons button);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseLeave(IntPtr application);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseEnter(IntPtr application);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseWheel(IntPtr application, IntPtr hwnd, int rotation);


		/// <summary>
		/// With the default ANSI marshaling, keyChar is converted through the current ANSI code
		/// page into a single byte.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_KeyChar(IntPtr application, IntPtr hwnd, char keyChar);

		/// <summary>
		/// keyCode is an int, separate from the character sent by Enterprise_KeyChar.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_KeyPress(IntPtr application, IntPtr hwnd, int keyCode);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_KeyRelease(IntPtr application, IntPtr hwnd, int keyCode);


		/// <summary>
		/// Takes an object id together with the application pointer, like the other object calls.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Object_Destroy(IntPtr applicationPtr, int objectID);


		#endregion

		#region browser

		/// <summary>
		/// Returns an Int32 browser id, the browserId argument of the two calls below.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_GetBrowser(IntPtr application);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Browser_GetModel(IntPtr enterpriseApplicationPtr, Int32 browserId);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Browser_GetViewpoints(IntPtr enterpriseApplicationPtr, Int32 browserId);

		#endregion

		#region model

		/// <summary>
		/// Returns an Int32 object id for the given model; the other model calls here return ids in
		/// the same way.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Model_GetRoot(IntPtr enterpriseApplicationPtr, Int32 modelId);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Model_GetNavigation(IntPtr intPtr, Int32 modelId);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Model_GetRenderSettings(IntPtr intPtr, Int32 modelId);
		/// <summary>
		/// typeName goes across as ANSI; the result is an Int32 object id.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Model_CreateParametricObject(IntPtr intPtr, Int32 modelId, String typeName);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Model_CreateParametricObjectWithMapper(IntPtr intPtr, Int32 modelId, String typeName, String mapperName);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Model_GetObjectAtPoint(IntPtr enterpriseApplicationPtr, Int32 modelId, Int32 x, Int32 y);
		/// <summary>
		/// The blittable float array is pinned, and [Out, In] makes native writes visible in the
		/// caller's array. The signature does not state its length.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Model_GetObjectAtPointWithHitPoint(IntPtr enterpriseApplicationPtr, Int32 modelId, Int32 x, Int32 y, [Out, In] float[] hitPoint);

		#region parametric object

		/// <summary>
		/// The position is a UInt32 while the ids are Int32, so callers holding an int index need a
		/// cast.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 Enterprise_ParametricObject_InsertChild(IntPtr enterpriseApplicationPtr, Int32 objectId, Int32 childId, UInt32 index);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 Enterprise_ParametricObject_AddChild(IntPtr enterpriseApplicationPtr, Int32 objectId, Int32 childId);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 Enterprise_ParametricObject_RemoveChild(IntPtr enterpriseApplicationPtr, Int32 objectId, Int32 childId);
		/// <summary>
		/// Returning string makes the marshaler copy the native character pointer into a managed
		/// string and then free that pointer with CoTaskMemFree. The native side must therefore
		/// allocate it with the COM task allocator.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern string Enterprise_ParametricObject_ClassName(IntPtr enterpriseApplicationPtr, Int32 objectId);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_ParametricObject_GetParent(IntPtr enterpriseApplicationPtr, Int32 objectId);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_ParametricObject_GetAttributeCount(IntPtr enterpriseApplicationPtr, Int32 objectId);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_ParametricObject_GetAttribute(IntPtr enterpriseApplicationPtr, Int32 objectId, Int32 attributeIndex);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_ParametricObject_Get(IntPtr enterpriseApplicationPtr, Int32 objectId, String attributeName);
		/// <summary>
		/// I1, like U1, reads a one-byte result. The method name and parameters both travel as ANSI
		/// strings.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_ParametricObject_CallMethod(IntPtr enterpriseApplicationPtr, int objectId, String strMethod, String strParams);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_ParametricObject_BuildInstanceAttribute(IntPtr enterpriseApplicationPtr, int objectId, Int32 attribType, String attributeName);

		#endregion

		#region attribute

		/// <summary>
		/// data is a caller-allocated byte buffer, and ref passes the address of size so native
		/// code can read the buffer length and write back a new value. The bytes are raw and must
		/// be decoded by the caller.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_GetName(IntPtr enterpriseApplicationPtr, Int32 attribId,byte[]  data, ref Int32 size);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_GetTypeName(IntPtr enterpriseApplicationPtr, Int32 attribId, byte[] data, ref Int32 size);
		/// <summary>
		/// Returns the type as an Int32 code, beside the name-based GetTypeName above.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Attribute_GetType(IntPtr enterpriseApplicationPtr, Int32 attribId);

		#region specific types

		/// <summary>
		/// Uses the same byte buffer and ref size pattern as Enterprise_Attribute_GetName, but
		/// returns no success flag.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_String_GetString(IntPtr enterpriseApplicationPtr, Int32 attributeId, byte[] data, ref Int32 size);
		/// <summary>
		/// Only the byte array is passed, with no length argument alongside it.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_String_SetString(IntPtr enterpriseApplicationPtr, Int32 attributeId, byte[] data);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Attribute_StringTable_Size(IntPtr enterpriseApplicationPtr, Int32 attributeId);
		/// <summary>
		/// Follows the raw-buffer pattern of Enterprise_GetLastRegisteredTempFileName: an IntPtr
		/// buffer plus a one-element int array whose first element's address is passed as the size.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_StringTable_GetValueAt(IntPtr enterpriseApplicationPtr, Int32 attributeId, Int32 index, IntPtr buffer, [MarshalAs(UnmanagedType.LPArray)]int[] bufferSize);
		/// <summary>
		/// The new size is a UInt32 while indices elsewhere are Int32.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 Enterprise_Attribute_StringTable_Resize(IntPtr enterpriseApplicationPtr, Int32 attributeId, UInt32 size);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Attribute_StringTable_Clear(IntPtr enterpriseApplicationPtr, Int32 attributeId);
		/// <summary>
		/// As with SetString, the value bytes are passed without a length argument.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Attribute_StringTable_SetValueAt(IntPtr enterpriseApplicationPtr, Int32 attributeId, Int32 index, byte[] value);

		/// <summary>
		/// Two declarations share this line: FloatTable_Size and the attribute of
		/// FloatTable_GetValueAt, which returns the float directly with no success flag.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Attribute_FloatTable_Size(IntPtr enterpriseApplicationPtr, Int32 attributeId);		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern float Enterprise_Attribute_FloatTable_GetValueAt(IntPtr enterpriseApplicationPtr, Int32 attributeId, Int32 index);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_FloatTable_SetValueAt(IntPtr enterpriseApplicationPtr, Int32 attributeId, Int32 index, float value);

		/// <summary>
		/// The GetValueAt below takes a component index as well as the row index, so each table
		/// entry holds several floats.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Attribute_FloatVectorTable_Size(IntPtr enterpriseApplicationPtr, Int32 attributeId);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern float Enterprise_Attribute_FloatVectorTable_GetValueAt(IntPtr enterpriseApplicationPtr, Int32 attributeId, Int32 index, Int32 component);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Attribute_ParametricObjectHandle_GetObject(IntPtr enterpriseApplicationPtr, Int32 attribId);
		/// <summary>
		/// Returns a uint size while GetValueAt takes an Int32 index, so loops over this table need
		/// a cast.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern uint Enterprise_Attribute_ParametricObjectHandleTable_Size(IntPtr enterpriseApplicationPtr, Int32 attribId);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern Int32 Enterprise_Attribute_ParametricObjectHandleTable_GetValueAt(IntPtr enterpriseApplicationPtr, Int32 attribId, Int32 index);

		/// <summary>
		/// The inline comment expects four floats. The marshaler does not check the length, so a
		/// shorter array lets native code write past its end. [In, Out] copies the results back to
		/// the caller.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_FloatColor4_GetValue(IntPtr enterpriseApplicationPtr, Int32 attribId, [In, Out] float[ /*4*/] value);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_FloatColor4_SetValue(IntPtr enterpriseApplicationPtr, Int32 attribId, [In, Out] float[ /* 4 */] value);
		/// <summary>
		/// Three floats here, per the inline comment, against four for the Color4, Vector4 and
		/// Rotation calls.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_FloatVector_GetValue(IntPtr enterpriseApplicationPtr, Int32 attribId, [In, Out] float[ /*3*/] value);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_FloatVector_SetValue(IntPtr enterpriseApplicationPtr, Int32 attribId, [In, Out] float[ /* 3 */] value);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_FloatVector4_GetValue(IntPtr enterpriseApplicationPtr, Int32 attribId, [In, Out] float[ /*4*/] value);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_FloatVector4_SetValue(IntPtr enterpriseApplicationPtr, Int32 attribId, [In, Out] float[ /* 4 */] value);
		/// <summary>
		/// Four floats, same contract as the color and vector calls above.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_FloatRotation_GetValue(IntPtr enterpriseApplicationPtr, Int32 attribId, [In, Out] float[ /*4*/] value);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_FloatRotation_SetValue(IntPtr enterpriseApplicationPtr, Int32 attribId, [In, Out] float[ /* 4 */] value);

		/// <summary>
		/// I1 on the parameter sends a single byte, matching the one-byte Bool_GetValue result
		/// below.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_Bool_SetValue(IntPtr enterpriseApplicationPtr, Int32 attribId, [MarshalAs(UnmanagedType.I1)]bool value);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_Bool_GetValue(IntPtr enterpriseApplicationPtr, Int32 attribId);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_Float_SetValue(IntPtr enterpriseApplicationPtr, Int32 attribId, float value);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern float Enterprise_Attribute_Float_GetValue(IntPtr enterpriseApplicationPtr, Int32 attribId);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Attribute_Int_SetValue(IntPtr enterpriseApplicationPtr, Int32 attribId, Int32 value);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 Enterprise_Attribute_Int_GetValue(IntPtr enterpriseApplicationPtr, Int32 attribId);

		#endregion
		#endregion
		#endregion

		#endregion

		#region Initialization

		/// <summary>
		/// Shared by every call to Initialize. It is set only after extraction and loading have
		/// returned, so an exception part way through leaves it false and the next call repeats all
		/// the steps.
		/// </summary>
		private static bool _isInitialized = false;

		/// <summary>
		/// Returns at once after the first successful run. It must run before any extern in this
		/// class, or the runtime searches the default DLL paths for _dllName.
		/// </summary>
		internal static void Initialize()
		{
			if(_isInitialized)
				return;

			// DirectoryInfo.Create does nothing when the folder already exists, so repeated runs
			// across processes do not fail here.
			var appDir = new DirectoryInfo(ApplicationPath);
			appDir.Create();

			// Writes the embedded library, found by its title, to the full target path inside the
			// versioned folder.
			ResourceExtractor.ToFile(_dllTitle, Path.Combine(appDir.FullName, _dllName));

			// Loading by full path makes Windows take this copy instead of searching. With the
			// module now in the process, later DllImport calls on the bare _dllName bind to it.
			LoadLibrary(Path.Combine(appDir.FullName, _dllName));
				
			// Set last so that only a run that reached this point skips the work next time.
			_isInitialized = true;
			
		}
		#endregion
	}
}
