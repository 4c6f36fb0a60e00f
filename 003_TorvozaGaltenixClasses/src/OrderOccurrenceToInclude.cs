/*
 * An order occurrence with an inclusion switch and a quantity option, both plain settable values
 * that OrderOccurrenceAccumulatedToInclude reads and sets. The typed constructor wraps its
 * arguments as usuals and passes null for the list type.
 */
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Vulcan;
using VulcanRTFuncs;
using Domain;


namespace Torvoza.Galtenix.Classes
{
    public class OrderOccurrenceToInclude : OrderOccurrence
    {
        public OrderOccurrenceToInclude(DBItem oItem, DBItem oOccursIn, Project oProject, Vo.Library.SQLQuery oQuery) : base(__Usual.op_Implicit(oItem), __Usual.op_Implicit(oOccursIn), __Usual.op_Implicit(oProject), __Usual.op_Implicit(oQuery), null)
        {
        }


        protected bool lInclude;
        protected int nQuantityOption;

        public OrderOccurrenceToInclude(Vulcan.__Usual oItem, Vulcan.__Usual oOccursIn, Vulcan.__Usual oProject, Vulcan.__Usual oQuery, Domain.EquipmentListType oListType)
            : base(oItem, oOccursIn, oProject, oQuery, oListType)
        {
        }

        public virtual bool Include
        {
            get
            {
                return lInclude;
            }
            set
            {
                lInclude = value;
            }
        }
        public virtual int QuantityOption
        {
            get
            {
                return nQuantityOption;
            }
            set
            {
                nQuantityOption = value;
            }
        }
    }
}
