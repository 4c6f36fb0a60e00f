// Stand-in for the VO system class FileSpec (VO's system-classes library, which can't be had here):
// a file path and whether that file exists, the members the code calls.
using System.IO;

namespace Vulcan.VO
{
	public class FileSpec : VObject
	{
		public virtual string FullPath { get; set; }

		public FileSpec(string cFullPath) { FullPath = cFullPath; }

		public virtual bool Find() => File.Exists(FullPath);
	}
}
