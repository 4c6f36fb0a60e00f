/*
 * Runs one conversion from a Source to a Target. PrepareProcessor writes the embedded native
 * library into a per-version folder under local application data, loads it, binds three exported
 * functions into static delegates, and creates the native framework. It then checks the developer
 * key and builds the project, its processor, its plugin registry and a plugin for the input.
 * Convert copies the Source and Target settings into the project and runs the processor. The
 * library handle, the delegates and a count of instances using the library are static, so every
 * Converter shares them.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;

using Evrevel.Enterprise.Manager.Common;
using Evrevel.Enterprise.Manager.Geometry;
using Evrevel.Enterprise.Manager.Plugin;
using Evrevel.Enterprise.Manager.Processor;
using Evrevel.Enterprise.Manager.Properties;


namespace Evrevel.Enterprise.Manager
{
	internal class Converter
	{
		internal Converter(Source source, Target target)
		{
			this.source = source;
			this.target = target;

			// Version 0 in passedData means the caller supplied nothing to carry over.
			passedData = new ProjectData();
		}

		/// <summary>
		/// The finalizer releases the shared native library from Common only when no other
		/// Converter that set it up is still alive.
		/// </summary>
		~Converter()
		{
			lock (dllLock)
			{
				if (usesDll && --liveDllUsers == 0)
				{
					Common.Common.TearDownDll();
				}
			}
		}

        /// <summary>
        /// Must be called before Convert; PrepareProcessor returns InvalidLicense while either
        /// value is null.
        /// </summary>
        internal void SetDeveloperKey(string developerName, string developerKey)
        {
            this.developerName = developerName;
            this.developerKey = StringUtilities.RemoveWhitespace(developerKey);
        }

        private void CreateRuntimeDirectory()
        {
            // The assembly must carry an AssemblyFileVersionAttribute; otherwise the attribute is
            // null and reading Version throws.
            AssemblyFileVersionAttribute versionAttribute = (AssemblyFileVersionAttribute)System.Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyFileVersionAttribute));
            string version = versionAttribute.Version;

			string evrevelLocalAppDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evrevel");
			if (!Directory.Exists(evrevelLocalAppDataDirectory))
			{
				Directory.CreateDirectory(evrevelLocalAppDataDirectory);
			}

			// Appending the file version gives each assembly version its own folder for its
			// extracted Native.dll.
			string enterpriseManagerRuntimeDirectory = Path.Combine(Path.Combine(evrevelLocalAppDataDirectory, "Enterprise Manager"), version);
			if (!Directory.Exists(enterpriseManagerRuntimeDirectory))
			{
				Directory.CreateDirectory(enterpriseManagerRuntimeDirectory);
			}

			runtimeDirectory = enterpriseManagerRuntimeDirectory;
		}

		internal void ChangeTarget(Target t) {
			target = t;

		}

		internal Source Source { get { return source; } }

		internal void ChangeSource(Source s) {
			source= s;

		}


		/// <summary>
		/// Used only when no registered plugin matches the input extension; the base returns null,
		/// which makes PrepareProcessor return Failure.
		/// </summary>
		internal virtual ConverterPlugin GetPluginFromConverter(InputData inputData) {
			return null;
		}

		internal Result Convert()
		{
			Result prepareResult = this.PrepareProcessor();
			if (prepareResult != Result.Success)
			{
				return prepareResult;
			}	
			// A non-zero Version means the caller filled passedData, so its version and new,
			// updated and deleted GUID lists replace the fresh project's values.
			if (passedData.Version != 0) {
				project.Data.Version = passedData.Version;
                project.Data.NewGUIDs = passedData.NewGUIDs;
                project.Data.UpdatedGUIDs = passedData.UpdatedGUIDs;
                project.Data.DeletedGUIDs = passedData.DeletedGUIDs;
			}
			SetProjectData();
			Logger.Message("Afer ProjectData...");
            bool success = processor.Process();
			// SuccessWithExceptions only when processing succeeded but the project recorded an
			// exception; a failed process is Failure regardless.
			if (success)
			{
				if (project.ExceptionHappened)
				{
					return Result.SuccessWithExceptions;
				}
				
				return Result.Success;
			}
			
			return Result.Failure;
		}

		public Result PrepareProcessor()
		{
			this.CreateRuntimeDirectory();

			this.ExtractDll("Native", runtimeDirectory);
			
			lock (dllLock)
			{
				// usesDll makes each instance count once in liveDllUsers, even if PrepareProcessor
				// runs again, matching the finalizer's single decrement.
				if (!usesDll)
				{
					usesDll = true;
					liveDllUsers++;
				}
				Evrevel.Enterprise.Manager.Common.Common.SetUpDll(Path.Combine(runtimeDirectory, "Native.dll"));
			}
			Evrevel.Enterprise.Manager.Geometry.Tesselator.SetUpDll(Path.Combine(runtimeDirectory, "Native.dll"));

			SetUpDll(Path.Combine(runtimeDirectory, "Native.dll"));

			// Create framework instance and set license material.
			IntPtr framework = CreateFramework();
			// A null framework pointer yields Failure before the license is checked.
			if (framework == IntPtr.Zero)
			{
				return Result.Failure;
			}
			if (developerName == null || developerKey == null)
			{
				return Result.InvalidLicense;
			}
			SetDeveloperKeyNative(developerName, developerKey, framework);
			// Only a native return of exactly 1 allows use; any other value gives InvalidLicense.
			if (!this.UsageAllowed(framework))
			{
				return Result.InvalidLicense;
			}
		
			pluginRegistry = new PluginRegistry();
			// Plugins come from a plugins folder beside the executing assembly.
			pluginRegistry.RegisterPlugins(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), @"plugins"));

			project = new Project();

			ConverterProcessController controller = new ConverterProcessController(project);
			processor = new ProjectProcessor(project, controller, pluginRegistry);

			// The file input goes in first so it sits at index 0, which UpdateInputData replaces;
			// post-processing follows at index 1.
			inputData = CreateInputData();
			project.InputData.Add(inputData);
			project.InputData.Add(new InputData("Post-processing", InputDataType.TypeOfPostProcessing));


			// Get plugin corresponding to source file type
			ConverterPlugin plugin = pluginRegistry.GetPluginByExtension(Path.GetExtension(inputData.Path));
			if (plugin == null) 
			{
				plugin = GetPluginFromConverter(inputData);
			}

			if (plugin == null) {
				return Result.Failure;
			}
			project.Data.ProjectType = plugin.GetZoneType();


			return Result.Success;
		}

		/// <summary>
		/// Wireframe values other than All and SpacesOnly map to None. OMC export is on only for a
		/// non-empty OMCFilename. Texture location is chosen in order: UseEvrevelTextures gives
		/// FromDatabase even when TexturesURL is set, a non-empty URL gives WebLocation, otherwise
		/// InModelFile.
		/// </summary>
		private void SetProjectData()
		{
			project.Data.Name				= target.Name;
			project.Data.OutputLocation		= target.Directory;
			if (source.GenerateWireframe == Wireframe.All)
			{
				project.ExportWired			= WireframeGenerationType.All;
			}
			else if (source.GenerateWireframe == Wireframe.SpacesOnly)
			{
				project.ExportWired			= WireframeGenerationType.SpacesOnly;
			}
			else
			{
				project.ExportWired			= WireframeGenerationType.None;
			}
			project.SectionTasks			= source.SectionTasks;
			project.StoreMapping			= source.StoreMapping;
			project.TrianglesLimit			= source.TrianglesLimit;
			project.Data.OMCFilename		= source.OMCFilename;
			project.Data.ExportOMC			= source.OMCFilename.Length > 0;
			project.Data.TextureURL			= source.TexturesURL;
			project.Data.ExportOMX			= source.ExportOMXFile;
			project.Data.FulLog				= source.FulLog;
						
			if (source.UseEvrevelTextures)
			{
				project.Data.TextureLocation	= Textures.FromDatabase;
			}
			else if (source.TexturesURL.Length > 0)
			{
				project.Data.TextureLocation	= Textures.WebLocation;
			}
			else
			{
				project.Data.TextureLocation	= Textures.InModelFile;
			}
		}

		internal virtual InputData CreateInputData()
		{
			inputData = new InputData(source.Path, InputDataType.File);
			return inputData;
		}

		/// <summary>
		/// Requires a prior successful PrepareProcessor, which creates the project and puts the
		/// file input at index 0.
		/// </summary>
		internal void UpdateInputData(InputData data) {
			project.InputData[0] = data;
		}

		private bool UsageAllowed(IntPtr framework)
		{
			return FrameworkUsageAllowed(framework) == 1;
		}

		/// <summary>
		/// Rebinds the static delegates, so the latest call decides the library every Converter
		/// uses.
		/// </summary>
		private static void SetUpDll(string dllName)
		{
			dllHandle = NativeCode.LoadLibrary(dllName);
			SetUpNativeMethods(dllHandle);
		}

		private static void SetUpNativeMethods(IntPtr dllHandle)
		{
			IntPtr procPointer = NativeCode.GetProcAddress(dllHandle, "CreateFramework");
			CreateFramework = (CreateFrameworkMethod)Marshal.GetDelegateForFunctionPointer(procPointer, typeof(CreateFrameworkMethod));

			procPointer = NativeCode.GetProcAddress(dllHandle, "SetDeveloperKey");
			SetDeveloperKeyNative = (SetDeveloperKeyMethod)Marshal.GetDelegateForFunctionPointer(procPointer, typeof(SetDeveloperKeyMethod));
			
			procPointer = NativeCode.GetProcAddress(dllHandle, "FrameworkUsageAllowed");
			FrameworkUsageAllowed = (FrameworkUsageAllowedMethod)Marshal.GetDelegateForFunctionPointer(procPointer, typeof(FrameworkUsageAllowedMethod));
		}

		private void ExtractDll(string name, string path)
		{
			// Get resource and export to file
			string fileName = Path.Combine(path, name + ".dll");
			ResourceExtractor.ExtractResourceToFile(Resources.ResourceManager, name, fileName);

			// Load dll file
			NativeCode.LoadLibrary(fileName);
		}

		/// <summary>
		/// Public so callers can set version and GUID lists before Convert.
		/// </summary>
		public ProjectData passedData;
		protected Project project;
		protected PluginRegistry pluginRegistry;


		private string runtimeDirectory;

		//Native methods
		static IntPtr dllHandle;

		private static readonly object dllLock = new object();
		/// <summary>
		/// Instances that set up the native library and are not yet finalized; guarded by dllLock.
		/// </summary>
		private static int liveDllUsers;
		private bool usesDll;

		protected Source source;

		private Target target;

		delegate IntPtr CreateFrameworkMethod();

		private static CreateFrameworkMethod CreateFramework;

		delegate void SetDeveloperKeyMethod(string developerName, string developerKey, IntPtr framework);

		private static SetDeveloperKeyMethod SetDeveloperKeyNative;

		delegate Int32 FrameworkUsageAllowedMethod(IntPtr framework);

		private static FrameworkUsageAllowedMethod FrameworkUsageAllowed;

        private string developerName = null;
        private string developerKey = null;


		private ProjectProcessor processor;

		private InputData inputData;

	}

}
