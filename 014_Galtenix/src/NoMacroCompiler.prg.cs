/*
 * Implements the Vulcan runtime macro-compiler interface so that every attempt to compile a macro
 * at run time throws an exception instead of returning a codeblock.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ServiceModel.Description;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class NoMacroCompiler : Vulcan.Runtime.IMacroCompiler
{

	public virtual Vulcan.Runtime.ICodeblock Compile(string cMacro, bool lOldStyle, System.Reflection.Module Module, ref bool lIsBlock)
{

	// All arguments are ignored and lIsBlock is left as it was passed in.
	throw new ApplicationException("Use of macro compiler is not supported! Rewrite?");
}

}
