using System;
using System.IO;

namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>
    /// Shared by the converter's steps: where this program lies, the external manager tool beside
    /// it, and the native library that the project database functions (Project) come from.
    /// </summary>
    public static class Common
    {
        /// <summary>The folder of this assembly.</summary>
        public static string AssemblyDirectory
        {
            get { return Path.GetDirectoryName(typeof(Common).Assembly.Location); }
        }

        /// <summary>The external manager tool that builds colours, appearances, search data and the spatial index.</summary>
        public static readonly string kOmanagerExePath = Path.Combine(AssemblyDirectory, "omanager.exe");

        private static IntPtr dllHandle = IntPtr.Zero;

        /// <summary>Loads the native library and binds the project database functions to it.</summary>
        public static void SetUpDll(string dllName)
        {
            dllHandle = NativeCode.LoadLibrary(dllName);
            Project.SetUpNativeMethods(dllHandle);
        }

        /// <summary>Frees the library loaded by SetUpDll, if any.</summary>
        public static void TearDownDll()
        {
            if (dllHandle != IntPtr.Zero)
            {
                NativeCode.FreeLibrary(dllHandle);
                dllHandle = IntPtr.Zero;
            }
        }
    }
}
