using Vulcan;
using Vulcan.VO;

namespace Vo.Library
{
    /// <summary>
    /// The field spec of the client's price and cost edit fields (item, existing equipment, agreement,
    /// maintenance and life-time cost windows hand it to GUIElementNumeric): a number with two
    /// decimals, the library's numeric default (DynamicGUIDialog's 12, 2).
    /// </summary>
    public class priceFieldSpec : FieldSpec
    {
        public priceFieldSpec(params __Usual[] args)
            : base(__Usual.op_Implicit(new HyperLabel(new __Symbol("PRICE"), "", "", "")), "N", 12, 2)
        {
        }
    }
}
