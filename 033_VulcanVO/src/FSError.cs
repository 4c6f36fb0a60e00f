/*
 * Builds a "FileSpec" error from up to six positional Clipper-style arguments, copying each
 * non-NIL one into the inherited Error properties. A missing error type falls back to a fixed
 * code, and severity is always 2.
 */
namespace Vulcan.VO
{
    using System.Runtime.InteropServices;
    using global::Vulcan.Internal;


    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class FSError : Error
    {
        /// <summary>
        /// The attribute lists the positional argument names in the order the constructor reads
        /// them from args.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oOriginator", "symMethod", "wErrorType", "oHLErrorMessage", "uMisc1", "uMisc2" })]
        public FSError(params __Usual[] args) 
            : base()
        {
            __Usual oOriginator=default(__Usual), symMethod=default(__Usual), wErrorType=default(__Usual), oHLErrorMessage=default(__Usual), uMisc1=default(__Usual), uMisc2=default(__Usual);
            // A null or short args array leaves the remaining locals at default, and the NIL
            // checks below then skip them. For example, two arguments set only MethodSelf and the
            // method symbols, and GenCode becomes 35.
            if (args != null )
            {
                if (args.Length > 0)
                {
                    oOriginator = args[0];
                    if (args.Length > 1)
                    {
                        symMethod = args[1];
                        if (args.Length > 2)
                        {
                            wErrorType = args[2];
                            if (args.Length > 3)
                            {
                                oHLErrorMessage = args[3];
                                if (args.Length > 4)
                                {
                                    uMisc1 = args[4];
                                    if (args.Length > 5)
                                    {
                                        uMisc2 = args[5];
                                    }
                                }
                            }
                        }
                    }
                }
            }
            this.SubSystem = "FileSpec";
            if (__Usual.__InexactNotEquals(oOriginator, __Usual._NIL))
            {
                this.MethodSelf = __Usual.ToObject(oOriginator);
            }
            if (__Usual.__InexactNotEquals(symMethod, __Usual._NIL))
            {
                // The same symbol is stored as both FuncSym and CallFuncSym.
                this.FuncSym = (__Symbol)symMethod;
				this.CallFuncSym = (__Symbol)symMethod;
            }
            if (__Usual.__InexactNotEquals(wErrorType, __Usual._NIL))
            {
                this.GenCode = (uint)wErrorType;
            }
            else
            {
                this.GenCode = 35u;
            }
            if (__Usual.__InexactNotEquals(oHLErrorMessage, __Usual._NIL))
            {
                // A HyperLabel object supplies its Description ivar. Any other value is cast
                // directly to string.
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oHLErrorMessage, "HYPERLABEL"))
                {
                    this.Description = (string)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oHLErrorMessage), "Description");
                }
                else
                {
                    this.Description = (string)oHLErrorMessage;
                }
            }
            // Only when GenCode is 1 are the misc values used: uMisc1 is wrapped as a one-element
            // Args array and uMisc2 is cast to string for Arg.
            if (this.GenCode == 1u)
            {
                this.Args = new __Array(new __Usual[] {uMisc1});
                this.Arg = (string)uMisc2;
            }
            // Severity is set last and does not depend on any argument.
            this.Severity = 2u;
            return ;
        }
    }
}
