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
				bool result = this.needsForceRegeneration;
				return result;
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
				string result = this.viewerPath;
				return result;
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
				bool result = this.needsRegeneration;
				return result;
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
