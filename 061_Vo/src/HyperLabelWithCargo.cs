/*
 * A HyperLabel subclass that passes its constructor arguments to the base and adds Cargo, an
 * untyped value it only stores and returns.
 */
using Vulcan;
using Vulcan.VO;



[Vulcan.Internal.UserDefinedAttribute()]
public class HyperLabelWithCargo : Vulcan.VO.HyperLabel
{
    public HyperLabelWithCargo(params __Usual[] args) : base(args) { }

    protected Vulcan.__Usual oCargo;

    public virtual Vulcan.__Usual Cargo
    {
        get
        {
            var RetValue = (oCargo);
            return (RetValue);
        }
        set
        {
            oCargo = value;
        }
    }
}
