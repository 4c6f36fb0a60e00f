/*
 * Implements the Vulcan macro compiler interface with a Compile that always throws an
 * ApplicationException, so no macro is ever compiled.
 */
using System;
using Vulcan;
using Vulcan.Runtime;

namespace GALTENIX{
public class NoMacroCompiler : global::Vulcan.Runtime.IMacroCompiler{
public virtual global::Vulcan.Runtime.ICodeblock Compile(string cMacro, bool lOldStyle ,global::System.Reflection.Module Module ,ref bool lIsBlock)
{
throw new System.ApplicationException("Use of macro compiler is not supported! Rewrite?");
}

}
}
