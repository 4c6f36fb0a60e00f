using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace EvrevelViewerInterface.My
{
	[System.CodeDom.Compiler.GeneratedCode("MyTemplate", "10.0.0.0")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class MyComputer : Microsoft.VisualBasic.Devices.Computer
	{
		[DebuggerHidden()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public MyComputer() : base()
		{
		}
	}
}
