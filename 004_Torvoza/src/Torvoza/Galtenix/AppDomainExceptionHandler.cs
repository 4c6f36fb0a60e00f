/*
 * Writes a minidump of the running process to the fixed path given by DumpInfo.DumpPath, through
 * the MiniDumpWriteDump import from dbghelp.dll. Any exception raised while opening the file or
 * writing the dump is swallowed, so a failed attempt gives the caller no signal.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Shell;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix
{
	public class AppDomainExceptionHandler
	{
		[DllImport("dbghelp.dll")]
		static extern bool MiniDumpWriteDump(IntPtr process, Int32 processId, IntPtr file, MinidumpType dumpType, IntPtr exceptionParam,IntPtr userStreamParam, IntPtr callackParam);


		/// <summary>
		/// Opens the file with FileMode.Create, which replaces any earlier dump. It then asks
		/// dbghelp for a MiniDumpNormal dump of this process, passing no exception, user-stream or
		/// callback data.
		/// </summary>
		public static void WriteDump()
		{
			try
			{
				FileStream dumpFile = File.Open(DumpInfo.DumpPath, FileMode.Create);
				Process p = Process.GetCurrentProcess();
				if (dumpFile.SafeFileHandle != null)
				{
					// The returned bool is not read, so only the exception path is caught.
					MiniDumpWriteDump(
					p.Handle,
					p.Id,
					dumpFile.SafeFileHandle.DangerousGetHandle(),
					MinidumpType.MiniDumpNormal,
					IntPtr.Zero,
					IntPtr.Zero,
					IntPtr.Zero);
				}
				dumpFile.Close();
			}
			catch (Exception)
			{
				//We antipate exceptions from programs not run as administrator or ones that don't primarily reside on the logged in user profile path
			}
		}

		/// <summary>
		/// Bit flags laid out like the dbghelp minidump type argument, which is why the values are
		/// powers of two. WriteDump passes only MiniDumpNormal.
		/// </summary>
		internal enum MinidumpType
		{
			MiniDumpNormal = 0x0000,
			MiniDumpWithDataSegs = 0x0001,
			MiniDumpWithFullMemory = 0x0002,
			MiniDumpWithHandleData = 0x0004,
			MiniDumpFilterMemory = 0x0008,
			MiniDumpScanMemory = 0x0010,
			MiniDumpWithUnloadedModules = 0x0020,
			MiniDumpWithIndirectlyReferencedMemory = 0x0040,
			MiniDumpFilterModulePaths = 0x0080,
			MiniDumpWithProcessThreadData = 0x0100,
			MiniDumpWithPrivateReadWriteMemory = 0x0200,
			MiniDumpWithoutOptionalData = 0x0400,
			MiniDumpWithFullMemoryInfo = 0x0800,
			MiniDumpWithThreadInfo = 0x1000,
			MiniDumpWithCodeSegs = 0x2000
		}

		internal class DumpFileWriterException : Exception
		{
			public DumpFileWriterException() : base() {  }
		}
	}
}
