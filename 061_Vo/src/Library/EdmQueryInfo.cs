// The EDM query and viewer-model records of the VO library (moved unchanged from Classes.cs, whose
// list-window classes are older copies of Vo.Library's and stay out of the build).
using System.Runtime.InteropServices;

namespace Library
{
	[StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class EDMIQueryExecInfo
	{
		public string Username = "";

		public string Groupname = "";

		public string FirstName = "";

		public string LastName = "";

		public string Role = "";

		public string Organization = "";

		public string Email = "";
	}

	[StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class GenerateLocalViewerModelInfo
	{
		public virtual bool NeedsForceRegeneration
		{
			get
			{
				return this.needsForceRegeneration;
			}
			set
			{
				this.needsForceRegeneration = value;
			}
		}

		public virtual string ViewerPath
		{
			get
			{
				return this.viewerPath;
			}
			set
			{
				this.viewerPath = value;
			}
		}

		public virtual bool NeedsRegeneration
		{
			get
			{
				return this.needsRegeneration;
			}
			set
			{
				this.needsRegeneration = value;
			}
		}

		private string viewerPath;

		private bool needsRegeneration;

		private bool needsForceRegeneration;
	}
}
