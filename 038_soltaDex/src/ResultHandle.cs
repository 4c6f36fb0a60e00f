/*
 * Pairs a native result handle with the server handle it came from, exposes the raw handle
 * read-only, and declares the edmiReleaseRst entry point from edmiExec.dll.
 */
using System.Runtime.InteropServices;

namespace soltaDex
{
	internal class ResultHandle
	{
		private nint MNativeHandle;

		private ServerHandle MServerContextHandle;

		internal ResultHandle(ServerHandle ServerHandle, nint Handle)
		{
			MServerContextHandle = ServerHandle;
			// Both values are stored as given, with no check for a zero handle or a null server
			// handle.
			MNativeHandle = Handle;
		}

		internal nint Handle
		{
			get
			{
				nint mNativeHandle = MNativeHandle;
				return mNativeHandle;
			}
		}

		[DllImport("edmiExec.dll", EntryPoint = "edmiReleaseRst", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
		internal static extern int edmiReleaseRst(nint Rst);
	}
}
