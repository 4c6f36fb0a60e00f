using System;
using System.IO;
using Vulcan.VO;

namespace Library
{
	public static partial class Functions
	{
		/// <summary>
		/// The shell's icon for files matching cFileMask ("*.pdf"): large or small. The icon is
		/// named by the mask; the GUI draws it from there.
		/// </summary>
		public static Icon GetAssociatedIcon(string cFileMask, bool lLarge)
		{
			return new Icon(cFileMask, lLarge);
		}

		/// <summary>
		/// The type name shown for a file: its extension upper-cased with " File" ("REPORT.PDF" ->
		/// "PDF File"); a name without an extension gives "File".
		/// </summary>
		public static string GetFileType(string cFileName)
		{
			string cExt = Path.GetExtension(cFileName ?? "").TrimStart('.');
			return cExt.Length == 0 ? "File" : cExt.ToUpperInvariant() + " File";
		}

		/// <summary>
		/// Non-zero when the file is a program (a Windows/DOS executable, by its "MZ" header, or a
		/// command script by its extension); 0 for documents and for files that can't be read.
		/// </summary>
		public static int GetFileExecutableType(string cFileName)
		{
			string cExt = Path.GetExtension(cFileName ?? "").ToLowerInvariant();
			if (cExt == ".bat" || cExt == ".cmd" || cExt == ".com")
			{
				return 1;
			}
			try
			{
				using (var oStream = File.OpenRead(cFileName))
				{
					return oStream.ReadByte() == 'M' && oStream.ReadByte() == 'Z' ? 2 : 0;
				}
			}
			catch (Exception)
			{
				return 0;
			}
		}
	}
}
