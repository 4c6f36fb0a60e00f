/*
 * Declares a DynamicGUIDialog subclass with no members of its own; its constructor ignores its
 * arguments and passes an empty argument list to the base.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

using RuntimeFunctions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class OfficeWriterOptionDialog : DynamicGUIDialog
	{
		[global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})]
		public OfficeWriterOptionDialog(params __Usual[] ptrArgList) : base(new __Usual[0])
		{
		}
	}
}
