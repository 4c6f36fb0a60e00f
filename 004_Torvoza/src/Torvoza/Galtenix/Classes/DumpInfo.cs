/*
 * Gives access to the dump file written by AppDomainExceptionHandler.WriteDump, error.dmp in the
 * user's temp folder. It reports whether the file exists, its size as text from Shlwapi
 * StrFormatByteSize, and its bytes, and it can delete the file and build a file name for upload.
 */
using Torvoza.Galtenix.Classes;
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
	public class DumpInfo
	{
		[DllImport("Shlwapi.dll", CharSet = CharSet.Auto)]
		public static extern Int64 StrFormatByteSize(long fileSize, [MarshalAs(UnmanagedType.LPTStr)]System.Text.StringBuilder buffer, int bufferSize);
		
		public static string DumpPath
		{
			get { return Path.Combine(Path.GetTempPath(), "error.dmp"); }
		}

		public bool Exists
		{
			get { return System.IO.File.Exists(DumpPath); }
		}

		public string Size
		{
			get
			{
				// The 11-character capacity is the buffer size passed to StrFormatByteSize.
				var sb = new StringBuilder(11);
				StrFormatByteSize(new FileInfo(DumpPath).Length, sb, sb.Capacity);
				return sb.ToString();
			}
		}

		public byte[] File
		{
			get { return System.IO.File.ReadAllBytes(DumpPath); }
		}

		public void DeleteDump()
		{
			System.IO.File.Delete(DumpPath);
		}

		public string DumpName(string issueKey)
		{
			// Produces a name of the form errordump_yyyyMMdd_HHmm_{issueKey}.dmp, using local
			// time.
			return "errordump_"+string.Format("{0:yyyyMMdd_HHmm}", System.DateTime.Now) + "_" + issueKey+".dmp";
		}
	}
}
