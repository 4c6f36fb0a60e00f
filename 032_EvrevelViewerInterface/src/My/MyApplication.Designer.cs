using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace EvrevelViewerInterface.My
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[System.CodeDom.Compiler.GeneratedCode("MyTemplate", "10.0.0.0")]
	internal class MyApplication : Microsoft.VisualBasic.ApplicationServices.ApplicationBase
	{
		[DebuggerNonUserCode()]
		public MyApplication() : base()
		{
		}
	}
}
