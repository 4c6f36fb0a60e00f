/*
 * Keeps an output name and directory in both the given long form and the Windows short form. The
 * constructor creates the directory and a temporary empty file so GetShortPathName can resolve
 * them. It stores the short directory and the short file name without extension, then deletes the
 * temporary file.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace Evrevel.Enterprise.Manager
{
	public class Target
	{
		private string name;
		private string directory;

		private string longName;
		private string longDirectory;

		[DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
		private static extern uint GetShortPathName(
			[MarshalAs(UnmanagedType.LPTStr)] string lpszLongPath,
			[MarshalAs(UnmanagedType.LPTStr)] StringBuilder
			lpszShortPath,
			uint cchBuffer);

		public string Name
		{
			get { return this.name; }
		}
		
		public string Directory
		{
			get { return this.directory; }
		}


		public string LongName
		{
			get { return this.longName; }
		}
		
		public string LongDirectory
		{
			get { return this.longDirectory; }
		}


		internal Target(string name, string directory)
		{
			// IOExceptions from here propagate to the caller; EnterpriseManager.NewTarget catches
			// them and returns null.
			System.IO.Directory.CreateDirectory(directory);
			string fullFilename = Path.Combine(directory, name);
			using (FileStream fs = File.Create(fullFilename)) { };

			this.longName		= name;
			this.longDirectory	= directory;

			uint bufferSize = 1024;
			StringBuilder shortPathNameBuffer = new StringBuilder(1024);
			if (GetShortPathName(directory, shortPathNameBuffer, bufferSize) > 0)
			{
				this.directory = shortPathNameBuffer.ToString();
			}
			else
			{
				this.directory = directory;
			}

			StringBuilder shortFileNameBuffer = new StringBuilder(1024);
			if (GetShortPathName(fullFilename, shortFileNameBuffer, bufferSize) > 0)
			{
				this.name = Path.GetFileNameWithoutExtension(shortFileNameBuffer.ToString());
			}
			else
			{
				// When no short name is found, "target" is used; EnterpriseManager.Convert later
				// renames Directory\Name.omx to the long-form path.
				this.name = "target";
			}

			File.Delete(fullFilename);
		}
	}
}
