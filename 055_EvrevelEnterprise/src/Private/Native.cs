/*
 * Declares the managed entry points into a native rendering and model library, and makes sure that
 * library can be found before any of them runs. Initialize extracts the library, which ships as an
 * embedded resource, into a folder under the user's local application data named after this
 * assembly's file version, then loads it by full path. Once a module with that file name is loaded
 * in the process, later calls through the declarations here bind to it instead of searching the
 * usual DLL paths, so Initialize must run before the first call to any of them. The declarations
 * pass IntPtr handles for the application and for tools, and plain int ids for browsers, models,
 * objects and attributes.
 */
using Evrevel.Enterprise.Private.Parametric;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Evrevel.Enterprise.Private
{
	/// <summary>
	/// All state is the single load flag; each extern member takes its entry point name from its
	/// own method name, so renaming a method here changes which native export the runtime looks up.
	/// </summary>
	internal static class Native
	{
		/// <summary>
		/// Resource name handed to the extractor to find the embedded copy of the library; it is
		/// separate from the file name below, which is what the loader and every DllImport use.
		/// </summary>
		private const string _dllTitle = @"Evrevel.Enterprise.Native";
		/// <summary>
		/// File name shared by every DllImport here and by the extracted copy on disk. It must stay
		/// a compile-time constant because attribute arguments require one, and it must match the
		/// name Initialize writes and loads, or the declarations will not bind to the extracted
		/// module.
		/// </summary>
		private const string _dllName = @"Evrevel.Enterprise.Native.dll";

		/// <summary>
		/// Set only after extraction and loading have both returned without throwing, so if
		/// extraction throws, the flag stays false and the next Initialize call tries again; no
		/// lock guards it.
		/// </summary>
		private static bool _isInitialized;

		/// <summary>
		/// Gets the directory that points to the folder with the native library.
		/// </summary>
		internal static string ApplicationPath
		{
			// Recomputed on every read, since reflection looks up the file version attribute each
			// time; Initialize reads it three times.
			get
			{
				// GetCustomAttribute returns null when the attribute is absent, and the next line
				// then throws NullReferenceException, so the assembly must carry a file version
				// attribute.
				AssemblyFileVersionAttribute fileVersion = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(
				  Assembly.GetAssembly(typeof(Native)),
				  typeof(AssemblyFileVersionAttribute));

				return Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evrevel"), "Enterprise"), fileVersion.Version);
			}
		}

		/// <summary>
		/// With CharSet.Auto the file name is marshaled as UTF-16 on Windows NT-based systems and
		/// the Unicode LoadLibraryW export is bound. Nothing in this class releases the loaded
		/// module.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr LoadLibrary(string filename);

		/// <summary>
		/// Declarations without a CharSet setting marshal string arguments as ANSI, the DllImport
		/// default. CreateFramework takes no arguments and returns a pointer, while most other
		/// entry points take an IntPtr as their first argument.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr CreateFramework();

		/// <summary>
		/// MarshalAs I1 reads the return as one byte, matching a C++ bool; without it the marshaler
		/// would read a four-byte Win32 BOOL and could treat stray upper bytes as true. The bool
		/// parameters carry no such attribute and go out as four-byte values.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Framework_PreInitialize(IntPtr application, string configFile, bool useSolibriNavigation, string applicationPath);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Initialise(IntPtr application);

		/// <summary>
		/// Both the developer and key strings are passed as ANSI text.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_SetDeveloperKey(IntPtr intPtr, string developer, string key);

		/// <summary>
		/// The native side receives only a pointer to the first element, so noOfFeatures has to be
		/// passed separately and must not exceed features.Length.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_EnableFeatures(IntPtr application, int[] features, int noOfFeatures);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Close(IntPtr application);

		/// <summary>
		/// The caller supplies an unmanaged buffer plus a one-element int array. An int array is
		/// blittable, so the marshaler pins it and passes its address, and any value the native
		/// side writes there is visible in bufferSize[0] after the call without an Out attribute.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_GetLastRegisteredTempFileName(IntPtr application, IntPtr buffer, [MarshalAs(UnmanagedType.LPArray)] int[] bufferSize);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_DestroyStreamingManagers(IntPtr application);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_InitializeEmptyModel(IntPtr application);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_InitRenderingAPI(IntPtr application, IntPtr hwnd);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_CloseRenderingAPI(IntPtr application);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_RepaintWindows(IntPtr application, IntPtr hwnd);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Resize(IntPtr application, int width, int height);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_LoadModel(IntPtr application, string filename, string path, string format, bool addToHistory);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_MergeModel(IntPtr application, string filename, string path, string format, bool addToHistory);

		/// <summary>
		/// Takes no application handle, so it can be called before any framework exists, as long as
		/// Initialize has already loaded the library.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_UrlEqual(string url1, string url2);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_ReleaseModel(IntPtr application, string filename, string path);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SetModelLoaderTargetDir(IntPtr application, String targetDir);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void EnableDrawBoundingBox(IntPtr application, bool enable);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void EnableDrawNormals(IntPtr application, bool enable);

		/// <summary>
		/// Width and height are unsigned, so a signed size from calling code has to be converted
		/// before the call.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool TakeScreenshot(IntPtr application, uint width, uint height);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool SaveScreenshot(IntPtr application, string filename, uint width, uint height);

		/// <summary>
		/// Writes into memory the caller owns through an IntPtr, so the caller has to allocate and
		/// free that buffer and size it for the requested width and height.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool FillScreenShotBuffer(IntPtr application, IntPtr buffer, uint width, uint height);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void ReleaseScreenshot(IntPtr application);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void AvatarRotateRoll(IntPtr application, float angle);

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
		/// The memory budget is read and written as an int percentage.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_GetMemoryCanUse(IntPtr application);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_SetMemoryCanUse(IntPtr application, int percent);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_GetAntiAliasingEnabled(IntPtr application);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_SetAntiAliasingEnabled(IntPtr application, bool enable);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_SetActiveTool(IntPtr application, string toolId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_GetActiveMode(IntPtr application);

		/// <summary>
		/// Tool handles come back as IntPtr; the Enterprise_Tool_* calls below take that pointer in
		/// place of the application.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Enterprise_GetActiveTool(IntPtr application);

		/// <summary>
		/// Returns a raw pointer instead of string, so the marshaler neither copies nor frees the
		/// native text; the caller converts it.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Enterprise_Tool_GetName(IntPtr tool);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Enterprise_Tool_GetText(IntPtr tool);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Enterprise_Tool_GetToolTipText(IntPtr tool);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Tool_GetIconIndex(IntPtr tool);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Tool_Activate(IntPtr tool);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Tool_SelectedObject(IntPtr tool);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Tool_SetSelectedObject(IntPtr tool, int id);

		/// <summary>
		/// Unlike most declarations, these two set CharSet.Auto but no CallingConvention, so they
		/// use the platform default convention. The MethodInvoker becomes a native function
		/// pointer, and the caller must keep the delegate referenced for as long as the native side
		/// may invoke it, or the garbage collector can reclaim it.
		/// </summary>
		[DllImport(_dllName, CharSet = CharSet.Auto)]
		internal static extern void Enterprise_SetOnAcceptCallback(IntPtr tool, MethodInvoker acceptEvent);

		[DllImport(_dllName, CharSet = CharSet.Auto)]
		internal static extern void Enterprise_SetOnCancelCallback(IntPtr tool, MethodInvoker cancelEvent);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Enterprise_GetToolAtIndex(IntPtr application, int i);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr Enterprise_GetToolById(IntPtr application, string id);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_GetToolCount(IntPtr application);

		/// <summary>
		/// Follows the same delegate lifetime rule as the accept and cancel callbacks: hold a
		/// reference to cb while it stays registered.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_SetUpdateToolsCallback(IntPtr application, UpdateCallback cb);

		/// <summary>
		/// Declared with CharSet.Auto and the default convention, unlike the Cdecl tools-update
		/// registration just above it.
		/// </summary>
		[DllImport(_dllName, CharSet = CharSet.Auto)]
		internal static extern void Enterprise_SetUpdateSelectedCallback(IntPtr application, UpdateCallback cb);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Update_Highlight_Appearance(IntPtr application, bool enabled);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Set_Highlight_Appearance_Material_AmbientIntensity(IntPtr application, float value);

		/// <summary>
		/// Colors go as three separate floats instead of an array, so no buffer needs to be pinned.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Set_Highlight_Appearance_Material_DiffuseColor(IntPtr application, float r, float g, float b);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Set_Highlight_Appearance_Material_EmissiveColor(IntPtr application, float r, float g, float b);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Set_Highlight_Appearance_Material_Shininess(IntPtr application, float value);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Set_Highlight_Appearance_Material_SpecularColor(IntPtr application, float r, float g, float b);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Set_Highlight_Appearance_Material_Transparency(IntPtr application, float value);

		/// <summary>
		/// Model defs are looked up by ANSI name within an int model id and tied to an int object
		/// id.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern int Enterprise_Model_GetDef(IntPtr ApplicationPtr, int modelId, string defName);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Model_AddDef(IntPtr ApplicationPtr, int modelId, string defName, int objectId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Model_RemoveDef(IntPtr ApplicationPtr, int modelId, string defName);

		/// <summary>
		/// These two registrations use StdCall. The data pointer is an opaque IntPtr the marshaler
		/// passes as-is, and the callback delegate has to stay referenced while registered.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void Enterprise_SetBeforeSelectHandler(IntPtr application, EnterpriseExecutionContext.BeforeSelectCallback callback, IntPtr data);

		[DllImport(_dllName, CallingConvention = CallingConvention.StdCall)]
		public static extern void Enterprise_SetAfterSelectHandler(IntPtr application, EnterpriseExecutionContext.AfterSelectCallback callback, IntPtr data);

		/// <summary>
		/// Each mouse and keyboard call takes the target window handle along with the application,
		/// with coordinates as 32-bit ints.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseMove(IntPtr application, IntPtr hwnd, Int32 x, Int32 y);
		/// <summary>
		/// MouseButtons is an enum with an int underlying type, so its Windows Forms flag value
		/// reaches the native side unchanged.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseButtonDoubleClicked(IntPtr application, IntPtr hwnd, Int32 x, Int32 y, MouseButtons button);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseButtonPressed(IntPtr application, IntPtr hwnd, Int32 x, Int32 y, MouseButtons button);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseButtonReleased(IntPtr application, IntPtr hwnd, Int32 x, Int32 y, MouseButtons button);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseLeave(IntPtr application);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseEnter(IntPtr application);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_MouseWheel(IntPtr application, IntPtr hwnd, Int32 rotation);
		/// <summary>
		/// Under the default ANSI character set, a char parameter is marshaled as a single byte in
		/// the system code page, so characters outside that code page may not arrive intact.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_KeyChar(IntPtr application, IntPtr hwnd, Char keyChar);
		/// <summary>
		/// keyCode crosses as a plain Int32 with no conversion in this class.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_KeyPress(IntPtr application, IntPtr hwnd, Int32 keyCode);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_KeyRelease(IntPtr application, IntPtr hwnd, Int32 keyCode);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Object_Destroy(IntPtr applicationPtr, int objectID);

		/// <summary>
		/// These getters chain through int ids: the browser id feeds Enterprise_Browser_GetModel,
		/// and the model id it returns feeds the Model_* calls for root, navigation, render
		/// settings and object lookup.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_GetBrowser(IntPtr application);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Browser_GetModel(IntPtr enterpriseApplicationPtr, int browserId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Browser_GetViewpoints(IntPtr enterpriseApplicationPtr, int browserId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Model_GetRoot(IntPtr enterpriseApplicationPtr, int modelId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Model_GetNavigation(IntPtr intPtr, int modelId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Model_GetRenderSettings(IntPtr intPtr, int modelId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Model_CreateParametricObject(IntPtr intPtr, int modelId, string typeName);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Model_CreateParametricObjectWithMapper(IntPtr intPtr, int modelId, string typeName, string mapperName);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Model_GetObjectAtPoint(IntPtr enterpriseApplicationPtr, int modelId, int x, int y);

		/// <summary>
		/// hitPoint is a caller-allocated array marked In and Out, so it is passed pinned and
		/// filled in place; its length has to cover whatever the native side writes.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Model_GetObjectAtPointWithHitPoint(IntPtr enterpriseApplicationPtr, int modelId, int x, int y, [In, Out] float[] hitPoint);

		/// <summary>
		/// The insert index is unsigned, unlike most indices here, which are signed ints.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern int Enterprise_ParametricObject_InsertChild(IntPtr enterpriseApplicationPtr, int objectId, int childId, uint index);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern int Enterprise_ParametricObject_AddChild(IntPtr enterpriseApplicationPtr, int objectId, int childId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern int Enterprise_ParametricObject_RemoveChild(IntPtr enterpriseApplicationPtr, int objectId, int childId);

		/// <summary>
		/// The returned string is marshaled from an ANSI char pointer, and the marshaler frees that
		/// pointer with CoTaskMemFree after copying. The native side must therefore allocate it
		/// with CoTaskMemAlloc or a compatible allocator.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern string Enterprise_ParametricObject_ClassName(IntPtr enterpriseApplicationPtr, int objectId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_ParametricObject_GetParent(IntPtr enterpriseApplicationPtr, int objectId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_ParametricObject_GetAttributeCount(IntPtr enterpriseApplicationPtr, int objectId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_ParametricObject_GetAttribute(IntPtr enterpriseApplicationPtr, int objectId, int attributeIndex);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_ParametricObject_Get(IntPtr enterpriseApplicationPtr, int objectId, string attributeName);

		/// <summary>
		/// The method name and its parameters each cross as one ANSI string, so the caller has to
		/// encode any parameter list into strParams.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_ParametricObject_CallMethod(IntPtr enterpriseApplicationPtr, int objectId, string strMethod, string strParams);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_ParametricObject_BuildInstanceAttribute(IntPtr enterpriseApplicationPtr, int objectId, int attribType, string attributeName);

		/// <summary>
		/// data is an Out byte buffer and size is passed by reference, so the native side can fill
		/// the buffer and write a new value back into size; the caller decodes the bytes.
		/// GetTypeName below has the same shape.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_GetName(IntPtr enterpriseApplicationPtr, int attribId, [Out] byte[] data, ref int size);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_GetTypeName(IntPtr enterpriseApplicationPtr, int attribId, [Out] byte[] data, ref int size);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Attribute_GetType(IntPtr enterpriseApplicationPtr, int attribId);

		/// <summary>
		/// Same buffer and ref size shape, but without an Out attribute. A byte array is blittable
		/// and is pinned, so native writes into it are still visible after the call.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_String_GetString(IntPtr enterpriseApplicationPtr, int attributeId, byte[] data, ref int size);

		/// <summary>
		/// Passing bytes instead of string lets the caller choose the text encoding. The marshaler
		/// adds no terminator, so the array must already hold whatever the native side expects.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_String_SetString(IntPtr enterpriseApplicationPtr, int attributeId, byte[] data);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Attribute_StringTable_Size(IntPtr enterpriseApplicationPtr, int attributeId);

		/// <summary>
		/// Uses the same unmanaged buffer plus one-element size array pattern as the temp file name
		/// call.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_StringTable_GetValueAt(IntPtr enterpriseApplicationPtr, int attributeId, int index, IntPtr buffer, [MarshalAs(UnmanagedType.LPArray)] int[] bufferSize);

		/// <summary>
		/// The new size is unsigned here, while the Size readers return int.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern int Enterprise_Attribute_StringTable_Resize(IntPtr enterpriseApplicationPtr, int attributeId, uint size);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Attribute_StringTable_Clear(IntPtr enterpriseApplicationPtr, int attributeId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Attribute_StringTable_SetValueAt(IntPtr enterpriseApplicationPtr, int attributeId, int index, byte[] value);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Attribute_FloatTable_Size(IntPtr enterpriseApplicationPtr, int attributeId);

		/// <summary>
		/// Float tables are read one element per call, so a table of n entries takes n calls.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern float Enterprise_Attribute_FloatTable_GetValueAt(IntPtr enterpriseApplicationPtr, int attributeId, int index);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_FloatTable_SetValueAt(IntPtr enterpriseApplicationPtr, int attributeId, int index, float value);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Attribute_FloatVectorTable_Size(IntPtr enterpriseApplicationPtr, int attributeId);

		/// <summary>
		/// component selects one scalar within the vector stored at index.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern float Enterprise_Attribute_FloatVectorTable_GetValueAt(IntPtr enterpriseApplicationPtr, int attributeId, int index, int component);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Attribute_ParametricObjectHandle_GetObject(IntPtr enterpriseApplicationPtr, int attribId);

		/// <summary>
		/// Returns uint, unlike the other table sizes, which return int.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern uint Enterprise_Attribute_ParametricObjectHandleTable_Size(IntPtr enterpriseApplicationPtr, int attribId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int Enterprise_Attribute_ParametricObjectHandleTable_GetValueAt(IntPtr enterpriseApplicationPtr, int attribId, int index);

		/// <summary>
		/// The caller allocates value; In and Out let the same array carry values into setters and
		/// back out of getters.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_FloatColor4_GetValue(IntPtr enterpriseApplicationPtr, int attribId, [In, Out] float[] value);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_FloatColor4_SetValue(IntPtr enterpriseApplicationPtr, int attribId, [In, Out] float[] value);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_FloatVector_GetValue(IntPtr enterpriseApplicationPtr, int attribId, [In, Out] float[] value);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_FloatVector_SetValue(IntPtr enterpriseApplicationPtr, int attribId, [In, Out] float[] value);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_FloatVector4_GetValue(IntPtr enterpriseApplicationPtr, int attribId, [In, Out] float[] value);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_FloatVector4_SetValue(IntPtr enterpriseApplicationPtr, int attribId, [In, Out] float[] value);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_FloatRotation_GetValue(IntPtr enterpriseApplicationPtr, int attribId, [In, Out] float[] value);
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_FloatRotation_SetValue(IntPtr enterpriseApplicationPtr, int attribId, [In, Out] float[] value);

		/// <summary>
		/// Only this parameter carries MarshalAs I1, so the value crosses as one byte.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_Bool_SetValue(IntPtr enterpriseApplicationPtr, int attribId, [MarshalAs(UnmanagedType.I1)] bool value);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool Enterprise_Attribute_Bool_GetValue(IntPtr enterpriseApplicationPtr, int attribId);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void Enterprise_Attribute_Float_SetValue(IntPtr enterpriseApplicationPtr, int attribId, float value);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		internal static extern float Enterprise_Attribute_Float_GetValue(IntPtr enterpriseApplicationPtr, int attribId);

		/// <summary>
		/// Int attributes are passed and returned as plain 32-bit values.
		/// </summary>
		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Enterprise_Attribute_Int_SetValue(IntPtr enterpriseApplicationPtr, int attribId, int value);

		[DllImport(_dllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern int Enterprise_Attribute_Int_GetValue(IntPtr enterpriseApplicationPtr, int attribId);

		/// <summary>
		/// Initializes the native library
		/// </summary>
		internal static void Initialize()
		{
			// The early return makes repeated calls cheap and keeps a second call from extracting
			// and loading again.
			if (_isInitialized)
			{
				return;
			}

			// CreateDirectory creates any missing parent folders and does nothing if the folder
			// already exists, so first and later runs both get past this step.
			Directory.CreateDirectory(ApplicationPath);

			// Writes the embedded library into the versioned folder under the file name every
			// DllImport here expects.
			ResourceExtractor.ToFile(_dllTitle, Path.Combine(ApplicationPath, _dllName));
			// Loading by full path registers the module in the process under its file name, so
			// later DllImport bindings to that name reuse it instead of searching the application
			// folder and system paths.
			LoadLibrary(Path.Combine(ApplicationPath, _dllName));
			// Reached only if extraction and loading above did not throw.
			_isInitialized = true;
		}
	}
}
