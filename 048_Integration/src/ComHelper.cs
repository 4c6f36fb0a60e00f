/*
 * Finds COM classes by ProgId, releases runtime wrappers for COM objects, and forces garbage
 * collection until the runtime reports no COM objects left to clean up. It also tells whether an
 * HRESULT is one of three codes that mean the server rejected or deferred a call.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Integration {
    internal static class ComHelper {
        #region Methods

        /// <summary>
        /// True when the lookup, including its interop-assembly fallback, yields a type.
        /// </summary>
        public static bool IsInstalled(string progId) {
            var type = GetTypeFromProgID(progId);
            return type != null;
        }

        /// <summary>
        /// The COM class registered for the ProgId. Where the runtime has no COM activation (Mono throws
        /// NotImplementedException), the class of the Office interop assembly that carries this ProgId
        /// stands in for the registered server.
        /// </summary>
        public static Type GetTypeFromProgID(string progId) {
            try {
                return Type.GetTypeFromProgID(progId);
            } catch (NotImplementedException) {
                return typeof(Microsoft.Office.Interop.Excel.Application).Assembly.GetTypes()
                    .FirstOrDefault(t => t.GetCustomAttribute<ProgIdAttribute>()?.Value == progId);
            }
        }

        public static void CleanComObjects() {
            var retryCount = 100;
            // Each pass collects and runs finalizers, then stops once no COM objects await
            // cleanup. Because retryCount is tested before its decrement, the checks see 100 down
            // to 0, so at most 101 passes run.
            while ((true)) {
                GC.Collect();
                GC.WaitForPendingFinalizers();

                if (!Marshal.AreComObjectsAvailableForCleanup()) break;
                if (retryCount-- <= 0) break;
            }
        }

        public static void FreeComObjects(params object[] comObjects) {
            foreach (var comObject in comObjects) {
                FreeComObject(comObject);
            }
        }

        public static void FreeComObject(object comObject) {

            // Null and non-COM arguments are skipped, so FreeComObjects can take a mixed list.
            if (comObject == null || !Marshal.IsComObject(comObject)) return;
            // This drops one reference count on the wrapper, not necessarily all.
            Marshal.ReleaseComObject(comObject);

        }

        public static bool IsBusyError(COMException ex) {

            return IsBusyError(ex.HResult);

        }

        public static bool IsBusyError(int hResult) {

            const int rpc_e_call_rejected = unchecked((int)0x80010001);
            const int rpc_e_servercall_retrylater = unchecked((int)0x8001010A);
            const int vba_e_ignore = unchecked((int)0x800AC472);

            // Any code outside these three, success codes included, gives false.
            if (
                hResult == rpc_e_call_rejected ||
                hResult == rpc_e_servercall_retrylater ||
                hResult == vba_e_ignore
                ) {
                return (true);
            }

            return (false);

        }

        #endregion
    }
}
