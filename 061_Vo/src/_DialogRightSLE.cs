/*
 * A rightSLE subclass whose KeyUp logs the key event and the control through ProcLog, then passes
 * the event to the base handler and returns its result.
 */
using System;
using Vulcan;
using Vulcan.VO;


[Vulcan.Internal.UserDefinedAttribute()]
public class _DialogRightSLE : rightSLE
{
    public _DialogRightSLE(params __Usual[] args) : base(args) { }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new System.String[] {"oE"})]
    public override Vulcan.__Usual KeyUp(params Vulcan.__Usual[] args)
    {
        var RetValue = default(Vulcan.__Usual);
        var oE = default(Vulcan.__Usual);
        if (args != null && args.Length > 0)
        {
            // With no argument, oE stays NIL.
            oE = args[0];
        }
        Library.Functions.ProcLog(new Vulcan.__Usual[] {(Vulcan.__Usual)(oE), (Vulcan.__Usual)((object)this)});
        RetValue = base.KeyUp((Vulcan.__Usual)(oE));
        return (RetValue);
    }
}
