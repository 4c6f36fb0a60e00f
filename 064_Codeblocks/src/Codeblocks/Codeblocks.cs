/*
 * Two codeblocks each take their first argument and send it a fixed, argument-free message by
 * name, returning whatever that call returns. Eval picks out the argument and passes it to a
 * private helper, which makes the send.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Vulcan;
namespace Codeblocks
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    internal sealed class UnlinkBlock : Codeblock
    {
        public override __Usual Eval(params __Usual[] args)
        {
            return this.Unlink(Codeblock._BlockArg(args, 0));
        }

        private __Usual Unlink(__Usual oDC)
        {
            // The method is found by name at run time, so the object passed in needs a member
            // called __Unlink.
            return VulcanRTFuncs.Functions.__InternalSend(oDC, "__Unlink", new __Usual[0]);
        }

        [DebuggerNonUserCode]
        internal UnlinkBlock() : base(1)
        {
        }
    }

    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    internal sealed class PerformValidationsBlock : Codeblock
    {
        public override __Usual Eval(params __Usual[] args)
        {
            return this.PerformValidations(Codeblock._BlockArg(args, 0));
        }

        private __Usual PerformValidations(__Usual oControl)
        {
            // The empty array calls PerformValidations with no arguments.
            return VulcanRTFuncs.Functions.__InternalSend(oControl, "PerformValidations", new __Usual[0]);
        }

        [DebuggerNonUserCode]
        internal PerformValidationsBlock() : base(1)
        {
        }
    }
}
